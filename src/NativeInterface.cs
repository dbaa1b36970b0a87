using UnityEngine;

public static class NativeInterface
{
	public static void ApplicationQuit()
	{
		Application.Quit();
	}
}

/// <summary>
/// Background mesh of a popup; nothing reads it.
/// </summary>
public class PlaneMeshObject : MonoBehaviour
{
}

/// <summary>
/// Where the bottom ad banner ends: the screen's bottom edge lifted by a 320x50 banner stretched
/// to the screen width, in units of 100 pixels (the cameras' scale).
/// </summary>
public static class BlockBannerAnchor
{
	const float pixelsPerUnit = 100f;

	public static float GetBannerPositionY()
	{
		float bannerHeight = Screen.width * 50f / 320f;
		return (bannerHeight - Screen.height / 2f) / pixelsPerUnit;
	}
}
