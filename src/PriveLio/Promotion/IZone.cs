/*
 * Contract for an ad promotion zone. It reports its name, condition, delay and ad show level and
 * matches conditions. It also picks, lists with float values, or consumes orders from a
 * configuration, optionally only loaded ones.
 */
using System.Collections.Generic;
using PriveLio.Promotion.Data;

namespace PriveLio.Promotion
{
    public interface IZone
    {
        string GetName();
        string GetCondition();
        float GetDelay();
        int GetAdShowLevel();
        bool IsConditionMatch(string condition, bool trigger);
        bool IsStartCondition();
        bool GetOrderLoaded(AdConfiguration conf);
        Order PickOrder(AdConfiguration conf, bool loadedOnly);
        List<KeyValuePair<Order, float>> GetAllOrders(AdConfiguration conf, bool loadedOnly, AdManager.AdType adType = AdManager.AdType.None);
        void ConsumeOrder();
    }
}
