/*
 * Checks quests from the player's side and through QuestReporter directly. Clearing the first
 * level completes quests whose notices show one after another. The quest icon and list show
 * finished, unfinished and rewarded quests. Each reporter call advances its own kind of quest.
 * Quest looks a quest up by title, OpenQuestPopup presses the icon on the package list and waits a
 * second, and PressRow presses the list row whose data has the given title.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class QuestTests : GameTest
{
	static Data.Quest Quest(string title)
	{
		return DataContainer<Data.Root>.Data.quests.First(q => q.title == title);
	}

	static void OpenQuestPopup()
	{
		Host.Press("_SceneRoot/PackageScene/QuestIcon", "OnClickQuest");
		Engine.Run(1);
	}

	static void PressRow(string title)
	{
		// Rows are any widget under questRoot whose name starts with quest. Their data is read
		// through dynamic because the row types differ, and First throws if no row matches.
		var row = Find<QuestPopupHandler>().questRoot.GetComponentsInChildren<MonoBehaviour>().First(m => m is IWidget && m.name.StartsWith("quest") && ((dynamic)m).data.title == title);
		Host.Press("_PopupRoot/QuestPopup/questRoot/" + row.name, "OnClick_Self");
	}

	[Fact]
	public void ClearFinishesQuestsAndBannersFollowEachOther()
	{
		SkipFirstRun();
		ClearFirstLevel();
		var banner = Find<QuestNoticeOverlayHandler>();
		Assert.True(banner.gameObject.activeSelf);
		Assert.Equal("Speedy", banner.title.text);
		// Each notice stays about 3 s: Speedy still shows at 2.5 s, Thinker replaces it by 3 s,
		// and by 6.5 s the banner is hidden.
		Assert.Equal(-1.5f, banner.bg.transform.localPosition.y, 3);
		Engine.Run(2.5f);
		Assert.Equal("Speedy", banner.title.text);
		Engine.Run(0.5f);
		Assert.Equal("Thinker", banner.title.text);
		Engine.Run(3.5f);
		Assert.False(banner.gameObject.activeSelf);
		// One cleared level counts as 1 toward the 3 that Clearer needs.
		Assert.Equal("1/3", QuestReporter.QuestSuccessRate(Quest("Clearer")));
		Start();
		Assert.True(Quest("Speedy").record.isClear && Quest("Thinker").record.isClear);
		Assert.False(Quest("Clearer").record.isClear);
		NoErrors();
	}

	[Fact]
	public void BannerTapOpensQuestPopupOnce()
	{
		SkipFirstRun();
		ClearFirstLevel();
		// The first tap skips to the queued Thinker notice. The second hides the banner and opens
		// the quest popup after a delay, with no already-open warning logged.
		Host.Press("_OverlayRoot/QuestNoticeOverlay", "GotoQuest");
		Assert.Equal("Thinker", Find<QuestNoticeOverlayHandler>().title.text);
		Host.Press("_OverlayRoot/QuestNoticeOverlay", "GotoQuest");
		Assert.False(Find<QuestNoticeOverlayHandler>().gameObject.activeSelf);
		Engine.Run(1.5f);
		Assert.True(Scene.IsPopupOpen("QuestPopup"));
		Assert.False(Logged("already open"));
	}

	[Fact]
	public void IconLightsListShowsEachKindAndRewardComesOnce()
	{
		SkipFirstRun();
		ClearFirstLevel();
		// Leaves play for the package list, where the quest icon is shown.
		Host.Press("_PopupRoot/ClearPopup", "OnClickNext");
		Host.Press("_SceneRoot/PlayScene", "OnClick_Form_Top_back");
		Host.Do("back");
		var icon = Find<QuestIconWidgetHandler>();
		Assert.True(icon.noti.activeSelf && icon.animation.enabled);
		Engine.Run(0.3f);
		Assert.NotEqual(Vector3.one, icon.animation.transform.localScale);
		OpenQuestPopup();
		var root = Find<QuestPopupHandler>().questRoot.transform;
		// Speedy and Thinker are listed as complete. First Moves shows its 1/5 progress, and Crown
		// shows ? instead of a count.
		Assert.Equal(2, root.GetComponentsInChildren<QuestCompleteWidgetHandler>().Length);
		var rows = root.GetComponentsInChildren<QuestNonCompleteWidgetHandler>();
		Assert.Equal("1/5", rows.First(r => r.data.title == "First Moves").clearRate.text);
		Assert.Equal("?", rows.First(r => r.data.title == "Crown").clearRate.text);
		int hints = PriveLio.Wallet.GetItemCount("hint");
		// Pressing a complete row pays its reward once: Thinker gives two hints and is then listed
		// as finished.
		PressRow("Thinker");
		Assert.Equal(hints + 2, PriveLio.Wallet.GetItemCount("hint"));
		Host.Do("back");
		Assert.Equal("Thinker", root.GetComponentsInChildren<QuestFinishWidgetHandler>().Single().data.title);
		PressRow("Speedy");
		Host.Do("back");
		// The icon stays lit until the quest list closes, even with both rewards taken.
		Assert.True(icon.noti.activeSelf);
		Host.Do("back");
		Assert.False(icon.noti.activeSelf || icon.animation.enabled);
		Start();
		Assert.True(Quest("Thinker").record.isRecive);
		// Speedy adds one more hint, three in all, and both the hints and the received flag
		// survive Start.
		Assert.Equal(hints + 3, PriveLio.Wallet.GetItemCount("hint"));
		NoErrors();
	}

	[Fact]
	public void ReportersCountEachKindUpToTarget()
	{
		var data = DataContainer<Data.Root>.Data;
		int changes = 0;
		// Counts onChangeQuest events, which fire here only when a quest finishes.
		QuestReporter.onChangeQuest += () => changes++;
		for (int i = 0; i < 4; i++)
			QuestReporter.Move();
		Assert.Equal("4/5", QuestReporter.QuestSuccessRate(Quest("First Moves")));
		Assert.Equal(0, changes);
		// Progress stops at the target, so six moves leave First Moves at 5 with one change event.
		QuestReporter.Move();
		QuestReporter.Move();
		Assert.True(Quest("First Moves").record.isClear);
		Assert.Equal(5, Quest("First Moves").record.progress);
		Assert.Equal(1, changes);
		data.currentLevel = data.packages[0].levels[0];
		// 60.5 s and 11 moves fail Speedy and Thinker, and 60 s and 10 moves pass, so both limits
		// are inclusive.
		data.currentLevel.record.playTime = 60.5f;
		data.currentLevel.record.moveCount = 11;
		QuestReporter.Time();
		QuestReporter.Turn();
		Assert.Equal("0/1", QuestReporter.QuestSuccessRate(Quest("Speedy")));
		Assert.Equal("0/1", QuestReporter.QuestSuccessRate(Quest("Thinker")));
		data.currentLevel.record.playTime = 60;
		data.currentLevel.record.moveCount = 10;
		QuestReporter.Time();
		QuestReporter.Turn();
		Assert.True(Quest("Speedy").record.isClear && Quest("Thinker").record.isClear);
		QuestReporter.Clear();
		Assert.Equal("1/3", QuestReporter.QuestSuccessRate(Quest("Clearer")));
		// Clearing package 1 does not complete Basic Master; clearing package 0 does.
		data.packages[1].record.isClear = true;
		QuestReporter.PackageClear();
		Assert.False(Quest("Basic Master").record.isClear);
		QuestReporter.Crown();
		Assert.True(Quest("Crown").record.isClear);
		data.packages[0].record.isClear = true;
		QuestReporter.PackageClear();
		Assert.True(Quest("Basic Master").record.isClear);
		QuestReporter.Tutorial();
		Assert.True(Quest("Student").record.isClear);
		Start();
		Assert.Equal(new[] { true, true, true, false, true, true, true }, DataContainer<Data.Root>.Data.quests.Select(q => q.record.isClear));
	}

	// Go Now from a quest popup opened by the banner during play closes every popup, the clear popup too.
	[Theory]
	[InlineData("First Moves", "btnGoNow", false)]
	[InlineData("First Moves", "btnGoNow", true)]
	[InlineData("Thinker", "btnDisableGoNow", false)]
	[InlineData("Student", "btnOk", false)]
	public void NonCompletePopupOffersWhatTheQuestAllows(string title, string button, bool playing)
	{
		SkipFirstRun();
		if (playing)
		{
			ClearFirstLevel();
			Host.Press("_OverlayRoot/QuestNoticeOverlay", "GotoQuest");
			Engine.Run(1.5f);
		}
		else
			OpenQuestPopup();
		PressRow(title);
		var popup = Find<QuestNonCompletePopupHandler>();
		// Exactly one of the three buttons is active, and it is the expected one.
		Assert.Equal(new[] { button }, new[] { popup.btnGoNow, popup.btnDisableGoNow, popup.btnOk }.Where(b => b.activeSelf).Select(b => b.name));
		bool go = button == "btnGoNow";
		Host.Press("_PopupRoot/QuestNonCompletePopup", go ? "OnClickGoNow" : "OnClickClose");
		// Go Now opens the level list of the package named in the third comma field of the quest's
		// action and closes every popup. Close leaves the quest popup open on the package list.
		Assert.Equal(go ? "LevelScene" : "PackageScene", Scene.CurrentSceneName());
		Assert.Equal(!go, Scene.IsPopupOpen());
		Assert.Equal(!go, Scene.IsPopupOpen("QuestPopup"));
		Assert.Equal(go ? Quest(title).action.Split(',')[2] : null, DataContainer<Data.Root>.Data.currentPackage?.name);
		Engine.Run(3);
		// Within 3 s, no start event is logged for level index 1 of Basic.
		Assert.False(Logged("startStageEvent Basic_1"));
	}
}
