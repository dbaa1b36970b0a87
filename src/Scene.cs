/*
 * Static navigation over three tagged root objects. The first active child of the scene root
 * counts as the current scene, and popups are kept in a list used as a stack. Handlers are the
 * first MonoBehaviour on an object that implements IGameScene or IPopupWnd; they get the leave
 * call for the old object before the enter call for the new one. Popups that are deactivated or
 * destroyed some other way are dropped lazily by Prune before the list is read. Each close runs
 * the popup's callback, then PopupQue.ShowNext, and BADManager.ShowAd is called after each scene
 * change or popup open.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Scenes, popups and overlays are children of the objects tagged _SceneRoot, _PopupRoot and
/// _OverlayRoot, found by name. Open popups form a stack; the top one is closed first.
/// </summary>
public static class Scene
{
	/// <summary>
	/// One stack entry: the popup object and the callback that receives its result.
	/// </summary>
	class Popup
	{
		public GameObject go;
		public Callback<object> callback;
	}

	/// <summary>
	/// Ordered oldest first, so the last entry is the top. Entries may be stale until Prune runs.
	/// </summary>
	static List<Popup> popups = new List<Popup>();
	/// <summary>
	/// A plain object; while it exists, IsBlocked is true.
	/// </summary>
	static GameObject block;
	/// <summary>
	/// Null entries are destroyed curtains, and IsCurtain removes them before counting.
	/// </summary>
	internal static List<GameObject> curtains = new List<GameObject>();

	public static bool IsBlocked
	{
		get { return block != null; }
	}

	public static Camera PopupCamera
	{
		get
		{
			// This is the first Camera in the top popup's hierarchy, or null when no popup is
			// open.
			GameObject top = TopPopup();
			return top != null ? top.GetComponentInChildren<Camera>() : null;
		}
	}

	public static void ChangeTo(string name, object param = null)
	{
		GameObject next = Find("_SceneRoot", name);
		// An unknown name leaves the current scene as it is and calls no ad.
		if (next == null)
		{
			Debug.LogWarning("Scene: no scene " + name);
			return;
		}
		GameObject current = CurrentScene();
		if (current != null)
		{
			// Leave runs before deactivation and enter runs after activation, so each handler sees
			// its object active.
			IGameScene leave = Handler<IGameScene>(current);
			if (leave != null)
				leave.OnLeaveScene();
			current.SetActive(false);
		}
		next.SetActive(true);
		IGameScene enter = Handler<IGameScene>(next);
		if (enter != null)
		{
			// OnEnterScene receives param before DoDataExchange runs, so the handler can keep
			// param and then fill its view from it.
			enter.OnEnterScene(param);
			enter.DoDataExchange();
		}
		PriveLio.Context.BADManager.ShowAd(name);
	}

	public static GameObject CurrentScene()
	{
		// Returns the first child with activeSelf set, in sibling order. It returns null when
		// there is no tagged root or no active child.
		GameObject root = GameObject.FindWithTag("_SceneRoot");
		if (root != null)
		{
			for (int i = 0; i < root.transform.childCount; i++)
			{
				if (root.transform.GetChild(i).gameObject.activeSelf)
					return root.transform.GetChild(i).gameObject;
			}
		}
		return null;
	}

	public static string CurrentSceneName()
	{
		GameObject current = CurrentScene();
		return current != null ? current.name : null;
	}

	public static void ShowPopup(string name, object param = null, Callback<object> callback = null)
	{
		// Transform.Find with a plain name looks only at direct children of the popup root.
		GameObject go = Find("_PopupRoot", name);
		if (go == null)
		{
			Debug.LogWarning("Scene: no popup " + name);
			// A missing popup still answers the callback with null, so a caller waiting on a
			// result goes on. A popup that is already open gets no callback.
			if (callback != null)
				callback(null);
			return;
		}
		if (IsPopupOpen(name))
		{
			Debug.LogWarning("Scene: popup already open " + name);
			return;
		}
		// The popup is pushed and activated before OnEnterPopup, so during that call TopPopup is
		// this popup and IsPopupOpen(name) is true.
		popups.Add(new Popup { go = go, callback = callback });
		go.SetActive(true);
		IPopupWnd wnd = Handler<IPopupWnd>(go);
		if (wnd != null)
			wnd.OnEnterPopup(param);
		PriveLio.Context.BADManager.ShowAd(name);
	}

	/// <summary>
	/// Closes the top popup and calls back with result.
	/// </summary>
	public static void ClosePopup(object result = null)
	{
		// TopPopup prunes first, so popups.Count - 1 then points at a live entry.
		GameObject top = TopPopup();
		if (top != null)
			Close(popups.Count - 1, result);
	}

	/// <summary>
	/// Closes the named popup with a null result; a null name means the top popup, so
	/// ClosePopup(null) lands here.
	/// </summary>
	public static void ClosePopup(string name)
	{
		Prune();
		// FindLastIndex picks the topmost popup with that name; with the stack [A, B] and the name
		// A, A closes and B stays on top.
		int index = name == null ? popups.Count - 1 : popups.FindLastIndex(item => item.go.name == name);
		if (index >= 0)
			Close(index, null);
	}

	static void Close(int index, object result)
	{
		Popup popup = popups[index];
		// The entry is removed before any callback runs, so a callback that opens or closes popups
		// sees the stack without this one.
		popups.RemoveAt(index);
		IPopupWnd wnd = Handler<IPopupWnd>(popup.go);
		if (wnd != null)
			wnd.OnLeavePopup();
		// Deactivated before the callback, so a callback that reopens this same popup does not
		// have it hidden again right afterwards.
		popup.go.SetActive(false);
		if (popup.callback != null)
			popup.callback(result);
		// Runs after every close, through either ClosePopup overload.
		PopupQue.ShowNext();
	}

	public static bool IsPopupOpen()
	{
		return TopPopup() != null;
	}

	public static bool IsPopupOpen(string name)
	{
		// Prune runs first, so a popup deactivated elsewhere no longer counts as open.
		Prune();
		return popups.Exists(item => item.go.name == name);
	}

	/// <summary>
	/// The scene, popup or overlay object that holds go (the child of a root).
	/// </summary>
	public static GameObject FindSceneRoot(GameObject go)
	{
		Transform t = go.transform;
		// Climbs until the parent is a tagged root or there is no parent, so for an object under
		// no root it returns the top of its hierarchy.
		while (t.parent != null && !IsRoot(t.parent.gameObject))
			t = t.parent;
		return t.gameObject;
	}

	public static Bounds GetRenderBound(GameObject go)
	{
		Renderer[] renderers = go.GetComponentsInChildren<Renderer>();
		if (renderers.Length == 0)
			return new Bounds(go.transform.position, Vector3.zero);
		// The union starts from the first renderer's bounds rather than an empty Bounds, so the
		// world origin is not pulled into it.
		Bounds bounds = renderers[0].bounds;
		for (int i = 1; i < renderers.Length; i++)
			bounds.Encapsulate(renderers[i].bounds);
		return bounds;
	}

	/// <summary>
	/// True while a transition's curtain is up.
	/// </summary>
	public static bool IsCurtain()
	{
		curtains.RemoveAll(item => item == null);
		return curtains.Count > 0;
	}

	public static void BlockWithMsg(string msg, Camera camera)
	{
		// One Block object is reused; a second call only moves it under the new camera, and msg is
		// only logged.
		if (block == null)
			block = new GameObject("Block");
		if (camera != null)
			block.transform.parent = camera.transform;
		Debug.Log("Scene.BlockWithMsg " + msg);
	}

	public static void UnBlock(Camera camera)
	{
		// Destroy is deferred to the end of the frame, but block is cleared now, so IsBlocked
		// becomes false at once.
		if (block != null)
			Object.Destroy(block);
		block = null;
	}

	internal static GameObject TopPopup()
	{
		Prune();
		return popups.Count > 0 ? popups[popups.Count - 1].go : null;
	}

	internal static GameObject Find(string tag, string name)
	{
		GameObject root = GameObject.FindWithTag(tag);
		// A null name or a missing root gives null instead of throwing.
		Transform t = root != null && name != null ? root.transform.Find(name) : null;
		return t != null ? t.gameObject : null;
	}

	internal static T Handler<T>(GameObject go) where T : class
	{
		// The first MonoBehaviour that implements T, in component order, is the one used.
		foreach (MonoBehaviour behaviour in go.GetComponents<MonoBehaviour>())
		{
			if (behaviour is T)
				return behaviour as T;
		}
		return null;
	}

	static bool IsRoot(GameObject go)
	{
		return go.CompareTag("_SceneRoot") || go.CompareTag("_PopupRoot") || go.CompareTag("_OverlayRoot");
	}

	static void Prune()
	{
		// Drops entries whose object was destroyed (null by Unity's check) or deactivated outside
		// Close; their callbacks never run.
		popups.RemoveAll(item => item.go == null || !item.go.activeSelf);
	}
}
