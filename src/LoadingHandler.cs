/*
 * Loading-screen behaviour: on start it logs realtime since startup, scales its textured quad to
 * cover the camera view, starts loading the play scene asynchronously and shows the device
 * activity indicator.
 */
using UnityEngine;

using Holoville.HOTween;
using PriveLio;

[RequireComponent(typeof(Renderer))]
public class LoadingHandler : MonoBehaviour
{
	public tk2dCamera cam;

	void Start() {

        DWATTLight.logEvent("LoadCompleteTime", Time.realtimeSinceStartup.ToString(), "IN");
		StretchScale ();
		Application.LoadLevelAsync("play");
		Handheld.StartActivityIndicator();
	}

	/// <summary>
	/// Fills the screen while keeping the texture's aspect ratio, overflowing on one axis. Example:
	/// a 2:1 texture on a 1.5:1 view of height 10 gets scale 20 by 10.
	/// </summary>
	void StretchScale()
	{
		// Get the screen's extent in world coordinates
		Texture texture = renderer.sharedMaterial.mainTexture;
		Rect screenExtents = cam.ScreenExtents;
		
		float textureRatio = (float)texture.width / texture.height;
		float screenExtentRatio = screenExtents.width / screenExtents.height;


		if( textureRatio > screenExtentRatio ) {
			transform.localScale = new Vector3(screenExtents.height * textureRatio, screenExtents.height, 1.0f);
		} else {
			transform.localScale = new Vector3(screenExtents.width, screenExtents.width / textureRatio, 1.0f);
		}
	}
}
