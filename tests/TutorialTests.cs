using System.Linq;
using UnityEngine;
using Xunit;

public class TutorialTests : GameTest
{
	// Picks piece i from the tray, moves the finger so the held piece's root sits on cell, lets go.
	internal static void Place(PuzzleCtrl ctrl, int piece, int cell)
	{
		var cam = ctrl.viewCamera;
		var root = ctrl.GetComponentsInChildren<BoxRootWidgetHandler>().First(r => r.name == "boxRoot" + piece);
		var from = cam.WorldToScreenPoint(root.boxWidgets[0].transform.position);
		Engine.MouseDown(from);
		Engine.Tick(1 / 30f);
		var target = ctrl.transform.TransformPoint(Coordinate.PuzzleToWorld(Coordinate.IndexToPuzzle(cell)));
		var to = from + cam.WorldToScreenPoint(target) - cam.WorldToScreenPoint(root.transform.position);
		Engine.MouseMove(to);
		Engine.Tick(1 / 30f);
		Engine.MouseUp(to);
		Engine.Run(0.5f);
	}

	// Skip on the first run's tutorial, then the back key closes the attendance popup after it.
	internal static void SkipFirstRun()
	{
		Host.Press("_PopupRoot/TutorialPopup", "OnClickSkip");
		Engine.Run(2);
		Host.Do("back");
	}

	static BoxRootWidgetHandler[] Pieces()
	{
		return Find<TutorialCtrl>().GetComponentsInChildren<BoxRootWidgetHandler>().Where(r => r.name.StartsWith("boxRoot")).OrderBy(r => r.name).ToArray();
	}

	[Theory]
	[InlineData("OnClickNext")]
	[InlineData("OnClickReplay")]
	[InlineData("back")]
	public void TutorialPlayedThroughReportsQuest(string close)
	{
		var popup = Find<TutorialPopupHandler>();
		Assert.True(popup.page0.activeSelf);
		Host.Press("_PopupRoot/TutorialPopup", "OnClickPlay");
		Assert.True(popup.page1.activeSelf);
		Assert.Equal("Move block to\nfill up the board.", popup.desc.text);
		Place(Find<TutorialCtrl>(), 0, 1);
		Engine.Run(1.5f);
		Assert.StartsWith("This is Fake level.", popup.desc.text);
		Assert.Equal(3, Pieces().Length);
		Place(Find<TutorialCtrl>(), 0, 1);
		Place(Find<TutorialCtrl>(), 1, 4);
		Assert.Equal(new[] { true, true, false }, Pieces().Select(r => r.transform.localScale == Vector3.one));
		Assert.False(Scene.IsPopupOpen("TutorialClearPopup"));
		Engine.Run(1.5f);
		Assert.True(Scene.IsPopupOpen("TutorialClearPopup"));
		if (close == "back")
			Host.Do("back");
		else
			Host.Press("_PopupRoot/TutorialClearPopup", close);
		Assert.False(Scene.IsPopupOpen("TutorialClearPopup"));
		Assert.True(Scene.IsPopupOpen("TutorialPopup"));
		Engine.Run(1.5f);
		Assert.False(Scene.IsPopupOpen("TutorialPopup"));
		Assert.True(Scene.IsPopupOpen("AttendPopup"));
		Assert.True(DataContainer<Data.Root>.Data.quests.First(q => q.type == "Tutorial").record.isClear);
		Assert.DoesNotContain(Engine.Log, l => l.StartsWith("Error"));
	}

	[Fact]
	public void SkipClosesWithoutQuest()
	{
		Host.Press("_PopupRoot/TutorialPopup", "OnClickSkip");
		Assert.True(Scene.IsPopupOpen("TutorialPopup"));
		Engine.Run(1);
		Assert.False(Scene.IsPopupOpen("TutorialPopup"));
		Assert.True(Scene.IsPopupOpen("AttendPopup"));
		Assert.False(DataContainer<Data.Root>.Data.quests.First(q => q.type == "Tutorial").record.isClear);
	}

	// Opened with false it starts at practice level 1; closing gives Coordinate back to the level being played.
	[Fact]
	public void OpenedWithFalseStartsAtLevelAndClosingRestoresCoordinate()
	{
		SkipFirstRun();
		var data = DataContainer<Data.Root>.Data;
		data.currentLevel = data.packages[0].levels[0];
		Scene.ShowPopup("TutorialPopup", false);
		Assert.True(Find<TutorialPopupHandler>().page1.activeSelf);
		Assert.Equal(3, Coordinate.width);
		Host.Press("_PopupRoot/TutorialPopup", "OnClickSkip");
		Engine.Run(1);
		Assert.Equal(2, Coordinate.width);
		Assert.Equal(2, Coordinate.height);
	}
}
