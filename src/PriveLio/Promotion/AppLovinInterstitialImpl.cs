/*
 * Connects AppLovin interstitials to the Interstitial base class. The constructor creates a single
 * shared AppLovinManager on a new GameObject. OnLoad and OnShow place wrappers around the caller's
 * actions in AppLovinManager's static callback fields, which that manager invokes later.
 */
using UnityEngine;
using System;
using PriveLio.Diagnostics;

namespace PriveLio.Promotion
{
    public class AppLovinInterstitialImpl : Interstitial
    {
        /// <summary>
        /// Static, so it is shared by all instances; a second construction returns early and its
        /// appKey is ignored.
        /// </summary>
        static AppLovinManager instance = null;

        public AppLovinInterstitialImpl(string appKey) {
            Debugger.Log("AppLovinInterstitialImpl.ctor with " + appKey);
            Debugger.Assert(instance == null, "AppLovinInterstitialImpl.ctor instance is not null");

            if (instance != null)
                return;
            
            var go = new GameObject();
            go.name = "Applovin";
            instance = go.AddComponent<AppLovinManager>();
            instance.Initialize(appKey);
        }    

        protected override void OnLoad(Action<string> onLoaded) {
            Debugger.Log("AppLovinInterstitialImpl.OnLoad");
            Debugger.Assert(AppLovinManager.loadCallback == null);

            // If an interstitial is already preloaded, success is reported at once without setting
            // loadCallback.
            if(AppLovin.HasPreloadedInterstitial()) {
                Platform.SafeCallback(onLoaded, "success");
                return;
            }

            // Set before the preload call so the result has a handler to reach.
            AppLovinManager.loadCallback = loaded =>
            {
                Platform.SafeCallback(onLoaded, loaded ? "success" : "fail");
            };
            AppLovin.PreloadInterstitial();
        }

        protected override void OnShow(Action onShown, Action onClose)
        {
            Debugger.Log("AppLovinInterstitialImpl.OnShow");
            Debugger.Assert(AppLovinManager.shownCallback == null);
            Debugger.Assert(AppLovinManager.closeCallback == null);

            // Runs onClose first, then logs an impression with the same success flag.
            AppLovinManager.closeCallback = success =>
            {
                Platform.SafeCallback(onClose);
                SendImpressionLog(success);
            };
            AppLovinManager.shownCallback = () =>
            {
                Platform.SafeCallback(onShown);
            };
            // Without a preloaded ad nothing is shown, and the registered callbacks are not
            // invoked here.
            if(AppLovin.HasPreloadedInterstitial()) {
                AppLovin.ShowInterstitial();
            }
        }
    }
}
