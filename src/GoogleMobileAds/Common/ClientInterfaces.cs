/*
 * Internal client contracts for mobile ads. A banner client is created with an ad unit id, size
 * and position, loaded with a request, then shown, hidden or destroyed. An interstitial client is
 * created, loaded, reports readiness through IsLoaded, is shown or destroyed, and can forward
 * purchase requests to a listener.
 */
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    internal interface IGoogleMobileAdsBannerClient
    {
        void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position);
        void LoadAd(AdRequest request);
        void ShowBannerView();
        void HideBannerView();
        void DestroyBannerView();
    }

    internal interface IGoogleMobileAdsInterstitialClient
    {
        void CreateInterstitialAd(string adUnitId);
        void LoadAd(AdRequest request);
        bool IsLoaded();
        void ShowInterstitial();
        void DestroyInterstitial();
        void SetInAppPurchaseHandler(IInAppPurchaseListener listener);
    }

    internal interface IInAppPurchaseListener
    {
        void FireOnInAppPurchaseRequested(IInAppPurchaseResult result);
    }
}
