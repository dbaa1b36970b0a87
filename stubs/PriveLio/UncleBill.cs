// Stand-in for PriveLio's shop (UncleBill) and billing: the catalog from data/ShopItem.json, no server, no payments.
using System;
using JsonFx.Json;
using UnityEngine;

namespace PriveLio
{
	public class ShopItem
	{
		public string id;
		public string name;
		public string price;
		public string serverPrice = string.Empty;
	}

	public class UncleBillContext
	{
		ShopItem[] items;

		public ShopItem GetShopItemByID(string id)
		{
			if (items == null)
			{
				var asset = Resources.Load("data/ShopItem") as TextAsset;
				items = asset == null ? new ShopItem[0] : JsonReader.Deserialize<ShopItem[]>(asset.text);
				foreach (var item in items)
					item.serverPrice = string.Empty;
			}
			return Array.Find(items, item => item.id == id);
		}
	}

	public static class StoreService
	{
		static bool payNext;

		public static void PayNextPurchaseForTests()
		{
			payNext = true;
		}

		public static void ProcessBuyItem(ShopItem item, Action<bool> callback)
		{
			bool paid = payNext && item != null;
			payNext = false;
			Debug.Log("StoreService: buy " + (item == null ? "unknown item" : item.id + " " + item.price) + (paid ? ": paid" : ": unpaid (no billing)"));
			if (callback != null)
				callback(paid);
		}
	}
}
