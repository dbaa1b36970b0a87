/*
 * Shows the social sign-in state and opens the platform's leaderboard or achievements screens. On
 * entry and on each resume, SetBtn chooses between the active and "Off" versions of the
 * achievement and leaderboard buttons, and shows or hides sign-out, from
 * Social.localUser.authenticated. Both open handlers block the popup camera with a "Loading"
 * message and authenticate first when needed. They then run AchievementReporter.SyncSocial, and
 * only in its callback unblock and show the platform UI; a failed authentication just unblocks.
 * Sign-in and sign-out set the same button layout directly instead of re-reading the flag.
 */
using UnityEngine;
using PriveLio;
using Data;

public class GooglePlayPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
	[SerializeField]
	PlaneMeshObject			bg;
	[SerializeField ]
	tk2dCamera				cam;
	public GameObject		achievement;
	public GameObject		achievementOff;
	public GameObject		leaderboard;
	public GameObject		leaderboardOff;
	public GameObject		signIn;
	public GameObject		signOut;
	
	public GooglePlayPopupHandler()
	{
	}

	public void DoDataExchange()
	{
	}

	public void OnEnterPopup( object param )
	{
		SetBtn();
	}
	
	public void OnLeavePopup()
	{
	}

	#region Event Handler

	/// <summary>
	/// Every path that blocks the popup camera must reach an UnBlock inside a callback, otherwise
	/// the popup stays covered by the loading message.
	/// </summary>
	void OnClick_Form_btn_Leaderboard() {
		SoundManager.Instance.Play("se_btnclick", Director.Instance.volumeRate );
		if( Social.localUser.authenticated ) {
			Scene.BlockWithMsg("Loading", Scene.PopupCamera);
			AchievementReporter.SyncSocial(()=>{
				Scene.UnBlock(Scene.PopupCamera);
				Context.SocialPlatformBase.ShowLeaderboardUI();
			});
		} else {
			Scene.BlockWithMsg("Loading", Scene.PopupCamera);
			Context.SocialPlatformBase.Authenticate(success => {
				if( success ) {
					Debug.Log ("SocialInit success");
					AchievementReporter.SyncSocial(()=>{
						Scene.UnBlock(Scene.PopupCamera);
						Context.SocialPlatformBase.ShowLeaderboardUI();
					});
				} else {
					Scene.UnBlock(Scene.PopupCamera);
					Debug.LogWarning ("SocialInit Fail");
				}
			});
		}
	}

	void OnClick_Form_btn_Achievement() {
		SoundManager.Instance.Play("se_btnclick", Director.Instance.volumeRate );
		if( Social.localUser.authenticated ) {
			Scene.BlockWithMsg("Loading", Scene.PopupCamera);
			AchievementReporter.SyncSocial(()=>{
				Scene.UnBlock(Scene.PopupCamera);
				Context.SocialPlatformBase.ShowAchievementsUI();
			});
		} else {
			Scene.BlockWithMsg("Loading", Scene.PopupCamera);
			Context.SocialPlatformBase.Authenticate(success => {
				if( success ) {
					Debug.Log ("SocialInit success");
					AchievementReporter.SyncSocial(()=>{
						Scene.UnBlock(Scene.PopupCamera);
						Context.SocialPlatformBase.ShowAchievementsUI();
					});
				} else {
					Scene.UnBlock(Scene.PopupCamera);
					Debug.LogWarning ("SocialInit Fail");
				}
			});
		}
	}

	void OnClick_Form_btn_Close() {
		SoundManager.Instance.Play("se_btnclick", Director.Instance.volumeRate );
		Scene.ClosePopup( null );
	}

	/// <summary>
	/// Switches the buttons to the signed-out layout at once, without waiting for or checking any
	/// result of UnAuthenticate.
	/// </summary>
	void OnClick_Form_btn_SignOut() {
		SoundManager.Instance.Play("se_btnclick", Director.Instance.volumeRate );
		Context.SocialPlatformBase.UnAuthenticate();
		achievement.SetActive(false);
		achievementOff.SetActive(true);
		leaderboard.SetActive(false);
		leaderboardOff.SetActive(true);
		signOut.SetActive(false);
	}

	/// <summary>
	/// A failed attempt leaves the same layout a signed-out user gets from SetBtn.
	/// </summary>
	void OnClick_Form_btn_SignIn() {
		SoundManager.Instance.Play("se_btnclick", Director.Instance.volumeRate );
		Scene.BlockWithMsg("Loading", Scene.PopupCamera);
		Context.SocialPlatformBase.Authenticate(success => {
			if( success ) {
				Scene.UnBlock(Scene.PopupCamera);
				achievement.SetActive(true);
				achievementOff.SetActive(false);
				leaderboard.SetActive(true);
				leaderboardOff.SetActive(false);
				signOut.SetActive(true);
			} else {
				Scene.UnBlock(Scene.PopupCamera);
				achievement.SetActive(false);
				achievementOff.SetActive(true);
				leaderboard.SetActive(false);
				leaderboardOff.SetActive(true);
				signOut.SetActive(false);
			}
		} );
	}


	/// <summary>
	/// The sign-in object is hidden in both branches; the other five objects follow the
	/// authenticated flag.
	/// </summary>
	void SetBtn() {
		signIn.SetActive(false);
		if( Social.localUser.authenticated ) {
			achievement.SetActive(true);
			achievementOff.gameObject.SetActive(false);
			leaderboard.SetActive(true);
			leaderboardOff.SetActive(false);
			signOut.SetActive(true);
		} else {
			achievement.SetActive(false);
			achievementOff.SetActive(true);
			leaderboard.SetActive(false);
			leaderboardOff.SetActive(true);
			signOut.SetActive(false);
		}
	}

    /// <summary>
    /// On resume the refresh runs 0.8 seconds later through Invoke, which finds the method by its
    /// name string, so renaming SetBtn silently stops the refresh.
    /// </summary>
    void OnApplicationPause(bool paused) {
        if (!paused)
        {
			Invoke("SetBtn",0.8f);
		}

	}

	void OnEscape()
	{
		Scene.ClosePopup( null );
	}
	 


	
	#endregion
}
