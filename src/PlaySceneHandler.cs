/*
 * Runs the play screen of one puzzle level. It lays out the board area, hands the current level
 * from the shared data container to puzzleCtrl, and reacts to its clear and move events.
 * OnEnterScene subscribes to wallet and puzzle callbacks and OnLeaveScene removes the same ones,
 * so the two must run in pairs. On a clear it records best results and unlocks the next level and
 * any packages whose conditions are now met. It then opens a clear popup after a short delay, or
 * on a first clear of every twentieth level that is not the last one it first plays a hint-reward
 * animation that opens the popup itself.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using PriveLio;

public class PlaySceneHandler : MonoBehaviour, IHandlerBase, IGameScene
{
    /// <summary>
    /// Static, so it is shared by every instance. DwattStart sets it and DwattEnd clears it, so a
    /// stage analytics event is ended at most once even when several exit paths call DwattEnd.
    /// </summary>
    static private bool isProgressLevel = false;

    [SerializeField]
    tk2dCamera cam;
    
    [SerializeField]
    GameObject curtain;
    
    public tk2dTextMesh title;
    public GameObject topDown;
    public GameObject bottom;
    public GameObject bottomUp;
    public GameObject bottomDown;

    public GameObject btnBottom;

    public PuzzleCtrl puzzleCtrl;

    public tk2dTextMesh hintCountText;

    public GameObject particle;
    public GameObject particleRoot;
    public ParticleSystem crossParticle;

    public GameObject getHintRoot;
    public GameObject getItem;
    public GameObject getBox;
    public GameObject getHint;
    public GameObject getBg;
    public tk2dTextMesh getBgText;
    public tk2dTextMesh getBgText2;
    public tk2dTextMesh getHintCount;
    public GameObject hintPosition;
    public tk2dSlicedSprite hintCountBg;

    float time = 0.0f;
    int resetCount = 0;

    void Awake()
    {
        PriveLio.Diagnostics.Debugger.Assert(cam != null, "PlaySceneHandler cam != null");
        PriveLio.Diagnostics.Debugger.Assert(curtain != null, "PlaySceneHandler curtain != null");
        PriveLio.Diagnostics.Debugger.Assert(title != null, "PlaySceneHandler title != null");
    }
    
    void Update()
    {
    }
    
    /// <summary>
    /// Passes the stored clear flag so an already cleared level loads in its cleared position. The
    /// title is one-based: num 0 shows "Level - 1".
    /// </summary>
    public void DoDataExchange()
    {
        LoadLevel(DataContainer<Data.Root>.Data.currentLevel.record.isClear);

        title.text = string.Format("Level - {0}", DataContainer<Data.Root>.Data.currentLevel.num + 1);
        title.Commit();
    }
    
    public void OnEnterScene(object param)
    {
        PriveLio.Wallet.itemChangedCallback += OnChangedItem;
        puzzleCtrl.onPuzzleClear += OnClear;
        puzzleCtrl.onMouseCount += OnMouseCount;

        // Called by hand once so the hint badge is filled in before any wallet change fires the
        // callback.
        OnChangedItem(null, 0);

        SingletonMonoBehaviour<Director>.Instance.bgmName = "bg_play";
        SingletonMonoBehaviour<Director>.Instance.BGMSetting();
    }

    /// <summary>
    /// Removes exactly the handlers added in OnEnterScene, so events do not reach this handler
    /// after the scene is left. It then saves user data and switches the music back to the title
    /// track.
    /// </summary>
    public void OnLeaveScene()
    {
        PriveLio.Wallet.itemChangedCallback -= OnChangedItem;
        puzzleCtrl.onPuzzleClear -= OnClear;
        puzzleCtrl.onMouseCount -= OnMouseCount;

        DataContainer<Data.Root>.Data.userdata.SaveContext();

        SingletonMonoBehaviour<Director>.Instance.bgmName = "bg_title";
        SingletonMonoBehaviour<Director>.Instance.BGMSetting();
    }

    /// <summary>
    /// Sets the static Coordinate cell size and board dimensions, then places the bottom bar and
    /// centers the puzzle. With size 1.78 the vertical step is 1.78 × 0.866 ≈ 1.541.
    /// </summary>
    void InitMapInfo()
    {
        float size = 1.78f;
        Coordinate.sizeX = size;
        Coordinate.sizeY = size * 0.866f;
        Coordinate.width = DataContainer<Data.Root>.Data.currentLevel.width;
        Coordinate.height = DataContainer<Data.Root>.Data.currentLevel.height;

        // Puts the bottom buttons at the banner's height.
        float bannerPosition = BlockBannerAnchor.GetBannerPositionY();
        btnBottom.transform.localPosition = new Vector3(btnBottom.transform.localPosition.x, bannerPosition, btnBottom.transform.localPosition.z);

        // bottomDown sits one level deeper than bottom, so its parent's local y is added to give
        // the position in bottom's space.
        bottom.transform.localPosition = new Vector3(bottom.transform.localPosition.x, bottomDown.transform.parent.localPosition.y + bottomDown.transform.localPosition.y, bottom.transform.localPosition.z);
        // Midpoint between the top bar and the bottom bar, adding bottomUp's parent offset for the
        // same reason. For example, topDown at 10 and bottomUp at a combined -6 give a centerY of
        // 2.
        float centerY = (topDown.transform.localPosition.y + bottomUp.transform.parent.localPosition.y + bottomUp.transform.localPosition.y) / 2.0f;
        puzzleCtrl.transform.localPosition = new Vector3(puzzleCtrl.transform.localPosition.x, centerY, puzzleCtrl.transform.localPosition.z);
    }

    /// <summary>
    /// Resets per-level state and saves which page and level to resume from. InitMapInfo sets the
    /// Coordinate values before puzzleCtrl.LoadLevel runs. Each call, replays included, starts a
    /// new analytics stage.
    /// </summary>
    void LoadLevel(bool isClearPosition)
    {
        resetCount = 0;
        // The clear put the curtain up; the level loaded here takes input again.
        curtain.SetActive(false);

        // Twenty levels fill a page, so level num 45 is on page 2.
        int levelCountInPage = 20;
        DataContainer<Data.Root>.Data.currentPackage.record.page = DataContainer<Data.Root>.Data.currentLevel.num / levelCountInPage;
        DataContainer<Data.Root>.Data.currentPackage.SaveContext();

        InitMapInfo();

        DwattStart();

        getHintRoot.SetActive(false);

        puzzleCtrl.LoadLevel(DataContainer<Data.Root>.Data.currentLevel, isClearPosition);

        // Remembers this package and level for quick resume, then saves the options and user data.
        DataContainer<Data.Root>.Data.options.record.quickPackageName = DataContainer<Data.Root>.Data.currentPackage.name;
        DataContainer<Data.Root>.Data.options.record.quickLevelIndex = DataContainer<Data.Root>.Data.currentLevel.num;
        DataContainer<Data.Root>.Data.options.SaveContext();

        DataContainer<Data.Root>.Data.userdata.SaveContext();
    }

    /// <summary>
    /// Every second reply bounces the hint icon as a nudge. LoadLevel also sets the counter back to
    /// zero.
    /// </summary>
    void OnClickReply()
    {
        puzzleCtrl.UseReply();

        resetCount++;

        if (resetCount == 2)
        {
            HintTongTong();
            resetCount = 0;
        }

        DWATTHelper.logEvent("UseReply", DataContainer<Data.Root>.Data.currentPackage.name, DataContainer<Data.Root>.Data.currentLevel.num.ToString());
    }

    void OnClickSetting()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.Play("se_btnclick", SingletonMonoBehaviour<Director>.Instance.volumeRate, 1.0f, false);

        PopupQue.Add("SettingPopup", null, null);

        DWATTHelper.logEvent("UseSetting", DataContainer<Data.Root>.Data.currentPackage.name, DataContainer<Data.Root>.Data.currentLevel.num.ToString());
    }

    /// <summary>
    /// The sound plays on every tap. A hint is taken from the wallet only when puzzleCtrl.UseHint
    /// reports success, and with no hints left the store popup opens instead.
    /// </summary>
    void OnClickHint()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.Play("se_usehint", SingletonMonoBehaviour<Director>.Instance.volumeRate, 1.0f, false);

        if (PriveLio.Wallet.GetItemCount("hint") > 0)
        {
            bool isSuccess = puzzleCtrl.UseHint();

            if (isSuccess)
            {
                PriveLio.Wallet.Use("hint", 1, null);
                DWATTHelper.logEvent("UseHint", DataContainer<Data.Root>.Data.currentPackage.name, DataContainer<Data.Root>.Data.currentLevel.num.ToString());
            }
        }
        else
        {
            PopupQue.Add("StorePopup", null, null);
        }
    }

    /// <summary>
    /// Ends the stage event as a failure before going back to the level list.
    /// </summary>
    void OnClick_Form_Top_back()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.Play("se_btnclick", SingletonMonoBehaviour<Director>.Instance.volumeRate, 1.0f, false);
        DwattEnd(false);
        Scene.ChangeTo("LevelScene", null);
    }

    void OnClickLevelClear()
    {
    }

    void OnClickPackageClear()
    {
    }

    /// <summary>
    /// Runs when puzzleCtrl reports a clear. isFirstClear must be read before record.isClear is set
    /// to true further down, because the treasure check and the popups depend on it.
    /// </summary>
    void OnClear(float playTime, int moveCount)
    {
        bool isFirstClear = !DataContainer<Data.Root>.Data.currentLevel.record.isClear;

        DWATTHelper.logEvent("playTime", DataContainer<Data.Root>.Data.currentPackage.name, DataContainer<Data.Root>.Data.currentLevel.num.ToString(), ((int)playTime).ToString());
        DWATTHelper.logEvent("MoveCount", DataContainer<Data.Root>.Data.currentPackage.name, DataContainer<Data.Root>.Data.currentLevel.num.ToString(), moveCount.ToString());

        puzzleCtrl.ClearAnimation();

        bool isHaveTresureAnimation = false;       
        // A treasure is given on a first clear when num + 1 is a multiple of 20 and is not the
        // last level. In a 40-level package, num 19 qualifies, but num 39 does not because it is
        // the last level.
        if ((DataContainer<Data.Root>.Data.currentLevel.num + 1) % 20 == 0 && !DataContainer<Data.Root>.Data.currentLevel.record.isClear && DataContainer<Data.Root>.Data.currentLevel.num + 1 != DataContainer<Data.Root>.Data.currentPackage.levels.Length)
        {
            int hintCount = 1;                        
            isHaveTresureAnimation = true;
            StartCoroutine(coTresureAnimation(hintCount, isFirstClear));
        }


        DataContainer<Data.Root>.Data.currentLevel.record.isClear = true;

        // Lowers the stored best time and move count only when the new result is smaller.
        if (DataContainer<Data.Root>.Data.currentLevel.record.playTime > playTime)
        {
            DataContainer<Data.Root>.Data.currentLevel.record.playTime = playTime;
        }

        if (DataContainer<Data.Root>.Data.currentLevel.record.moveCount > moveCount)
        {
            DataContainer<Data.Root>.Data.currentLevel.record.moveCount = moveCount;
        }

        // Unlocks the following level when one exists; the last level has none.
        if (DataContainer<Data.Root>.Data.currentLevel.num + 1 < DataContainer<Data.Root>.Data.currentPackage.levels.Length)
        {
            DataContainer<Data.Root>.Data.currentPackage.levels[DataContainer<Data.Root>.Data.currentLevel.num + 1].record.locked = false;
            DataContainer<Data.Root>.Data.currentPackage.levels[DataContainer<Data.Root>.Data.currentLevel.num + 1].SaveContext();
        }

        DataContainer<Data.Root>.Data.currentLevel.SaveContext();

        // UnLockReporter.starCount is refreshed before the loop calls IsSatisfy. Each locked
        // package that now qualifies is unlocked, marked new, and saved. Their display names are
        // joined with ", " for one overlay.
        string unlockPackage = string.Empty;
        UnLockReporter.starCount = DataContainer<Data.Root>.Data.StarCount();
        for (int i = 0; i < DataContainer<Data.Root>.Data.packages.Length; ++i)
        {
            if (DataContainer<Data.Root>.Data.packages[i].record.isLocked && UnLockReporter.IsSatisfy(DataContainer<Data.Root>.Data.packages[i]))
            {
                if (unlockPackage.Length > 0)
                    unlockPackage += ", ";

                unlockPackage += DataContainer<Data.Root>.Data.packages[i].display;
                DataContainer<Data.Root>.Data.packages[i].record.isLocked = false;
                DataContainer<Data.Root>.Data.packages[i].record.isNewUnlock = true;
                DataContainer<Data.Root>.Data.packages[i].SaveContext();
            }
        }

        if (unlockPackage.Length > 0)
        {
            OverlayQue.Add("UnlockPackageOverlay", unlockPackage);
        }

        bool isPackageClear = false;
        // The package is marked cleared only the first time its last level is cleared, and only
        // then are the package quest reports sent.
        if (DataContainer<Data.Root>.Data.currentLevel.num + 1 >= DataContainer<Data.Root>.Data.currentPackage.levels.Length &&
            !DataContainer<Data.Root>.Data.currentPackage.record.isClear)
        {
            DataContainer<Data.Root>.Data.currentPackage.record.isClear = true;
            DataContainer<Data.Root>.Data.currentPackage.SaveContext();
            /// quest package clear
            QuestReporter.PackageClear();
            QuestReporter.Crown();

            isPackageClear = true;
        }

        // When the treasure animation runs, it raises the curtain and opens the popup itself, so
        // this step is skipped to avoid a second popup.
        if (!isHaveTresureAnimation)
        {
            curtain.SetActive(true);
            StartCoroutine(coClearPopupOpen(isFirstClear, 0.8f, isPackageClear));
        }
    }

    /// <summary>
    /// Waits the given delay, reports quest progress, then opens the package-clear popup or the
    /// level-clear popup. Each popup callback calls DwattEnd(true), which does nothing if the stage
    /// has already ended.
    /// </summary>
    IEnumerator coClearPopupOpen(bool isFirstClear, float time, bool isPackageClear)
    {
        yield return new WaitForSeconds(time);
        /// quest clear     
        QuestReporter.Time();
        QuestReporter.Turn();
        QuestReporter.Clear();

        if (isPackageClear)
        {
            PopupQue.Add("PackageClearPopup", null, (isOk) =>
            {
                DwattEnd(true);
                if (isOk != null && (bool)isOk)
                {
                    // "Ok" leaves for the package screen. Any other close message reloads the same
                    // level from its unsolved position.
                    if (PackageClearPopupHandler.closeMessage == "Ok")
                    {
                        Scene.ChangeTo("PackageScene", null);
                    }
                    else
                    {
                        LoadLevel(false);
                    }
                }
            });
        }
        else
        {
            PopupQue.Add("ClearPopup", isFirstClear, (isOk) =>
            {
                DwattEnd(true);
                if (isOk != null && (bool)isOk)
                {
                    OnCloseClearPopup();
                }
            });
        }
    }

    /// <summary>
    /// Shows the review popup at most once per run, flagged in Director. It needs num + 1 to be a
    /// multiple of 20, num above 35, and a level that is not the last. So the first level that
    /// qualifies is num 39, shown as level 40.
    /// </summary>
    void OnCloseClearPopup()
    {
        if (!Director.isShowReviewPopup &&
            !DataContainer<Data.Root>.Data.tutorialdata.record.isOpendReview &&
            (DataContainer<Data.Root>.Data.currentLevel.num + 1) % 20 == 0 &&
            DataContainer<Data.Root>.Data.currentLevel.num > 35 &&
            DataContainer<Data.Root>.Data.currentLevel.num + 1 < DataContainer<Data.Root>.Data.currentPackage.levels.Length &&
            Director.IsValidReviewPopup())
        {
            Director.isShowReviewPopup = true;
            PopupQue.Add("ReviewPopup", null, null);
        }

        if (ClearPopupHandler.closeMessage == "Next")
        {
            // On the last level there is no next one, so "Next" returns to the level list.
            if (DataContainer<Data.Root>.Data.currentLevel.num >= DataContainer<Data.Root>.Data.currentPackage.levels.Length - 1)
            {
                DwattEnd(false);
                Scene.ChangeTo("LevelScene", null);
                return;
            }
            // currentLevel is changed before LoadLevel, so the load, the quick-resume record and
            // the title all use the new level.
            DataContainer<Data.Root>.Data.currentLevel = DataContainer<Data.Root>.Data.currentPackage.levels[DataContainer<Data.Root>.Data.currentLevel.num + 1];
            LoadLevel(DataContainer<Data.Root>.Data.currentLevel.record.isClear);

            title.text = string.Format("Level - {0}", DataContainer<Data.Root>.Data.currentLevel.num + 1);
            title.Commit();
        }
        else if (ClearPopupHandler.closeMessage == "Replay")
        {
            LoadLevel(false);            
        }        
    }

    /// <summary>
    /// Plays the reward sequence: the background and item slide in, the box shakes and bursts into
    /// particles, and the hint flies to the hint button. The waits add up to about 2.9 seconds. The
    /// hint is added to the wallet only near the end, and then the clear popup opens with no extra
    /// delay. With hintCount 1 the text reads "You got 1 hint!".
    /// </summary>
    IEnumerator coTresureAnimation(int hintCount, bool isFirstClear)
    {
        curtain.SetActive(true);
        string text = hintCount > 1 ? "hints" : "hint";
        getBgText.text = string.Format("You got {0} {1}!", hintCount, text);
        getBgText.Commit();

        getHintCount.text = string.Empty + hintCount;
        getHintCount.Commit();

        getHintRoot.SetActive(true);
        getBox.gameObject.SetActive(true);
        getHint.gameObject.SetActive(false);
        getBgText2.gameObject.transform.localScale = Vector3.one;
        getBgText.gameObject.transform.localScale = Vector3.zero;
        // Start positions 15 units above and below, which the tweens that follow bring to y 0.
        getItem.transform.localPosition = new Vector3(4.0f, 15.0f, -1.0f);
        getBg.transform.localPosition = new Vector3(0.0f, -15.0f, 0.0f);
        getItem.transform.localScale = Vector3.one;
        HOTween.To(getBg.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(0.0f, 0.0f, 0.0f)).Ease(EaseType.EaseOutBack));
        yield return new WaitForSeconds(0.2f);
        HOTween.To(getItem.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(4.0f, 0.0f, -1.0f)).Ease(EaseType.EaseOutBack));
        yield return new WaitForSeconds(0.3f);
        Sequence seq = new Sequence();
        seq.Insert(0, getBox.gameObject.Bounce(0.2f, 2, 0.2f, null));
        seq.Insert(0, getBox.gameObject.ShakeRot(1.0f, 7.0f));
        // Resets the rotation before the shake sequence plays.
        getBox.transform.localRotation = Quaternion.identity;
        seq.Play();

        yield return new WaitForSeconds(0.4f);
        HOTween.To(getBox.transform, 0.2f, new TweenParms().Prop("localScale", new Vector3(1.2f, 1.2f, 1.2f)).Ease(EaseType.EaseInBack));

        yield return new WaitForSeconds(0.1f);


        GameObject obj = Instantiate(particle) as GameObject;
        obj.transform.parent = particleRoot.gameObject.transform;
        obj.transform.localPosition = Vector3.zero;
        obj.particleEmitter.emit = true;

        SingletonMonoBehaviour<SoundManager>.Instance.Play("se_gethint", SingletonMonoBehaviour<Director>.Instance.volumeRate, 1.0f, false);
        HOTween.To(getBgText2.gameObject.transform, 0.1f, new TweenParms().Prop("localScale", Vector3.zero));

        yield return new WaitForSeconds(0.1f);
        getBox.gameObject.SetActive(false);
        getHint.gameObject.SetActive(true);
        HOTween.To(getBgText.gameObject.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));

        yield return new WaitForSeconds(0.5f);
        // Flies toward the hint button's world position but keeps the item's own z, so its depth
        // does not change.
        Vector3 position = hintPosition.transform.position;
        position.z = getItem.transform.position.z;
        HOTween.To(getItem.transform, 0.3f, new TweenParms().Prop("position", position).Ease(EaseType.EaseInBack));
        HOTween.To(getItem.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one * 0.7f));                

        yield return new WaitForSeconds(0.2f);
        HOTween.To(getBg.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(0.0f, 15.0f, 0.0f)).Ease(EaseType.EaseInBack));

        yield return new WaitForSeconds(0.2f);
        SingletonMonoBehaviour<SoundManager>.Instance.Play("se_hintin", SingletonMonoBehaviour<Director>.Instance.volumeRate, 1.0f, false);
        crossParticle.Play();

        yield return new WaitForSeconds(0.1f);
        getHintRoot.SetActive(false);
        PriveLio.Wallet.Gain("hint", hintCount, null);

        yield return new WaitForSeconds(0.8f);
        StartCoroutine(coClearPopupOpen(isFirstClear, 0.0f, false));
    }

    /// <summary>
    /// Bounces the hint icon each time the move count reaches a multiple of three times the level's
    /// block count. A level with 4 blocks nudges at moves 12, 24, and so on.
    /// </summary>
    void OnMouseCount(int moveCount)
    {
        int value = DataContainer<Data.Root>.Data.currentLevel.blockcount * 3;
        if (moveCount % value == 0)
        {
            HintTongTong();
        }
    }

    void HintTongTong()
    {
        hintPosition.gameObject.Bounce(1.0f, 2, 1.0f, null);
    }

    /// <summary>
    /// The badge shows "+" when no hints are left and the count otherwise. Each character beyond
    /// the first widens it by 16: "12" gives 72, while "+" or "5" stays at 56.
    /// </summary>
    void OnChangedItem(PriveLio.InventoryItem item, int count)
    {
        hintCountText.text = PriveLio.Wallet.GetItemCount("hint") == 0 ? "+" : string.Empty + PriveLio.Wallet.GetItemCount("hint");

        if (hintCountText.text.Length > 1)
        {
            hintCountBg.dimensions = new Vector2(56.0f + (hintCountText.text.Length - 1) * 16.0f, 56.0f);
        }
        else
        {
            hintCountBg.dimensions = new Vector2(56.0f, 56.0f);
        }
    }

    /// <summary>
    /// Saves user data on both pause and resume. On resume it restores the time scale and, in
    /// PlayScene with no popup open, offers the exit popup.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        DataContainer<Data.Root>.Data.userdata.SaveContext();

        if (!pause)
        {
            Time.timeScale = 1.0f;

            if (!Scene.IsPopupOpen() && Scene.CurrentScene() != null && Scene.CurrentSceneName().Equals("PlayScene"))
            {
                PopupQue.Add("PlayExitPopup", null, (isOk) =>
                {
                    if ((bool)isOk)
                    {
                        DwattEnd(false);
                        Scene.ChangeTo("LevelScene", null);
                    }
                });
            }
        }
    }

    /// <summary>
    /// The back key asks before leaving. Confirming ends the stage as a failure and returns to the
    /// level list.
    /// </summary>
    void OnEscape()
    {
        PopupQue.Add("PlayExitPopup", null, (isOk) =>
        {
            if ((bool)isOk)
            {
                DwattEnd(false);
                Scene.ChangeTo("LevelScene", null);
            }
        });
    }

    /// <summary>
    /// The stage is named from the package name and the zero-based level num, for example "name_3".
    /// </summary>
    void DwattStart()
    {
        DWATTHelper.startStageEvent(DataContainer<Data.Root>.Data.currentPackage.name + "_" + DataContainer<Data.Root>.Data.currentLevel.num);
        isProgressLevel = true;
    }

    /// <summary>
    /// Success reports 0 and failure reports -1 with the end event.
    /// </summary>
    void DwattEnd(bool isSuccess)
    {
        if (isProgressLevel)
        {
            if (isSuccess)
                DWATTHelper.endStageEvent(true, 0);
            else
                DWATTHelper.endStageEvent(false, -1);

            isProgressLevel = false;
        }
    }
}
