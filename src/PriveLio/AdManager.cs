/*
 * The constructor builds one interstitial per ad network named in the zone orders, shares it among
 * all orders of that network, and starts loading each. Only AppLovin gets an implementation, and
 * other networks map to null. ShowAd shows the first zone that matches, subject to the interval
 * and a loaded order, and reloads the zone's orders when the ad closes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using JsonFx.Json;
using PriveLio.Diagnostics;
using PriveLio.Promotion;
using PriveLio.Promotion.Data;

namespace PriveLio
{
	/// <summary>
	/// Shows the interstitial of the zone whose condition is asked for, at most once per
	/// Config.intervalSec[0] seconds, and loads the next one after it closes.
	/// </summary>
	public class AdManager
	{
		public enum AdType
		{
			None,
			Interstitial,
		}

		public AdConfiguration Config;

		/// <summary>
		/// Starting at float.MinValue means the interval check never blocks the first ad.
		/// </summary>
		float lastShowTime = float.MinValue;

		public AdManager()
		{
			Config = JsonReader.Deserialize<AdConfiguration>((Resources.Load("data/AdConfiguration") as TextAsset).text);
			Dictionary<string, Interstitial> networks = new Dictionary<string, Interstitial>();
			foreach (Zone zone in Config.zone)
			{
				foreach (Order order in zone.orders)
				{
					if (!networks.ContainsKey(order.network))
						networks[order.network] = order.network == "AppLovin" ? new AppLovinInterstitialImpl(order.key) : null;
					order.interstitial = networks[order.network];
				}
			}
			foreach (Interstitial interstitial in networks.Values)
			{
				if (interstitial != null)
					interstitial.Load();
			}
		}

		public void ShowAd(string condition, bool trigger = false, Action<bool> callback = null)
		{
			// Array.Find takes the first zone whose condition matches.
			IZone zone = Array.Find(Config.zone, item => item.IsConditionMatch(condition, trigger));
			Order order = null;
			if (zone == null)
				Debugger.Log("AdManager.ShowAd " + condition + ": no zone");
			else if (Time.realtimeSinceStartup - lastShowTime < Config.intervalSec[0])
				Debugger.Log("AdManager.ShowAd " + condition + ": interval");
			else if ((order = zone.PickOrder(Config, true)) == null)
				Debugger.Log("AdManager.ShowAd " + condition + ": not loaded");

			// Any failure reloads the matched zone's orders, if there is a zone, and reports false
			// to the callback.
			if (order == null)
			{
				if (zone != null)
					LoadAll(zone);
				Platform.SafeCallback(callback, false);
				return;
			}

			// The interval is measured from when an ad starts showing, not from when it closes.
			lastShowTime = Time.realtimeSinceStartup;
			zone.ConsumeOrder();
			Debugger.Log("AdManager.ShowAd " + condition + ": " + order.network);
			order.interstitial.Show(null, () =>
			{
				LoadAll(zone);
				Platform.SafeCallback(callback, true);
			});
		}

		void LoadAll(IZone zone)
		{
			foreach (KeyValuePair<Order, float> item in zone.GetAllOrders(Config, false))
			{
				if (item.Key.interstitial != null)
					item.Key.interstitial.Load();
			}
		}
	}
}
