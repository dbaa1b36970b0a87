// Stand-in for 2D Toolkit's camera: the world-space extents of the orthographic view.
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class tk2dCamera : MonoBehaviour
{
	public Rect ScreenExtents
	{
		get
		{
			float h = GetComponent<Camera>().orthographicSize * 2, w = h * Screen.width / Screen.height;
			Vector3 p = transform.position;
			return new Rect(p.x - w / 2, p.y - h / 2, w, h);
		}
	}
}
