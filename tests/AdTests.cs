/*
 * Drives the ad manager through the host and reads the engine log to tell, per zone, whether an
 * interstitial was shown, held back by the shared interval, or not loaded. Zones are triggered by
 * clearing levels, direct ShowAd calls, scene and popup changes, and pause and resume, while
 * Engine.Run advances time past the interval.
 */
using System.Linq;
using Xunit;
using UnityEngine;
using PriveLio;

public class AdTests : GameTest
{
	/// <summary>
	/// Exact counts, not just the presence that Logged checks, show that a zone held back by the
	/// interval shows nothing.
	/// </summary>
	static int Count(string text) => Engine.Log.Count(l => l.Contains(text));

	[Fact]
	public void LevelClearShowsInterstitialOncePerInterval()
	{
		SkipFirstRun();
		ClearFirstLevel();
		Engine.Run(5);
		Assert.True(Scene.IsPopupOpen("ClearPopup"));
		Assert.True(Logged("AppLovin: interstitial shown"));
		Assert.True(Logged("AppLovinInterstitialImpl impression success"));
		Assert.Equal(2, Count("AppLovinInterstitialImpl.Load success"));
		Host.Press("_PopupRoot/ClearPopup", "OnClickReplay");
		Engine.Run(2);
		// Replaying clears the level again by dropping piece 0 on the level's first cell, a few
		// seconds after the first show.
		Drop(0, DataContainer<Data.Root>.Data.currentLevel.level[0][0]);
		Engine.Run(6);
		Assert.True(Scene.IsPopupOpen("ClearPopup"));
		Assert.True(Logged("AdManager.ShowAd YTIME: interval"));
		Assert.Equal(1, Count("AppLovin: interstitial shown"));
		NoErrors();
	}

	// No zone for the condition, or an ad inside the interval: nothing is shown, the caller still hears back.
	[Fact]
	public void ShowAdKeepsIntervalAndCallsBackWhenNothingShows()
	{
		SkipFirstRun();
		bool? result = null;
		// Trace: LevelScene has no zone, so false; YTIME shows at once, so true; 29 s later it is
		// still inside the interval, so false; 30.5 s after the show, true again.
		Context.BADManager.ShowAd("LevelScene", true, r => result = r);
		Assert.False(result);
		Context.BADManager.ShowAd("YTIME", true, r => result = r);
		Assert.True(result);
		Engine.Run(29);
		Context.BADManager.ShowAd("YTIME", true, r => result = r);
		Assert.False(result);
		Engine.Run(1.5f);
		Context.BADManager.ShowAd("YTIME", true, r => result = r);
		Assert.True(result);
		Assert.Equal(2, Count("AppLovin: interstitial shown"));
	}

	[Fact]
	public void UnfilledLoadShowsNothingAndRetries()
	{
		SkipFirstRun();
		try
		{
			// The first call still shows the ad loaded before the switch was set, and that is one
			// of the two shows counted at the end; its reload fails, so 31 s later the zone is
			// past its interval but has nothing loaded.
			AppLovin.NoFillForTests = true;
			Context.BADManager.ShowAd("YTIME");
			Engine.Run(31);
			Assert.True(Logged("AppLovinInterstitialImpl.Load fail"));
			bool? result = null;
			Context.BADManager.ShowAd("YTIME", true, r => result = r);
			Assert.False(result);
			Assert.True(Logged("AdManager.ShowAd YTIME: not loaded"));
			AppLovin.NoFillForTests = false;
			Engine.Run(0.5f);
			Context.BADManager.ShowAd("YTIME", true, r => result = r);
			Assert.True(result);
			Assert.Equal(2, Count("AppLovin: interstitial shown"));
			NoErrors();
		}
		finally
		{
			// Runs even when an assertion throws, so the static switch never stays set.
			AppLovin.NoFillForTests = false;
		}
	}

	// Entering a scene, opening a popup and coming back from the background each ask for their zone; one interval holds across them.
	[Fact]
	public void ScenePopupAndResumeShowTheirZonesOncePerInterval()
	{
		SkipFirstRun();
		Host.Press("_SceneRoot/PackageScene/packageRoot/package0", "OnClick_Self");
		Host.Do("back");
		Assert.True(Logged("AdManager.ShowAd PackageScene: AppLovin"));
		Host.Press("_SceneRoot/PackageScene/QuestIcon", "OnClickQuest");
		Engine.Run(1);
		Assert.True(Logged("AdManager.ShowAd QuestPopup: interval"));
		Host.Do("back");
		Engine.Run(30);
		Host.Press("_SceneRoot/PackageScene/QuestIcon", "OnClickQuest");
		Engine.Run(1);
		Assert.True(Logged("AdManager.ShowAd QuestPopup: AppLovin"));
		Host.Do("pause");
		Host.Do("resume");
		Assert.True(Logged("AdManager.ShowAd resume: interval"));
		Engine.Run(30);
		Host.Do("pause");
		Host.Do("resume");
		Assert.True(Logged("AdManager.ShowAd resume: AppLovin"));
		Assert.Equal(3, Count("AppLovin: interstitial shown"));
		Assert.Equal(3, Count("AppLovinInterstitialImpl impression success"));
	}

	[Fact]
	public void AdTestVisitsEveryTrigger()
	{
		SkipFirstRun();
		Host.Press("_SceneRoot/PackageScene/packageRoot/package0", "OnClick_Self");
		AdTest.Perform();
		bool questShown = false;
		for (int i = 0; i < 800 && !Logged(">>>>>END AD TEST<<<<<"); i++)
		{
			// Answers each HOME KEY prompt once, by pausing and resuming only while prompts
			// outnumber resume requests.
			if (Count(">>>>>Press HOME KEY<<<<<") > Count("AdManager.ShowAd resume"))
			{
				Host.Do("pause");
				Host.Do("resume");
			}
			Engine.Run(1);
			questShown |= Scene.IsPopupOpen("QuestPopup");
		}
		Assert.True(Logged(">>>>>END AD TEST<<<<<"));
		Assert.True(questShown);
		Assert.False(Scene.IsPopupOpen("QuestPopup"));
		Assert.Equal("PackageScene", Scene.CurrentSceneName());
		Assert.All(new[] { "YTIME", "PackageScene", "QuestPopup", "resume" }, c => Assert.True(Logged("AdManager.ShowAd " + c + ": AppLovin")));
		Assert.False(Logged("AdManager.ShowAd resume: interval"));
		NoErrors();
	}
}
