/*
 * Rewards a finished quest that is passed in as the popup parameter. OnEnterPopup writes the quest
 * title and reward text and records the hint count before granting the reward through Wallet.Gain.
 * It then marks the quest record received and saves it, so the reward is kept even if the popup is
 * closed at once. The coroutine opens a gift, swaps it for the hint icon, raises the ribbon and
 * message, and finally counts the shown hint total up from the old value to the new one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PriveLio;
using Data;
using Holoville.HOTween;

public class QuestCompletePopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
	[SerializeField ]
	tk2dCamera cam;
	[SerializeField ]
	GameObject curtain;


	public GameObject title;
	public GameObject desc;
	public GameObject hint;
	public GameObject gift;
	public GameObject ribbon;
	public GameObject btnRoot;

	//ui
	public tk2dSprite clearstarbg;
	public tk2dSprite clearstarbg2;
	public GameObject coloredPaper;
	public tk2dTextMesh message1;
	public tk2dTextMesh message3;
	public tk2dTextMesh hintCount;
	public GameObject ribbonRoot;
	public GameObject messageRoot;
	public GameObject particle;
	public GameObject particleRoot;
	public tk2dTextMesh hintAnimationText;

	Data.Quest quest;

	/// <summary>
	/// Tweened by its name string at the end of the animation, so renaming it breaks the count-up.
	/// </summary>
	[HideInInspector]
	public int animationCount;

	public QuestCompletePopupHandler()
	{
	}

	public void DoDataExchange()
	{
	}


	public void OnEnterPopup( object param )
	{
		quest = (Data.Quest)param;
		message1.text = string.Format("Completed the \"{0}\" Quest", quest.title);
		message1.Commit();

		// Only counts above one take the plural: 1 reads "1 Hint", 3 reads "3 Hints", and 0 reads
		// "0 Hint".
		string giftStr = (quest.rewardCount > 1) ? quest.rewardCount + " Hints" : quest.rewardCount + " Hint";
		message3.text = giftStr;
		message3.Commit();

		// Read before Wallet.Gain so the text starts at the old total: with 3 hints and a reward
		// of 2 hints it shows "x3", Gain raises the count to 5, and the final tween runs
		// animationCount from 3 to 5.
		animationCount = Wallet.GetItemCount("hint");
		hintAnimationText.text = string.Format("x{0}", Wallet.GetItemCount("hint"));
		hintAnimationText.Commit();

		hintCount.text = quest.rewardCount + "";
		hintCount.Commit();

		Wallet.Gain( quest.reward, quest.rewardCount );
		quest.record.isRecive = true;
		quest.SaveContext();
		
		StartCoroutine(coClearPopupAnimation());
		StartFadeInOutAnimation();
		
	}

	public void OnLeavePopup()
	{
		StopFadeInOutAnimation();
	}

	#region Event Hanlder
	void OnClickClose() {
		SoundManager.Instance.Play("se_btnclick", Director.Instance.volumeRate );
		Scene.ClosePopup( null );
	}

	
	void OnClickOk() {
		SoundManager.Instance.Play("se_btnclick", Director.Instance.volumeRate );
		Scene.ClosePopup( null );
	}

	IEnumerator coClearPopupAnimation()
	{
		SoundManager.Instance.Play("se_questreward", Director.Instance.volumeRate );
		//set init state
		ribbonRoot.transform.localPosition = new Vector3(ribbonRoot.transform.localPosition.x, 0, ribbonRoot.transform.localPosition.z);
		messageRoot.transform.localScale = Vector3.zero;
		gift.gameObject.transform.localScale = Vector3.zero;
		clearstarbg.gameObject.transform.localScale = Vector3.zero;
		clearstarbg2.gameObject.transform.localScale = Vector3.zero;
		coloredPaper.SetActive( false );
		gift.gameObject.SetActive( true );
		hint.gameObject.SetActive( false );

		//start animation
		ribbon.gameObject.transform.localScale = new Vector3(0, 0.5f, 1);
		HOTween.To(ribbon.transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(1, 1, 1)).Ease(EaseType.EaseOutBack));
		yield return new WaitForSeconds(0.2f);
		gift.gameObject.Popup( 0.5f );
		yield return new WaitForSeconds(0.1f);
		clearstarbg.gameObject.Popup( 0.5f );
		clearstarbg2.gameObject.Popup( 0.5f );
		yield return new WaitForSeconds(0.5f);

		var seq = new Sequence();
		seq.Insert(0, gift.gameObject.Bounce( 0.2f, 2, 0.2f ));
		seq.Insert(0, gift.gameObject.ShakeRot(1f, 7f));
		// Rotation is set to identity before the shake plays, giving it a level starting angle.
		gift.transform.localRotation = Quaternion.identity;
		seq.Play();

		yield return new WaitForSeconds(0.4f);
		HOTween.To(gift.transform, 0.2f, new TweenParms().Prop("localScale", new Vector3(1.2f, 1.2f, 1.2f)).Ease(EaseType.EaseInBack));
		
		// A new copy of the particle prefab is created under particleRoot on each run, placed at
		// its origin, with emission switched on.
		var obj = Instantiate( particle ) as GameObject;
		obj.transform.parent = particleRoot.gameObject.transform;
		obj.transform.localPosition = Vector3.zero;
		obj.particleEmitter.emit = true;

		SoundManager.Instance.Play("se_gethint", Director.Instance.volumeRate );

		coloredPaper.SetActive( true );
		yield return new WaitForSeconds(0.1f);

		gift.gameObject.SetActive( false );
		hint.gameObject.SetActive( true );
		yield return new WaitForSeconds(0.2f);

		HOTween.To(ribbonRoot.transform, 0.3f,new TweenParms().Prop("localPosition", new Vector3(ribbonRoot.transform.localPosition.x, 3.25f, ribbonRoot.transform.localPosition.z)).Ease(EaseType.EaseOutBack));
		HOTween.To(messageRoot.transform, 0.3f,new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));

		yield return new WaitForSeconds(0.5f);
		// Each tween update copies animationCount into the text through OnCountUpdateCallback, so
		// the shown total counts up over 0.3 s.
		HOTween.To(this, 0.3f, new TweenParms().Prop("animationCount", Wallet.GetItemCount("hint")).OnUpdate(OnCountUpdateCallback));
	}

	void OnCountUpdateCallback()
	{
		hintAnimationText.text = string.Format("x{0}", animationCount);
		hintAnimationText.Commit();
	}

	void StartFadeInOutAnimation()
	{
		clearstarbg.color = new Color(1, 1, 1, 1);
		clearstarbg2.color = new Color(1, 1, 1, 1);
		// Alpha goes from 1 to 0.3 and back, a 2 s cycle here and 2.4 s for the second background,
		// repeating until OnLeavePopup kills both ids.
		var seq = new Sequence(new SequenceParms().Loops(-1).Id("clearstarbg"));
		seq.Insert(0, HOTween.To(clearstarbg, 1, "color", new Color(1f, 1f, 1f, 0.3f)));
		seq.Insert(1, HOTween.To(clearstarbg, 1, "color", new Color(1f, 1f, 1f, 1)));
		seq.Play();
		
		var seq2 = new Sequence(new SequenceParms().Loops(-1).Id("clearstarbg2"));
		seq2.Insert(0, HOTween.To(clearstarbg2, 1.2f, "color", new Color(1, 1, 1, 0.3f)));
		seq2.Insert(1.2f, HOTween.To(clearstarbg2, 1.2f, "color", new Color(1, 1, 1, 1)));
		seq2.Play();
	}
	
	void StopFadeInOutAnimation()
	{
		HOTween.Kill("clearstarbg");
		HOTween.Kill("clearstarbg2");
	}

	void OnEscape()
	{
		Scene.ClosePopup( null );
	}
	#endregion
}
