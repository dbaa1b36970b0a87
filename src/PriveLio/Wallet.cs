using UnityEngine;
using System;

namespace PriveLio
{
	/// <summary>
	/// Item counts kept in PlayerPrefs under "wallet/" + name. Gain and Use save at once and raise
	/// itemChangedCallback with the item and its new count.
	/// </summary>
	public static class Wallet
	{
		public static Action<InventoryItem, int> itemChangedCallback;

		public static int GetItemCount(string name)
		{
			return PlayerPrefs.GetInt("wallet/" + name, 0);
		}

		public static void Gain(string name, int count, string reason = null)
		{
			Change(name, count, reason);
		}

		public static bool Use(string name, int count, string reason = null)
		{
			if (GetItemCount(name) < count)
				return false;
			Change(name, -count, reason);
			return true;
		}

		public static void Save()
		{
			PlayerPrefs.Save();
		}

		static void Change(string name, int count, string reason)
		{
			InventoryItem item = new InventoryItem(name, GetItemCount(name) + count);
			PlayerPrefs.SetInt("wallet/" + name, item.count);
			Save();
			Debug.Log(string.Format("Wallet {0} {1:+0;-0;0} = {2} {3}", name, count, item.count, reason));
			if (itemChangedCallback != null)
				itemChangedCallback(item, item.count);
		}
	}
}
