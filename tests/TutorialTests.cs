/*
 * Checks the tutorial popup that is open when the first run is not skipped. Playing through its
 * practice boards reports the Tutorial quest, and skipping closes it without the quest. When
 * opened with false over a level, it borrows Coordinate and hands it back on close. Pieces lists
 * the TutorialCtrl's piece roots sorted by name, and Drop is given that controller so it aims at
 * the practice board.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TutorialTests : GameTest
{
	static BoxRootWidgetHandler[] Pieces()
	{
		return Find<TutorialCtrl>().GetComponentsInChildren<BoxRootWidgetHandler>().Where(r => r.name.StartsWith("boxRoot")).OrderBy(r => r.name).ToArray();
	}

	[Fact]
	public void TutorialPlayedThroughReportsQuest()
	{
		var popup = Find<TutorialPopupHandler>();
		Assert.True(popup.page0.activeSelf);
		Host.Press("_PopupRoot/TutorialPopup", "OnClickPlay");
		Assert.True(popup.page1.activeSelf);
		Assert.Equal("Move block to\nfill up the board.", popup.desc.text);
		// Dropping piece 0 on cell 1 finishes the first board, and 1.5 s later the next board
		// holds three pieces.
		Drop(0, 1, Find<TutorialCtrl>());
		Engine.Run(1.5f);
		Assert.StartsWith("This is Fake level.", popup.desc.text);
		Assert.Equal(3, Pieces().Length);
		Drop(0, 1, Find<TutorialCtrl>());
		Drop(1, 4, Find<TutorialCtrl>());
		// The two placed pieces are at full scale and the unplaced third is not.
		Assert.Equal(new[] { true, true, false }, Pieces().Select(r => r.transform.localScale == Vector3.one));
		Assert.False(Scene.IsPopupOpen("TutorialClearPopup"));
		// The tutorial clear popup appears only after 1.5 s.
		Engine.Run(1.5f);
		Assert.True(Scene.IsPopupOpen("TutorialClearPopup"));
		Host.Press("_PopupRoot/TutorialClearPopup", "OnClickNext");
		Assert.False(Scene.IsPopupOpen("TutorialClearPopup"));
		Assert.True(Scene.IsPopupOpen("TutorialPopup"));
		// Next goes back to the tutorial popup, which closes after 1.5 s and is followed by
		// AttendPopup.
		Engine.Run(1.5f);
		Assert.False(Scene.IsPopupOpen("TutorialPopup"));
		Assert.True(Scene.IsPopupOpen("AttendPopup"));
		Assert.True(DataContainer<Data.Root>.Data.quests.First(q => q.type == "Tutorial").record.isClear);
		NoErrors();
	}

	[Fact]
	public void SkipClosesWithoutQuest()
	{
		Host.Press("_PopupRoot/TutorialPopup", "OnClickSkip");
		// Skip closes the popup only after a delay.
		Assert.True(Scene.IsPopupOpen("TutorialPopup"));
		Engine.Run(1);
		Assert.False(Scene.IsPopupOpen("TutorialPopup"));
		Assert.True(Scene.IsPopupOpen("AttendPopup"));
		Assert.False(DataContainer<Data.Root>.Data.quests.First(q => q.type == "Tutorial").record.isClear);
	}

	// Opened with false over a level it starts at practice level 1, a touch reaches its pieces, page 2 is 3x3;
	// closing gives Coordinate back to the level being played.
	[Fact]
	public void OpenedWithFalseOverPlayAndClosingRestoresCoordinate()
	{
		SkipFirstRun();
		Open(0);
		Scene.ShowPopup("TutorialPopup", false);
		Assert.True(Find<TutorialPopupHandler>().page1.activeSelf);
		Assert.Equal(3, Coordinate.width);
		Drop(0, 1, Find<TutorialCtrl>());
		Engine.Run(1.5f);
		Assert.StartsWith("This is Fake level.", Find<TutorialPopupHandler>().desc.text);
		Assert.Equal(3, Coordinate.height);
		NoErrors();
		Host.Press("_PopupRoot/TutorialPopup", "OnClickSkip");
		Engine.Run(1);
		Assert.Equal(2, Coordinate.width);
		Assert.Equal(2, Coordinate.height);
	}
}
