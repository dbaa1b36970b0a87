using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Covers the screen for duration: content is swapped in onDidLeaveScene halfway, and
/// Scene.IsCurtain() is true until the end.
/// </summary>
public class CurtainTransition : ITransition
{
	public string Name
	{
		get { return "Curtain"; }
	}

	public IEnumerator ShowTransitionEffect(float duration, Action onDidLeaveScene, Action onDidEnterScene)
	{
		GameObject curtain = new GameObject("Curtain");
		Scene.curtains.Add(curtain);

		yield return new WaitForSeconds(duration / 2);
		if (onDidLeaveScene != null)
			onDidLeaveScene();

		yield return new WaitForSeconds(duration / 2);
		Scene.curtains.Remove(curtain);
		UnityEngine.Object.Destroy(curtain);
		if (onDidEnterScene != null)
			onDidEnterScene();
	}
}
