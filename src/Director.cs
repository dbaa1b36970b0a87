using UnityEngine;
using System;
using Data;
using PriveLio;

/// <summary>
/// The game's start: loads the data, sets the services, shows PackageScene, queues the first-run
/// tutorial and the attendance popup, and sends the back key to the top popup or the scene.
/// </summary>
public class Director : SingletonMonoBehaviour<Director>
{
	public static bool isShowReviewPopup = false;
	public static ITransition popupTransition = new CurtainTransition();

	public float volumeRate = 1.0f;
	public string bgmName = "bg_title";

	void Awake()
	{
		instance = this;
		isShowReviewPopup = false;
		PopupQue.Clear();
		OverlayQue.Clear();
		DataContainer<Root>.Data = null;
		Debug.Log("Director: " + DataContainer<Root>.Data.packages.Length + " packages");

		Context.UncleBill = new UncleBillContext();
		Context.SocialPlatformBase = new SocialPlatformContext();
		Context.DWATT = new DWATTHelper();
		Context.BADManager = new AdManager();
	}

	void Start()
	{
		BGMSetting();
		Scene.ChangeTo("PackageScene");

		TutorialData tutorial = DataContainer<Root>.Data.tutorialdata;
		if (!tutorial.record.isShownTutorial)
		{
			tutorial.record.isShownTutorial = true;
			tutorial.SaveContext();
			PopupQue.Add("TutorialPopup", true, null);
		}

		// Once a day for the first seven days; AttendPopupHandler writes REWARD_<day>.
		if (!PlayerPrefs.HasKey("REWARD_START"))
		{
			PlayerPrefs.SetString("REWARD_START", DateTime.Now.ToString());
			PlayerPrefs.Save();
		}
		int day = (DateTime.Now - DateTime.Parse(PlayerPrefs.GetString("REWARD_START"))).Days;
		if (day < 7 && !PlayerPrefs.HasKey("REWARD_" + day))
			PopupQue.Add("AttendPopup", null, null);
	}

	void Update()
	{
		if (!Input.GetKeyDown(KeyCode.Escape) || Scene.IsCurtain() || Scene.IsBlocked)
			return;
		GameObject target = Scene.IsPopupOpen() ? Scene.TopPopup() : Scene.CurrentScene();
		if (target != null)
			target.SendMessage("OnEscape", null, SendMessageOptions.DontRequireReceiver);
	}

	void OnApplicationPause(bool pause)
	{
		if (!pause)
			Context.BADManager.ShowAd("resume");
	}

	public void BGMSetting()
	{
		SoundManager.Instance.PlayBGM(bgmName, volumeRate);
	}

	public static bool IsValidReviewPopup()
	{
		return !DataContainer<Root>.Data.tutorialdata.record.isOpendReview;
	}
}
