/*
 * Returns a shop item's price string by ID, using the server price unless it is empty, then the
 * local price.
 */
using System;
using Data;
using UnityEngine;
using JsonFx;
using JsonFx.Json;
using ProtoBuf;

public static class ServerPrice
{
	 public static string GetItemPrice(string itemName)
	{
			string price = PriveLio.Context.UncleBill.GetShopItemByID(itemName).serverPrice;

			if(price.Equals(string.Empty))
			{
					price = PriveLio.Context.UncleBill.GetShopItemByID(itemName).price;
			}

			return price;
	}
}
