/*
 * Each popup is queued with its parameter and callback. ShowNext shows queued items while no popup
 * is open and stops as soon as one opens, so the rest wait for a later ShowNext call.
 */
using System.Collections.Generic;

/// <summary>
/// Shows a popup now, or once no popup is open.
/// </summary>
public static class PopupQue
{
	class Item
	{
		public string name;
		public object param;
		public Callback<object> callback;
	}

	static Queue<Item> que = new Queue<Item>();

	public static void Add(string name, object param, Callback<object> callback)
	{
		que.Enqueue(new Item { name = name, param = param, callback = callback });
		ShowNext();
	}

	internal static void ShowNext()
	{
		while (que.Count > 0 && !Scene.IsPopupOpen())
		{
			Item item = que.Dequeue();
			Scene.ShowPopup(item.name, item.param, item.callback);
		}
	}

	internal static void Clear()
	{
		que.Clear();
	}
}
