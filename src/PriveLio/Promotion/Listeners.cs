/*
 * Callback contracts for Audience Network and Millennial Media ads. Banner listeners hear about a
 * load, a click or an error with a message. Interstitial listeners also hear when an ad is
 * displayed and dismissed. Both networks declare identical member sets.
 */
namespace PriveLio.Promotion
{
    public interface IAudienceNetworkBannerListener
    {
        void OnBannerError(string errorMessage);
        void OnBannerAdLoaded();
        void OnBannerAdClicked();
    }

    public interface IAudienceNetworkListener
    {
        void OnError(string errorMessage);
        void OnAdLoaded();
        void OnInterstitialDisplayed();
        void OnInterstitialDismissed();
        void OnAdClicked();
    }

    public interface IMillennialMediaBannerListener
    {
        void OnBannerError(string errorMessage);
        void OnBannerAdLoaded();
        void OnBannerAdClicked();
    }

    public interface IMillennialMediaListener
    {
        void OnError(string errorMessage);
        void OnAdLoaded();
        void OnInterstitialDisplayed();
        void OnInterstitialDismissed();
        void OnAdClicked();
    }
}
