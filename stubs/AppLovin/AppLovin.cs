// Stand-in for the AppLovin SDK: an ad network that preloads (on the manager's next frame) and shows a blank interstitial.
using System;
using UnityEngine;

public static class AppLovin
{
	public static bool NoFillForTests;
	internal static bool loading, preloaded;

	public static bool HasPreloadedInterstitial()
	{
		return preloaded;
	}

	public static void PreloadInterstitial()
	{
		Debug.Log("AppLovin: preloading interstitial");
		loading = true;
	}

	public static void ShowInterstitial()
	{
		if (!preloaded)
		{
			Debug.Log("AppLovin: no interstitial to show");
			return;
		}
		preloaded = false;
		var shown = AppLovinManager.shownCallback;
		var close = AppLovinManager.closeCallback;
		AppLovinManager.shownCallback = null;
		AppLovinManager.closeCallback = null;
		Debug.Log("AppLovin: interstitial shown");
		// Shown and then close(true) fire at once inside this call, with nothing displayed; the
		// real AppLovin SDK displays an ad and reports closing only when the user dismisses it.
		if (shown != null)
			shown();
		Debug.Log("AppLovin: interstitial closed");
		if (close != null)
			close(true);
	}
}

public class AppLovinManager : MonoBehaviour
{
	public static Action<bool> loadCallback;
	public static Action shownCallback;
	public static Action<bool> closeCallback;

	public void Initialize(string appKey)
	{
		Debug.Log("AppLovin: initialized with " + appKey);
		DontDestroyOnLoad(gameObject);
		loadCallback = null;
		shownCallback = null;
		closeCallback = null;
		AppLovin.loading = AppLovin.preloaded = false;
	}

	void Update()
	{
		if (!AppLovin.loading)
			return;
		AppLovin.loading = false;
		AppLovin.preloaded = !AppLovin.NoFillForTests;
		Debug.Log(AppLovin.preloaded ? "AppLovin: interstitial loaded" : "AppLovin: no fill");
		var loaded = loadCallback;
		loadCallback = null;
		if (loaded != null)
			loaded(AppLovin.preloaded);
	}
}
