/*
 * Ad position and gender enumerations, plus an in-app purchase contract where a handler receives a
 * purchase result that exposes its product id and accepts a billing response code.
 */
namespace GoogleMobileAds.Api
{
    public enum AdPosition
    {
        Top = 0,
        Bottom = 1,
        TopLeft = 2,
        TopRight = 3,
        BottomLeft = 4,
        BottomRight = 5,
    }

    public enum Gender
    {
        Unknown = 0,
        Male = 1,
        Female = 2,
    }

    public interface IInAppPurchaseHandler
    {
        void OnInAppPurchaseRequested(IInAppPurchaseResult inAppPurchase);
    }

    public interface IInAppPurchaseResult
    {
        string ProductId { get; }
        void RecordPlayBillingResolution(int billingResponseCode);
    }
}
