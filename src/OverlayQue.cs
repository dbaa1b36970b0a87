/*
 * Each overlay is requested by name with a parameter. ShowNext activates it under _OverlayRoot and
 * calls OnEnterUIOveray. CloseOverlay calls OnLeaveUIOveray, hides it and moves on to the next.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Overlays (children of _OverlayRoot) show one at a time; the next waits for CloseOverlay.
/// </summary>
public static class OverlayQue
{
	static Queue<KeyValuePair<string, object>> que = new Queue<KeyValuePair<string, object>>();
	static GameObject current;

	public static void Add(string name, object param)
	{
		que.Enqueue(new KeyValuePair<string, object>(name, param));
		ShowNext();
	}

	public static void CloseOverlay(string name)
	{
		// Closing any name other than the current overlay does nothing.
		if (current == null || current.name != name)
			return;
		IUIOverlay overlay = Scene.Handler<IUIOverlay>(current);
		if (overlay != null)
			overlay.OnLeaveUIOveray();
		current.SetActive(false);
		current = null;
		ShowNext();
	}

	static void ShowNext()
	{
		// The queue keeps going while no overlay is showing, which includes one deactivated
		// elsewhere. Names that are not found are skipped with a warning.
		while (que.Count > 0 && (current == null || !current.activeSelf))
		{
			KeyValuePair<string, object> item = que.Dequeue();
			current = Scene.Find("_OverlayRoot", item.Key);
			if (current == null)
			{
				Debug.LogWarning("OverlayQue: no overlay " + item.Key);
				continue;
			}
			current.SetActive(true);
			IUIOverlay overlay = Scene.Handler<IUIOverlay>(current);
			if (overlay != null)
				overlay.OnEnterUIOveray(item.Value);
		}
	}

	/// <summary>
	/// Empties only the queue; the current overlay is kept.
	/// </summary>
	internal static void Clear()
	{
		que.Clear();
	}
}
