/*
 * A zone keeps its orders in a ring with a cursor, next. GetAllOrders lists the orders from the
 * cursor onward, wrapping around, and can keep only the loaded ones. PickOrder takes the first
 * entry of that list, so the weights come back with each order but play no part in the pick.
 * GetOrderLoaded is true when any order is loaded. ConsumeOrder moves the cursor one step, so
 * after a show the following order gets the first chance.
 */
using System.Collections.Generic;
using PriveLio.Promotion.Data;

namespace PriveLio.Promotion
{
	/// <summary>
	/// An ad placement: shown when ShowAd names its condition; its orders take turns.
	/// </summary>
	public class Zone : IZone
	{
		public string name;
		public string condition;
		public float delay;
		public int adShowLevel;
		public Order[] orders;

		int next;

		public string GetName()
		{
			return name;
		}

		public string GetCondition()
		{
			return condition;
		}

		public float GetDelay()
		{
			return delay;
		}

		public int GetAdShowLevel()
		{
			return adShowLevel;
		}

		public bool IsConditionMatch(string condition, bool trigger)
		{
			return this.condition == condition;
		}

		public bool IsStartCondition()
		{
			return condition == "start";
		}

		public bool GetOrderLoaded(AdConfiguration conf)
		{
			return PickOrder(conf, true) != null;
		}

		public Order PickOrder(AdConfiguration conf, bool loadedOnly)
		{
			List<KeyValuePair<Order, float>> all = GetAllOrders(conf, loadedOnly);
			return all.Count > 0 ? all[0].Key : null;
		}

		/// <summary>
		/// Orders with their weights, starting at the one whose turn it is.
		/// </summary>
		public List<KeyValuePair<Order, float>> GetAllOrders(AdConfiguration conf, bool loadedOnly, AdManager.AdType adType = AdManager.AdType.None)
		{
			List<KeyValuePair<Order, float>> list = new List<KeyValuePair<Order, float>>();
			for (int i = 0; i < orders.Length; i++)
			{
				// With three orders and next = 2, the indices visited are 2, 0, 1.
				Order order = orders[(next + i) % orders.Length];
				if (!loadedOnly || order.IsLoaded())
					list.Add(new KeyValuePair<Order, float>(order, order.weight));
			}
			return list;
		}

		public void ConsumeOrder()
		{
			next = (next + 1) % orders.Length;
		}
	}
}
