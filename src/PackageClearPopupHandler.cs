/*
 * Plays the celebration shown when a package is cleared. OnEnterPopup collapses the animated parts
 * to zero scale and fills in the package name. It then starts a timed coroutine that grows them
 * back in a staggered order, plus two endlessly looping alpha sequences on the star backgrounds
 * that OnLeavePopup stops by their ids. Both buttons close with true; the static closeMessage
 * tells which one was used.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PriveLio;
using Data;
using Holoville.HOTween;

public class PackageClearPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
	[SerializeField ]
	tk2dCamera cam;
	[SerializeField ]
	GameObject curtain;

	/// <summary>
	/// Static, so the value outlives this instance; each entry resets it to "Ok" and only the
	/// replay button changes it to "Replay".
	/// </summary>
	public static string closeMessage;


	public GameObject star;
	public GameObject ribbon;
	public GameObject btnRoot;
	public GameObject messageRoot;
	public tk2dTextMesh title;
	public tk2dTextMesh message2;
	public tk2dSprite clearstarbg;
	public tk2dSprite clearstarbg2;
	public GameObject coloredPapaer;

	private List<Data.Package> packageList;

	public PackageClearPopupHandler()
	{
	}

	public void DoDataExchange()
	{
	}

	public void OnEnterPopup( object param )
	{
		closeMessage = "Ok";
		star.SetActive(true);
		// Zero scale is the starting point the coroutine's Popup calls and tweens grow from; the
		// ribbon instead starts with zero width at half height.
		title.gameObject.transform.localScale = Vector3.zero;
		star.gameObject.transform.localScale = Vector3.zero;
		messageRoot.gameObject.transform.localScale = Vector3.zero;
		clearstarbg.gameObject.transform.localScale = Vector3.zero;
		clearstarbg2.gameObject.transform.localScale = Vector3.zero;

		message2.text = string.Format("\"{0}\" Package!", DataContainer<Data.Root>.Data.currentPackage.display);
		message2.Commit();

		btnRoot.gameObject.transform.localScale = Vector3.zero;
		ribbon.gameObject.transform.localScale = new Vector3(0, 0.5f, 1);

		StartCoroutine(coClearPopupAnimation());
		StartFadeInOutAnimation();

	}
	
	public void OnLeavePopup()
	{
		StopFadeInOutAnimation();
	}
	
	#region Event Handler
	
	void OnClick_ok() {
		SoundManager.Instance.Play("se_btnclick", Director.Instance.volumeRate );
		Scene.ClosePopup( true );
	}
	void OnClickReplay() {
		SoundManager.Instance.Play("se_btnclick", Director.Instance.volumeRate );
		closeMessage = "Replay";
		Scene.ClosePopup( true );
	}
	#endregion

	/// <summary>
	/// Adding up the waits, the ribbon starts at 0 s, star and title at 0.2 s, both backgrounds at
	/// 0.3 s, message and colored paper at 0.4 s, and the buttons at 0.9 s.
	/// </summary>
	IEnumerator coClearPopupAnimation()
	{
		HOTween.To(ribbon.transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(1, 1, 1)).Ease(EaseType.EaseOutBack));
		yield return new WaitForSeconds(0.2f);
		SoundManager.Instance.Play("se_packageclear", Director.Instance.volumeRate );
		star.gameObject.Popup( 0.5f );
		title.gameObject.Popup( 0.5f );
		yield return new WaitForSeconds(0.1f);
		clearstarbg.gameObject.Popup( 0.5f );
		clearstarbg2.gameObject.Popup( 0.5f );
		yield return new WaitForSeconds(0.1f);
		messageRoot.gameObject.Popup( 0.5f );
		coloredPapaer.SetActive( true );
		yield return new WaitForSeconds(0.5f);
		HOTween.To(btnRoot.gameObject.transform, 0.5f, new TweenParms().Prop("localScale", new Vector3(1, 1, 1)).Ease(EaseType.EaseOutBack));
		yield return new WaitForSeconds( 0.3f );
	}


	void StartFadeInOutAnimation()
	{
		// Colors are reset to opaque first so every entry starts the fade from full alpha.
		clearstarbg.color = new Color(1, 1, 1, 1);
		clearstarbg2.color = new Color(1, 1, 1, 1);
		// Loops(-1) repeats forever, so the id is what StopFadeInOutAnimation uses to end it; the
		// first background cycles in 2 s and the second in 2.4 s, so their fades drift apart.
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
}
