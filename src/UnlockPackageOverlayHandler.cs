/*
 * Shows a package-unlocked banner titled with the string parameter. It slides bg in from y 1.5 to
 * -1.5, holds for 3s, slides it back, then closes the overlay. GotoPackage ends it early.
 */
using UnityEngine;
using Holoville.HOTween;

public class UnlockPackageOverlayHandler : MonoBehaviour, IHandlerBase, IUIOverlay 
{
	[SerializeField]
	private tk2dCamera cam;
	[SerializeField]
	private GameObject curtain;
	
	public tk2dTextMesh title;
	public GameObject bg;
	
	public void DoDataExchange()
	{
	}
	
	public void OnEnterUIOveray(object param)
	{
		SingletonMonoBehaviour<SoundManager>.Instance.Play("se_questcomp", SingletonMonoBehaviour<Director>.Instance.volumeRate, 1f, false);
		cam.camera.depth = 10;
		
		ShowAnimation();
		title.text = (string)param;
		title.Commit();
	}
	
	public void OnLeaveUIOveray()
	{
	}
	
	void GotoPackage()
	{
		// Only stops the animation and closes the overlay; nothing is opened.
		SingletonMonoBehaviour<SoundManager>.Instance.Play("se_btnclick", SingletonMonoBehaviour<Director>.Instance.volumeRate, 1f, false);
		
		StopAnimation();
	}
	
	void ShowAnimation()
	{
		// Killing by id first keeps a repeated entry from running two sequences at once.
		HOTween.Kill("UnlockPackageOverlay");
		
		var originPosition = new Vector3(0, -1.5f, 0);
		bg.transform.localPosition = new Vector3(0, 1.5f, 0);
		
		var seq = new Sequence(new SequenceParms().Id("UnlockPackageOverlay")
													.OnComplete(StopAnimation) 
							); 
		
		seq.Append(HOTween.To(bg.transform, 0.3f, "localPosition", originPosition)); 
		seq.AppendInterval(3); 
		seq.Append(HOTween.To(bg.transform, 0.1f, "localPosition", new Vector3(0,1.5f,0))); 
		seq.Play();
	}
	
	void StopAnimation()
	{
		HOTween.Kill("UnlockPackageOverlay");
		OverlayQue.CloseOverlay("UnlockPackageOverlay");	
	}
}
