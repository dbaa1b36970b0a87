/*
 * Plays levels of the first package through the host and checks placement, records, rewards,
 * unlocks, hints and leaving. Cell maps a board index through Coordinate to a world point on the
 * board background. OnCell and InTray compare a piece root with a cell, or with its tray slot, by
 * summed axis distance. Solve drops each piece on the first cell listed for it in the level data.
 * Unlock and Clear edit level records of the first package before a test opens a level.
 */
using System;
using System.Linq;
using Xunit;
using UnityEngine;
using PriveLio;

// Play a level (board, drag and drop, clear, records, unlocks), reward box, hint, reset, leaving, unlock banner.
public class PlayTests : GameTest
{
	/// <summary>
	/// Shared game data. Basic is its first package, whose level records the tests edit directly.
	/// </summary>
	static Data.Root Game => DataContainer<Data.Root>.Data;
	static Data.Package Basic => Game.packages[0];

	public PlayTests()
	{
		SkipFirstRun();
	}

	/// <summary>
	/// Searches inactive children too, so hidden hint roots can still be found; First throws if no
	/// root has the name.
	/// </summary>
	static BoxRootWidgetHandler Root(string name) => Ctrl.GetComponentsInChildren<BoxRootWidgetHandler>(true).First(r => r.name == name);

	/// <summary>
	/// Goes from index to puzzle coordinate to a local board point to a world point, so it follows
	/// the board transform and the current Coordinate size.
	/// </summary>
	static Vector3 Cell(int index) => Ctrl.boardBg.transform.TransformPoint(Coordinate.PuzzleToWorld(Coordinate.IndexToPuzzle(index)));

	/// <summary>
	/// The count is capped at blockcount, so the default 99 means every piece and Solve(1) places
	/// only piece 0.
	/// </summary>
	static void Solve(int pieces = 99)
	{
		var level = Game.currentLevel;
		for (int i = 0; i < Math.Min(pieces, level.blockcount); i++)
			Drop(i, level.level[i][0]);
	}

	static bool OnCell(int piece, int index) => Flat(Root("boxRoot" + piece).transform.position - Cell(index)) < 0.01f;

	/// <summary>
	/// Sums the absolute x and y differences and ignores z; callers treat anything under 0.01 as
	/// the same place.
	/// </summary>
	static float Flat(Vector3 v) => Mathf.Abs(v.x) + Mathf.Abs(v.y);

	static bool InTray(int piece) => Flat(Root("boxRoot" + piece).transform.position - Root("boxInitRoot" + piece).transform.position) < 0.01f;

	static string Text(string path) => GameObject.Find(path).GetComponent<tk2dTextMesh>().text;

	static void Unlock(params int[] nums)
	{
		foreach (var n in nums)
			Basic.levels[n].record.locked = false;
	}

	static void Clear(params int[] nums)
	{
		foreach (var n in nums)
			Basic.levels[n].record.isClear = true;
	}

	[Fact]
	public void PlayLevelToClearThenNext()
	{
		Open(0);
		Assert.Equal("PlayScene", Scene.CurrentSceneName());
		Assert.Equal("Level - 1", Text("_SceneRoot/PlayScene/title"));
		Assert.Equal(4, Ctrl.boardBg.transform.childCount);
		Assert.True(InTray(0));
		Assert.True(Logged("DWATT startStageEvent Basic_0"));
		// Opening a level stores it as the quick-start package and index.
		Assert.Equal(("Basic", 0), (Game.options.record.quickPackageName, Game.options.record.quickLevelIndex));
		Solve();
		Assert.True(OnCell(0, 0));
		// The clear popup's percentage counts up, so it is read once early and again after it
		// settles.
		Engine.Run(0.5f);
		Assert.Equal("0.0%", Text("_PopupRoot/ClearPopup/percent"));
		Engine.Run(2);
		Assert.Equal("4.8%", Text("_PopupRoot/ClearPopup/percent"));
		var record = Basic.levels[0].record;
		Assert.True(record.isClear);
		// One drop is one move, and clearing level 0 unlocks level 1.
		Assert.Equal(1, record.moveCount);
		Assert.True(record.playTime < 2);
		Assert.False(Basic.levels[1].record.locked);
		Host.Press("_PopupRoot/ClearPopup", "OnClickNext");
		Engine.Run(1);
		Assert.Equal("Level - 2", Text("_SceneRoot/PlayScene/title"));
		Assert.False(Find<PlaySceneHandler>().transform.Find("curtain").gameObject.activeSelf);
		Assert.True(Logged("DWATT endStageEvent True 0"));
		Assert.True(InTray(0) && InTray(1));
		NoErrors();
		// After Start, the quick-start slot points at index 1, the level that OnClickNext opened.
		Start();
		Assert.Equal(("Basic", 1), (Game.options.record.quickPackageName, Game.options.record.quickLevelIndex));
	}

	[Fact]
	public void PlacementSnapsOnFreeCellsElseTweensBack()
	{
		Unlock(1);
		Open(1);
		Drop(1, 2);                // its second cell would fall off the board
		Assert.True(InTray(1));
		Drop(1, 1);                // free cells, though not the solution
		Assert.True(OnCell(1, 1));
		Drop(0, 0);                // onto piece 1
		Assert.True(InTray(0));
		Drop(1, 3);                // its old cells are freed when picked up
		Assert.True(OnCell(1, 3));
		Assert.False(Basic.levels[1].record.isClear);
		Solve(1);
		Engine.Run(2);
		Assert.True(Basic.levels[1].record.isClear);
		// Five pieces were picked up and dropped and two of those drops were rejected, yet the
		// record counts all five.
		Assert.Equal(5, Basic.levels[1].record.moveCount);
		NoErrors();
	}

	[Fact]
	public void RecordsKeepTheirMinimumsAndReplayStartsOver()
	{
		// A seeded time below any real play and a seeded count above one show that the time keeps
		// its old minimum while the moves drop to the new minimum of 1.
		Basic.levels[0].record.playTime = 0.01f;
		Basic.levels[0].record.moveCount = 9;
		Open(0);
		Solve();
		Engine.Run(4);
		Assert.Equal((0.01f, 1), (Basic.levels[0].record.playTime, Basic.levels[0].record.moveCount));
		Host.Press("_PopupRoot/ClearPopup", "OnClickReplay");
		Engine.Run(1);
		Assert.Equal("Level - 1", Text("_SceneRoot/PlayScene/title"));
		Assert.True(InTray(0));
		// Replay reloads the level and logs a second start event for it.
		Assert.Equal(2, Engine.Log.Count(l => l == "DWATT startStageEvent Basic_0"));
	}

	[Fact]
	public void RewardBoxOnFirstClearOfLevel20Only()
	{
		// Index 19 is level 20.
		Unlock(19);
		int hints = Wallet.GetItemCount("hint");
		Open(19);
		Solve();
		Engine.Run(1);
		// During the first second of the box animation the hint count is unchanged and the clear
		// popup waits. By 3 s the hint has been added and the popup is open.
		Assert.NotNull(GameObject.Find("_SceneRoot/PlayScene/getHintRoot"));
		Assert.Equal("You got 1 hint!", Text("_SceneRoot/PlayScene/getBgText"));
		Assert.Equal(hints, Wallet.GetItemCount("hint"));
		Assert.False(Scene.IsPopupOpen("ClearPopup"));
		Engine.Run(2);
		Assert.Equal(hints + 1, Wallet.GetItemCount("hint"));
		Assert.True(Scene.IsPopupOpen("ClearPopup"));
		Host.Press("_PopupRoot/ClearPopup", "OnClickReplay");
		Engine.Run(1);
		// A second clear of the same level goes straight to the clear popup, with no box and no
		// extra hint.
		Solve();
		Engine.Run(1.5f);
		Assert.True(Scene.IsPopupOpen("ClearPopup"));
		Assert.Equal(hints + 1, Wallet.GetItemCount("hint"));
		NoErrors();
	}

	[Fact]
	public void LastLevelClearsThePackage()
	{
		// Clearing index 20 marks the whole package cleared and opens the package clear popup.
		Unlock(20);
		Open(20);
		Solve();
		Engine.Run(3);
		Assert.True(Basic.record.isClear);
		Assert.Equal("\"Basic\" Package!", Text("_PopupRoot/PackageClearPopup/message2"));
		Host.Press("_PopupRoot/PackageClearPopup", "OnClickReplay");
		Engine.Run(1);
		Assert.Equal("PlayScene", Scene.CurrentSceneName());
		Assert.True(InTray(0));
		// Replaying in an already cleared package gives the ordinary clear popup, whose Next reads
		// OK and goes back to the level list.
		Solve();
		Engine.Run(3);
		Assert.Equal("OK", Text("_PopupRoot/ClearPopup/btnNext"));
		Host.Press("_PopupRoot/ClearPopup", "OnClickNext");
		Engine.Run(1);
		Assert.Equal("LevelScene", Scene.CurrentSceneName());
		// With the package flag reset, the next clear counts as a package clear again, and its OK
		// goes to the package list.
		Basic.record.isClear = false;
		Host.Do("press _SceneRoot/LevelScene/levelRoot/level20 OnClick_Self");
		Host.Do("press _SceneRoot/PlayScene OnClickReply");
		Solve();
		Engine.Run(3);
		Host.Press("_PopupRoot/PackageClearPopup", "OnClick_ok");
		Engine.Run(1);
		Assert.Equal("PackageScene", Scene.CurrentSceneName());
		NoErrors();
	}

	[Fact]
	public void UnlockBannerListsPackagesThenTheNextOverlayFollows()
	{
		// With levels 0 and 1 and the package cleared, clearing level 2 unlocks packages 1 and 2
		// at once, while package 3 stays locked.
		Clear(0, 1);
		Unlock(2);
		Basic.record.isClear = true;
		Open(2);
		Solve();
		Engine.Run(0.5f);
		// The banner joins the names of the packages unlocked by this clear with commas.
		Assert.Equal("7 Mania, Advanced", Text("_OverlayRoot/UnlockPackageOverlay/title"));
		Assert.False(Game.packages[1].record.isLocked || Game.packages[2].record.isLocked);
		Assert.True(Game.packages[3].record.isLocked);
		Assert.True(Game.packages[1].record.isNewUnlock);
		Engine.Run(2);
		// At 2.5 s the banner background sits at y = -1.5. By 3.1 s the banner is gone and the
		// quest notice overlay has followed it.
		Assert.Equal(-1.5f, GameObject.Find("_OverlayRoot/UnlockPackageOverlay/bg").transform.localPosition.y);
		Engine.Run(0.6f);
		Assert.Null(GameObject.Find("_OverlayRoot/UnlockPackageOverlay"));
		Assert.NotNull(GameObject.Find("_OverlayRoot/QuestNoticeOverlay"));
		NoErrors();
	}

	[Fact]
	public void HintShowsTheFirstPieceNotInPlaceAndUsesOne()
	{
		Unlock(1);
		Open(1);
		// Sets the wallet to exactly 10 hints, whatever it held before.
		Wallet.Gain("hint", 10 - Wallet.GetItemCount("hint"));
		Assert.Equal("10", Text("_SceneRoot/PlayScene/hintCountText"));
		// The count background is 72 wide for two digits and 56 for one.
		Assert.Equal(new Vector2(72, 56), Find<tk2dSlicedSprite>("hintCountBg").dimensions);
		// With piece 0 already placed, the hint skips it and shows piece 1, moving its hint root
		// onto cell 3 within half a second.
		Solve(1);
		Host.Do("press _SceneRoot/PlayScene OnClickHint");
		Assert.False(Root("boxHintRoot0").gameObject.activeSelf);
		Assert.True(Root("boxHintRoot1").gameObject.activeSelf);
		Engine.Run(0.5f);
		Assert.True(Flat(Root("boxHintRoot1").transform.position - Cell(3)) < 0.01f);
		Assert.Equal(9, Wallet.GetItemCount("hint"));
		Assert.Equal(new Vector2(56, 56), Find<tk2dSlicedSprite>("hintCountBg").dimensions);
		// Pressing hint again while one is shown costs nothing.
		Host.Do("press _SceneRoot/PlayScene OnClickHint");
		Assert.Equal(9, Wallet.GetItemCount("hint"));
		Wallet.Use("hint", 9);
		// At zero hints the count reads + and pressing hint tries to open StorePopup, which the
		// log reports this scene lacks.
		Assert.Equal("+", Text("_SceneRoot/PlayScene/hintCountText"));
		Host.Do("press _SceneRoot/PlayScene OnClickHint");
		Assert.True(Logged("Scene: no popup StorePopup"));
		NoErrors();
	}

	[Fact]
	public void ResetFreesCellsAndEverySecondBouncesTheHint()
	{
		Unlock(1);
		Open(1);
		Solve(1);
		// Baseline y for the bounce checked later.
		var hint = GameObject.Find("_SceneRoot/PlayScene/hintPosition").transform;
		float y = hint.localPosition.y;
		// The first reset returns piece 0 to the tray at once and leaves the hint where it was.
		Host.Do("press _SceneRoot/PlayScene OnClickReply");
		Assert.True(InTray(0));
		Assert.Equal(y, hint.localPosition.y);
		Drop(1, 0);                // the cells piece 0 held are free again
		Assert.True(OnCell(1, 0));
		// The second reset tweens piece 1 back and bounces the hint, and a press on the moving
		// piece does not pick it up.
		Host.Press("_SceneRoot/PlayScene", "OnClickReply");
		var at = Ctrl.viewCamera.WorldToScreenPoint(Root("boxRoot1").boxWidgets[0].transform.position);
		Engine.MouseDown(at);      // on the piece while it tweens back: not taken
		Engine.Tick(1 / 30f);
		Engine.MouseUp(at);
		Engine.Run(0.25f);
		Assert.True(hint.localPosition.y > y);
		Engine.Run(1);
		Assert.True(InTray(1));
		int moves = Game.userdata.record.allMoveCount;
		Host.Do("tap 700 1250");   // then empty space takes nothing either
		Assert.Equal(moves, Game.userdata.record.allMoveCount);
		NoErrors();
	}

	[Fact]
	public void ClearedLevelLoadsSolvedAndLocked()
	{
		// A cleared level opens already solved, and its pieces cannot be moved: dropping piece 0
		// adds no move. Reset puts them back in the tray, where they can be solved again.
		Clear(0);
		Open(0);
		Assert.True(OnCell(0, 0));
		Drop(0, 0);
		Assert.Equal(0, Game.userdata.record.allMoveCount);
		Host.Do("press _SceneRoot/PlayScene OnClickReply");
		Assert.True(InTray(0));
		Solve();
		Assert.True(OnCell(0, 0));
	}

	[Fact]
	public void LeavePlayAsksFirstAndEndsTheStageOnce()
	{
		Open(0);
		// Back asks through PlayExitPopup, and closing it stays in play; a pause and resume brings
		// the popup back.
		Host.Do("back");
		Assert.True(Scene.IsPopupOpen("PlayExitPopup"));
		Host.Do("press _PopupRoot/PlayExitPopup OnClickClose");
		Assert.Equal("PlayScene", Scene.CurrentSceneName());
		Host.Do("pause");
		Host.Do("resume");
		Assert.True(Scene.IsPopupOpen("PlayExitPopup"));
		Host.Do("press _PopupRoot/PlayExitPopup OnClickOk");
		Engine.Run(1);
		Assert.Equal("LevelScene", Scene.CurrentSceneName());
		// Confirming ends the stage once with False -1. The top back button then leaves without
		// asking and ends a second stage.
		Assert.Single(Engine.Log, l => l.StartsWith("DWATT endStageEvent False -1"));
		Host.Do("press _SceneRoot/LevelScene/levelRoot/level0 OnClick_Self");
		Host.Do("press _SceneRoot/PlayScene OnClick_Form_Top_back");
		Engine.Run(1);
		Assert.Equal("LevelScene", Scene.CurrentSceneName());
		Assert.Equal(2, Engine.Log.Count(l => l.StartsWith("DWATT endStageEvent")));
		NoErrors();
	}

	[Fact]
	public void EveryLevelInTheDataCanBeSolvedFromTheTray()
	{
		// Loads every level of every package directly with ChangeTo. It checks that every piece
		// cell starts on screen and over 100 pixels below board cell 0, solves the level, and
		// closes any popups before the next one.
		foreach (var package in Game.packages)
			foreach (var level in package.levels)
			{
				Game.currentPackage = package;
				Game.currentLevel = level;
				Scene.ChangeTo("PlayScene", null);
				Engine.Run(1);
				var tray = Enumerable.Range(0, level.level.Length).SelectMany(i => Root("boxRoot" + i).boxWidgets).Select(b => Ctrl.viewCamera.WorldToScreenPoint(b.transform.position));
				float bottom = Ctrl.viewCamera.WorldToScreenPoint(Cell(0)).y - 100;
				// The message names the package and level that failed.
				Assert.True(tray.All(p => p.x > 0 && p.x < Screen.width && p.y > 0 && p.y < bottom), package.name + " " + level.num);
				Solve();
				Engine.Run(1);
				Assert.True(level.record.isClear, package.name + " " + level.num);
				while (Scene.IsPopupOpen())
					Scene.ClosePopup((object)false);
			}
		NoErrors();
	}
}
