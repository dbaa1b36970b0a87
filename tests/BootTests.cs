/*
 * Checks the game as booted by the GameTest constructor: the first-run popups, the package list's
 * texts, sprites, fonts and badges, unlocking after a cleared package, the level list and its way
 * into play, persistence across a restart, and the loading picture's scale. Records are changed in
 * memory, and the list is rebuilt by leaving and re-entering a scene. Start restarts the host on
 * the same save folder, so anything seen after a restart was read back from disk.
 */
using System.Linq;
using Xunit;
using UnityEngine;

public class BootTests : GameTest
{
	const string Packages = "_SceneRoot/PackageScene/packageRoot/package";
	const string Levels = "_SceneRoot/LevelScene/levelRoot/level";

	[Fact]
	public void BootLoadsPlayAndShowsPackageScene()
	{
		Assert.True(Logged("LoadCompleteTime"));
		Assert.Equal("PackageScene", Scene.CurrentSceneName());
		Assert.NotNull(PriveLio.Context.UncleBill);
		Assert.NotNull(PriveLio.Context.BADManager);
		Assert.True(Scene.IsPopupOpen("TutorialPopup"));
		Assert.True(PlayerPrefs.HasKey("REWARD_START"));
		SkipTutorial();
		Assert.True(Scene.IsPopupOpen("AttendPopup"));
		NoErrors();
	}

	[Fact]
	public void PackageListShowsEachPackageAndTheNewBadgeUntilTapped()
	{
		SkipFirstRun();
		var basic = Find<PackageWidgetHandler>("package0");
		var mania = Find<PackageWidgetHandler>("package1");
		var premium = Find<PackageWidgetHandler>("package3");
		Assert.Equal(new[] { "Basic", "7 Mania", "Advanced", "Premium" }, Enumerable.Range(0, 4).Select(i => Find<PackageWidgetHandler>("package" + i).name.text));
		Assert.Equal("Easy boards to start", basic.desc.text);
		Assert.Equal("0/21", basic.clearText.text);
		Assert.Equal("icon_star", basic.icon.spriteName);
		Assert.Equal("pinkFont", basic.desc.font.name);
		// Package 1 is still locked, so it shows the lock icon, the locked text and the grey font.
		Assert.Equal("icon_locked", mania.icon.spriteName);
		Assert.True(mania.textLocked.activeSelf);
		Assert.Equal("greyFont", mania.desc.font.name);
		Assert.True(premium.iapLock.activeSelf);
		Assert.Equal("30", premium.starCount.text);
		Assert.Equal("btn_package_lock", premium.sprite.spriteName);
		Assert.False(basic.badge.activeSelf);
		Assert.True(mania.badge.activeSelf);
		// Opening package 1 and going back clears its badge; it stays off after the restart below,
		// so the change was saved.
		Host.Press(Packages + "1", "OnClick_Self");
		Host.Do("back");
		Assert.False(mania.badge.activeSelf);
		Start();
		Assert.False(Find<PackageWidgetHandler>("package1").badge.activeSelf);
		NoErrors();
	}

	// Clearing Basic unlocks both packages that wait for it (with notice and unlock animation) and
	// crowns Basic once.
	[Fact]
	public void MetConditionUnlocksSavesAndAnimatesOnce()
	{
		SkipFirstRun();
		// Marks every Basic level and the package itself cleared in memory only; leaving the level
		// scene makes the package list read them again.
		foreach (var level in Package(0).levels)
			level.record.isClear = true;
		Package(0).record.isClear = true;
		Host.Press(Packages + "0", "OnClick_Self");
		Host.Do("back");
		var basic = Find<PackageWidgetHandler>("package0");
		var advanced = Find<PackageWidgetHandler>("package2");
		Assert.False(Package(1).record.isLocked);
		Assert.True(advanced.noti.activeSelf);
		Assert.Equal("icon_locked", advanced.icon.spriteName);
		// Within 1.5 s the unlock animation swaps Advanced's lock icon for the star.
		Engine.Run(1.5f);
		Assert.Equal("icon_star", advanced.icon.spriteName);
		Assert.True(advanced.crossParticle.isPlaying && basic.crossParticle.isPlaying);
		Assert.True(basic.icon2.gameObject.activeSelf && !basic.icon.gameObject.activeSelf);
		Assert.Equal(Vector3.one, basic.icon2.transform.localScale);
		// The unlock and clear flags also reach the saved JSON records, which are keyed by package
		// name.
		Assert.Contains("\"isLocked\":false,\"isNewUnlock\":true,\"isUnlockAnimation\":true", PlayerPrefs.GetString("record/Advanced"));
		Assert.Contains("\"isClearAnimation\":true", PlayerPrefs.GetString("record/Basic"));

		Host.Press(Packages + "2", "OnClick_Self");
		Assert.False(Package(2).record.isNewUnlock);
		Host.Do("back");
		Assert.False(advanced.noti.activeSelf);
		Assert.False(basic.icon.gameObject.activeSelf);
		NoErrors();
	}

	[Fact]
	public void LevelListShowsStatesAndOpensPlay()
	{
		SkipFirstRun();
		Host.Press(Packages + "0", "OnClick_Self");
		Assert.Equal("LevelScene", Scene.CurrentSceneName());
		var first = Find<LevelWidgetHandler>("level0");
		var second = Find<LevelWidgetHandler>("level1");
		Assert.Equal(21, first.transform.parent.childCount);
		Assert.Equal("01", first.text.text);
		Assert.Equal("btn_level_play_basic", first.sprite.spriteName);
		Assert.Equal("btn_level_locked", second.sprite.spriteName);
		Assert.False(second.text.gameObject.activeSelf);
		Assert.Equal("icon_gift", Find<LevelWidgetHandler>("level19").icon2.spriteName);
		Assert.Equal("icon_crown", Find<LevelWidgetHandler>("level20").icon2.spriteName);
		// Level 1 is locked, so pressing it leaves the scene unchanged.
		Host.Press(Levels + "1", "OnClick_Self");
		Assert.Equal("LevelScene", Scene.CurrentSceneName());

		// Clears level 0 and unlocks levels 9, 19 and 20 in memory; going back and reopening
		// rebuilds the widgets from these records.
		Package(0).levels[0].record.isClear = true;
		foreach (var i in new[] { 9, 19, 20 })
			Package(0).levels[i].record.locked = false;
		Host.Do("back");
		Assert.Equal("PackageScene", Scene.CurrentSceneName());
		Host.Press(Packages + "0", "OnClick_Self");
		Assert.Equal("icon_star", first.icon.spriteName);
		Assert.Equal("btn_level_clear", first.sprite.spriteName);
		Assert.Equal("yellowFont", first.text.font.name);
		// The widget at index 9 shows the two-digit level number 10.
		Assert.Equal("10", Find<LevelWidgetHandler>("level9").text.text);
		Assert.False(Find<LevelWidgetHandler>("level9").icon.gameObject.activeSelf);
		Assert.Equal("icon_gift", Find<LevelWidgetHandler>("level19").icon.spriteName);
		Assert.Equal("icon_crown", Find<LevelWidgetHandler>("level20").icon.spriteName);
		Host.Press(Levels + "0", "OnClick_Self");
		Assert.Equal("PlayScene", Scene.CurrentSceneName());
		NoErrors();
	}

	[Fact]
	public void SecondRunStartsWhereTheFirstLeftOff()
	{
		SkipFirstRun();
		var level = Package(0).levels[0];
		level.record.isClear = true;
		level.record.moveCount = 3;
		// The level, the options and the wallet are each saved explicitly before the restart, so
		// the values checked after it come from the save folder.
		level.SaveContext();
		DataContainer<Data.Root>.Data.options.record.quickLevelIndex = 4;
		DataContainer<Data.Root>.Data.options.SaveContext();
		PriveLio.Wallet.Gain("hint", 5);
		PriveLio.Wallet.Save();
		Start();
		// The first-run popups do not come back on the second run.
		Assert.False(Scene.IsPopupOpen());
		Assert.True(Package(0).levels[0].record.isClear);
		Assert.Equal(3, Package(0).levels[0].record.moveCount);
		Assert.Equal(4, DataContainer<Data.Root>.Data.options.record.quickLevelIndex);
		// Seven is five more than the wallet held before Gain.
		Assert.Equal(7, PriveLio.Wallet.GetItemCount("hint"));
		Assert.Equal("1/21", Find<PackageWidgetHandler>("package0").clearText.text);
		Assert.True(PlayerPrefs.HasKey("REWARD_0"));
		NoErrors();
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
		// Trace: a 2000 x 1000 texture (2:1) has to cover the height of 12.8, which gives a width
		// of 25.6; a 100 x 400 texture (1:4) has to cover the width of 7.2, which gives a height
		// of 28.8.
		texture.width = width;
		texture.height = height;
		// One tick is enough for the scale to be set; the following second lets loading finish and
		// reach PackageScene.
		Engine.Tick(1 / 30f);
		Assert.Equal(x, loading.transform.localScale.x, 3);
		Assert.Equal(y, loading.transform.localScale.y, 3);
		Engine.Run(1);
		Assert.Equal("PackageScene", Scene.CurrentSceneName());
	}
}
