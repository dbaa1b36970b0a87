using System;
using Xunit;
using UnityEngine;
using PriveLio;

public class PopupTests : GameTest
{
	static int Hints => Wallet.GetItemCount("hint");

	static string Sprite(int day) => Find<AttendPopupHandler>().daily[day].GetComponent<tk2dSprite>().spriteName;

	[Fact]
	public void AttendanceOnFirstRunGivesTwoHintsAndOpensDayZero()
	{
		SkipTutorial();
		var attend = Find<AttendPopupHandler>();
		Assert.True(Scene.IsPopupOpen("AttendPopup"));
		Assert.False(attend.confirmButton.activeSelf);
		// The confirm button appears only after the 5 s reveal.
		Engine.Run(5);
		Assert.Equal(2, Hints);
		Assert.Equal("bg_item-opened", Sprite(0));
		Assert.True(attend.confirmButton.activeSelf);
		Host.Press("_PopupRoot/AttendPopup", "OnClosePopup");
		Assert.False(Scene.IsPopupOpen("AttendPopup"));
		// The day-0 reward is stored as "REWARD".
		Assert.Equal("REWARD", PlayerPrefs.GetString("REWARD_0"));
		NoErrors();
	}

	// A later day n gives n+2 hints; days skipped in between are missed for good.
	[Fact]
	public void AttendanceOnLaterDayRewardsItAndMarksSkippedDaysMissed()
	{
		const int day = 6;
		SkipTutorial();
		Engine.Run(5);
		// One extra minute keeps the start clearly more than six days back.
		PlayerPrefs.SetString("REWARD_START", DateTime.Now.AddDays(-day).AddMinutes(-1).ToString());
		PlayerPrefs.Save();
		Start();
		Assert.True(Scene.IsPopupOpen("AttendPopup"));
		Engine.Run(5);
		// 2 for day 0 + 8 for day 6 (6 + 2) = 10.
		Assert.Equal(2 + day + 2, Hints);
		Assert.Equal("bg_item-opened", Sprite(0));
		Assert.Equal("bg_item-opened", Sprite(day));
		for (int i = 1; i < day; i++)
		{
			Assert.Equal("FAIL", PlayerPrefs.GetString("REWARD_" + i));
			Assert.Equal("bg_item-locked", Sprite(i));
		}
		// A second start on the same day opens nothing and gives nothing.
		Start();
		Assert.False(Scene.IsPopupOpen("AttendPopup"));
		Assert.Equal(2 + day + 2, Hints);
		NoErrors();
	}

	[Fact]
	public void AttendanceEndsAfterSevenDays()
	{
		// Started seven days ago, the run is over, so no popup opens.
		PlayerPrefs.SetString("REWARD_START", DateTime.Now.AddDays(-7).ToString());
		PlayerPrefs.SetString("REWARD_TIME", DateTime.Now.AddDays(-7).ToString());
		PlayerPrefs.Save();
		Start();
		Engine.Run(2);
		Assert.False(Scene.IsPopupOpen());
		Scene.ShowPopup("AttendPopup");  // opened later still, it has no day left to give
		Engine.Run(5);
		Assert.Equal("FAIL", PlayerPrefs.GetString("REWARD_6"));
		Assert.Equal(0, Hints);
		NoErrors();
	}

	[Fact]
	public void SurpriseGiftAddsHintAndCountsUp()
	{
		SkipTutorial();
		Engine.Run(5);
		Host.Do("back");
		Scene.ShowPopup("GiveHintPopup");
		var text = Find<GiveHintPopupHandler>().hintAnimationText;
		// The gift adds its hint at once: 2 from attendance + 1 = 3. The text counts up from the
		// old value.
		Assert.Equal(3, Hints);
		Assert.Equal("x2", text.text);
		Engine.Run(4);
		Assert.Equal("x3", text.text);
		Host.Press("_PopupRoot/GiveHintPopup", "OnClickGet");
		Assert.False(Scene.IsPopupOpen("GiveHintPopup"));
		Assert.True(Logged("DWATT CustomEvent SURPRISEGIFT"));
		NoErrors();
	}

	static void AssertSignedInButtons(bool on)
	{
		var p = Find<GooglePlayPopupHandler>();
		Assert.Equal(on, p.leaderboard.activeSelf);
		Assert.Equal(!on, p.leaderboardOff.activeSelf);
		Assert.Equal(on, p.achievement.activeSelf);
		Assert.Equal(!on, p.achievementOff.activeSelf);
		Assert.Equal(on, p.signOut.activeSelf);
	}

	[Fact]
	public void GooglePlaySignsInAndOutAndShowsBoards()
	{
		const string popup = "_PopupRoot/GooglePlayPopup";
		SkipFirstRun();
		Scene.ShowPopup("GooglePlayPopup");
		AssertSignedInButtons(false);
		Host.Press(popup, "OnClick_Form_btn_SignIn");
		AssertSignedInButtons(true);
		Host.Press(popup, "OnClick_Form_btn_SignOut");
		AssertSignedInButtons(false);
		// Opening the leaderboard signs in first if needed.
		Assert.False(Social.localUser.authenticated);
		Host.Press(popup, "OnClick_Form_btn_Leaderboard");
		Assert.True(Social.localUser.authenticated);
		// Sign-in shows a loading block, which is lifted once the boards are shown.
		Assert.True(Logged("Scene.BlockWithMsg Loading"));
		Assert.True(Logged("Leaderboard: leaderboard_stars=0"));
		Host.Press(popup, "OnClick_Form_btn_Achievement");
		Assert.True(Logged("Achievements:"));
		Assert.False(Scene.IsBlocked);
		Host.Press(popup, "OnClick_Form_btn_Close");
		Assert.False(Scene.IsPopupOpen("GooglePlayPopup"));
		NoErrors();
	}

	[Fact]
	public void GooglePlayButtonsFollowSignInAfterResume()
	{
		SkipFirstRun();
		Scene.ShowPopup("GooglePlayPopup");
		Social.localUser.Authenticate(null);
		Host.Do("pause");
		Host.Do("resume");
		// After a resume the buttons update only after a short delay, under 0.4 s.
		AssertSignedInButtons(false);
		Engine.Run(0.4f);
		AssertSignedInButtons(true);
	}

	[Theory]
	[InlineData("OnClick_Form_btn_SignIn")]
	[InlineData("OnClick_Form_btn_Leaderboard")]
	[InlineData("OnClick_Form_btn_Achievement")]
	public void GooglePlaySignInFailureUnblocks(string button)
	{
		SkipFirstRun();
		Scene.ShowPopup("GooglePlayPopup");
		Engine.SignInAvailable = false;
		Host.Press("_PopupRoot/GooglePlayPopup", button);
		Assert.True(Logged("Scene.BlockWithMsg Loading"));
		// A failed sign-in still lifts the block and shows no board.
		Assert.False(Scene.IsBlocked);
		Assert.False(Logged("Leaderboard:") || Logged("Achievements:"));
		AssertSignedInButtons(false);
	}

	[Fact]
	public void BackOnPackageSceneAsksExitAndOkQuits()
	{
		SkipFirstRun();
		Assert.False(Scene.IsPopupOpen());
		Host.Do("back");
		Assert.True(Scene.IsPopupOpen("ExitPopup"));
		Host.Press("_PopupRoot/ExitPopup", "OnClickClose");
		Assert.False(Scene.IsPopupOpen("ExitPopup"));
		// The first back opens the exit question and the second closes it.
		Host.Do("back");
		Host.Do("back");
		Assert.False(Scene.IsPopupOpen("ExitPopup"));
		Assert.Equal("PackageScene", Scene.CurrentSceneName());
		Host.Do("back");
		// Back only asks; quitting needs OK.
		Assert.False(Engine.QuitRequested);
		Host.Press("_PopupRoot/ExitPopup", "OnClickOk");
		Assert.False(Host.Do("wait 0.1"));
	}

	[Fact]
	public void NoticeClosesWithNull()
	{
		SkipFirstRun();
		object result = "open";
		Scene.ShowPopup("NoticePopup", null, r => result = r);
		Host.Press("_PopupRoot/NoticePopup", "Close");
		// Close reports null to the caller.
		Assert.Null(result);
		Assert.False(Scene.IsPopupOpen("NoticePopup"));
	}
}
