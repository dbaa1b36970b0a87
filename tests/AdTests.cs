using System.Linq;
using Xunit;
using UnityEngine;
using PriveLio;

public class AdTests : GameTest
{
	static int Count(string text) => Engine.Log.Count(l => l.Contains(text));

	static void ToPackageScene()
	{
		Host.Press("_PopupRoot/TutorialPopup", "OnClickSkip");
		Engine.Run(2);
		Host.Do("back");
	}

	// Level 1 of the first package is one piece covering the board: a held piece sits with its bottom 1 above the finger.
	static void ClearFirstLevel()
	{
		var ctrl = Find<PuzzleCtrl>("puzzleCtrl");
		var cam = ctrl.viewCamera;
		var cells = ctrl.boardBg.GetComponentsInChildren<BoardWidgetHandler>().Select(c => Scene.GetRenderBound(c.gameObject)).ToList();
		var board = cells[0];
		cells.ForEach(board.Encapsulate);
		var piece = ctrl.GetComponentsInChildren<BoxWidgetHandler>().First();
		Host.Drag(cam.WorldToScreenPoint(piece.transform.position), cam.WorldToScreenPoint(new Vector3(board.center.x, board.min.y - 1, 0)));
		Engine.Run(6);
	}

	[Fact]
	public void LevelClearShowsInterstitialOncePerInterval()
	{
		ToPackageScene();
		Host.Press("_SceneRoot/PackageScene/packageRoot/package0", "OnClick_Self");
		Host.Press("_SceneRoot/LevelScene/levelRoot/level0", "OnClick_Self");
		Engine.Run(2);
		ClearFirstLevel();
		Assert.True(Scene.IsPopupOpen("ClearPopup"));
		Assert.True(Logged("AppLovin: interstitial shown"));
		Assert.True(Logged("AppLovinInterstitialImpl impression success"));
		Assert.Equal(2, Count("AppLovinInterstitialImpl.Load success"));
		Host.Press("_PopupRoot/ClearPopup", "OnClickReplay");
		Engine.Run(2);
		ClearFirstLevel();
		Assert.True(Scene.IsPopupOpen("ClearPopup"));
		Assert.True(Logged("AdManager.ShowAd YTIME: interval"));
		Assert.Equal(1, Count("AppLovin: interstitial shown"));
		Assert.DoesNotContain(Engine.Log, l => l.StartsWith("Error"));
	}

	// No zone for the condition, or an ad inside the interval: nothing is shown, the caller still hears back.
	[Fact]
	public void ShowAdKeepsIntervalAndCallsBackWhenNothingShows()
	{
		ToPackageScene();
		bool? result = null;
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
		ToPackageScene();
		try
		{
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
			Assert.DoesNotContain(Engine.Log, l => l.StartsWith("Error"));
		}
		finally
		{
			AppLovin.NoFillForTests = false;
		}
	}

	// Entering a scene, opening a popup and coming back from the background each ask for their zone; one interval holds across them.
	[Fact]
	public void ScenePopupAndResumeShowTheirZonesOncePerInterval()
	{
		ToPackageScene();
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
		ToPackageScene();
		Host.Press("_SceneRoot/PackageScene/packageRoot/package0", "OnClick_Self");
		AdTest.Perform();
		bool questShown = false;
		for (int i = 0; i < 800 && !Logged(">>>>>END AD TEST<<<<<"); i++)
		{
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
		Assert.DoesNotContain(Engine.Log, l => l.StartsWith("Error"));
	}

	static Transform[] Particles() => Find<ParticleAnimation>("Particle").GetComponentsInChildren<tk2dSprite>().Select(s => s.transform).ToArray();

	[Fact]
	public void BackgroundParticlesRiseAndGoWhenDisabled()
	{
		var particles = Particles();
		Assert.Equal(10, particles.Length);
		float bottom = Find<ParticleAnimation>("Particle").cam.ScreenToWorldPoint(Vector3.zero).y;
		Assert.All(particles.Skip(1), p => Assert.True(p.localPosition.y < bottom));
		float first = particles[0].localPosition.y, second = particles[1].localPosition.y;
		Engine.Run(3);
		Assert.True(particles[0].localPosition.y > first && particles[1].localPosition.y > second);
		ToPackageScene();
		Host.Press("_SceneRoot/PackageScene/packageRoot/package0", "OnClick_Self");
		Assert.Empty(Particles());
	}

	// A particle that reached the top starts again from below at the next 1.8 s check.
	[Fact]
	public void ParticleAtTopRestartsFromBelow()
	{
		float top = -Find<ParticleAnimation>("Particle").cam.ScreenToWorldPoint(Vector3.zero).y;
		Engine.Run(18);
		Transform done = null;
		for (int i = 0; i < 3000 && done == null; i++)
		{
			Engine.Tick(1 / 30f);
			done = Particles().FirstOrDefault(p => p.localPosition.y > top + 1.99f);
		}
		Assert.NotNull(done);
		Engine.Run(1.8f);
		Assert.True(done.localPosition.y < 0);
	}

	// The loading picture covers the screen extents (7.2 x 12.8) keeping the texture's aspect.
	[Theory]
	[InlineData(2000, 1000, 25.6f, 12.8f)]
	[InlineData(100, 400, 7.2f, 28.8f)]
	public void LoadingPictureCoversScreen(int width, int height, float x, float y)
	{
		Application.LoadLevel("loading");
		var loading = GameObject.Find("Loading");
		var texture = loading.renderer.sharedMaterial.mainTexture;
		texture.width = width;
		texture.height = height;
		Engine.Tick(1 / 30f);
		Assert.Equal(x, loading.transform.localScale.x, 3);
		Assert.Equal(y, loading.transform.localScale.y, 3);
		Engine.Run(1);
		Assert.Equal("PackageScene", Scene.CurrentSceneName());
	}

	[Fact]
	public void EditorCommandsReachTheirSubscribers()
	{
		var edit = new GameObject("Edit").AddComponent<EditLevelConditions>();
		edit.LoadLevel(1); edit.ChangeLevel(1, 2); edit.DeleteLevel(1); edit.ShuppleIndex(1); edit.GeneratorLevel(1); edit.AddGeneratorLevel(1);
		edit.OverlapCheck(); edit.SortNumber(); edit.TwoOverlapPackage(); edit.PackageOverlapBlockCheck(); edit.Porting();
		var got = new System.Collections.Generic.List<string>();
		edit.OnLevelLoad = i => got.Add("load" + i);
		edit.OnChangeLevel = (i, j) => got.Add("change" + i + j);
		edit.OnDeleteLevel = i => got.Add("delete" + i);
		edit.OnShuppleIndex = i => got.Add("shupple" + i);
		edit.OnGeneratorLevel = i => got.Add("generate" + i);
		edit.OnAddGeneratorLevel = i => got.Add("add" + i);
		edit.OnOverlapCheck = () => got.Add("overlap");
		edit.OnSortNumber = () => got.Add("sort");
		edit.OnTwoOverlapPackage = () => got.Add("two");
		edit.OnPackageOverlapBlockCheck = () => got.Add("block");
		edit.OnPorting = () => got.Add("porting");
		edit.LoadLevel(3); edit.ChangeLevel(4, 5); edit.DeleteLevel(6); edit.ShuppleIndex(7); edit.GeneratorLevel(8); edit.AddGeneratorLevel(9);
		edit.OverlapCheck(); edit.SortNumber(); edit.TwoOverlapPackage(); edit.PackageOverlapBlockCheck(); edit.Porting();
		Assert.Equal("load3 change45 delete6 shupple7 generate8 add9 overlap sort two block porting", string.Join(" ", got));
	}
}
