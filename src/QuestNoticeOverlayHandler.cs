/*
 * Shows a quest-complete banner. OnEnterUIOveray plays a sound, raises the camera depth, takes a
 * Data.Quest as its parameter and sets the title. The bg then slides from y 1.5 to -1.5 over 0.3s,
 * holds for 3s and slides back over 0.1s, after which StopAnimation closes the overlay. GotoQuest
 * closes it early and opens QuestPopup after a transition.
 */
using UnityEngine;
using Holoville.HOTween;

public class QuestNoticeOverlayHandler : MonoBehaviour, IHandlerBase, IUIOverlay 
{
	[SerializeField]
	private tk2dCamera cam;
	[SerializeField]
	private GameObject curtain;
	
	Data.Quest quest;
	
	public tk2dTextMesh title;
	public GameObject bg;
	
	public void DoDataExchange()
	{
	}
	
	/// <summary>
	/// Static, so it is shared by all instances; it blocks a second transition from queuing
	/// QuestPopup until the first one's callback has shown it.
	/// </summary>
	private static bool isOpenedQuestPopup = false;
	public void OnEnterUIOveray(object param)
	{
		SingletonMonoBehaviour<SoundManager>.Instance.Play("se_questcomp", SingletonMonoBehaviour<Director>.Instance.volumeRate, 1f, false);
		cam.camera.depth = 10;
		
		quest = (Data.Quest)param;
		
		ShowAnimation();
		title.text = quest.title;
		title.Commit();
	}
	
	public void OnLeaveUIOveray()
	{
	}
	
	void GotoQuest()
	{
		SingletonMonoBehaviour<SoundManager>.Instance.Play("se_btnclick", SingletonMonoBehaviour<Director>.Instance.volumeRate, 1f, false);
		
		StopAnimation();
		
        if (!Scene.IsPopupOpen("QuestPopup") && !isOpenedQuestPopup)
        {
			isOpenedQuestPopup = true;
			TaskManager.StartCoroutine(Director.popupTransition.ShowTransitionEffect(1f, 
				()=> {
					Scene.ShowPopup("QuestPopup", null, null);
					isOpenedQuestPopup = false;
				},
				()=> {}
				)
			);
		}
	}
	
	void ShowAnimation()
	{
		// Killing by id first stops a re-entry from stacking two sequences on bg.
		HOTween.Kill("QuestNoticeOverlay");
		
		var originPosition = new Vector3(0, -1.5f, 0);
		bg.transform.localPosition = new Vector3(0, 1.5f, 0);
		
		var seq = new Sequence(new SequenceParms().Id("QuestNoticeOverlay")
													.OnComplete(StopAnimation)
							); 
		
		seq.Append(HOTween.To(bg.transform, 0.3f, "localPosition", originPosition)); 
		seq.AppendInterval(3); 
		seq.Append(HOTween.To(bg.transform, 0.1f, "localPosition", new Vector3(0,1.5f,0))); 
		seq.Play();
	}
	
	void StopAnimation()
	{
		HOTween.Kill("QuestNoticeOverlay");
		OverlayQue.CloseOverlay("QuestNoticeOverlay");	
	}
}
