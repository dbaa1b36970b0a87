using UnityEngine;

/// <summary>
/// Turns the mouse (or first touch) into press, drag and release events in screen coordinates.
/// </summary>
public class InputManager : MonoBehaviour
{
	public static System.Action<Vector3> onMouseDown;
	public static System.Action<Vector3> onMouseDrag;
	public static System.Action<Vector3> onMouseUp;

	void Update()
	{
		bool down = Input.GetMouseButtonDown(0);
		if (down && onMouseDown != null)
			onMouseDown(Input.mousePosition);
		if (!down && Input.GetMouseButton(0) && onMouseDrag != null)
			onMouseDrag(Input.mousePosition);
		if (Input.GetMouseButtonUp(0) && onMouseUp != null)
			onMouseUp(Input.mousePosition);
	}
}
