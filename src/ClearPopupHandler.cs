/*
 * Shows the level-clear popup. OnEnterPopup picks a random title, sets the button label and the
 * package completion percent, and shrinks every piece to zero. It then starts
 * coClearPopupAnimation to pop the pieces in one after another, plus two endless alpha loops on
 * the star backgrounds. On a first clear the percent starts one clear lower and is tweened up
 * through animationPercent and OnPercentUpdateCallback. The buttons and Escape write the static
 * closeMessage before closing, and OnLeavePopup stops the loops by their ids.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using PriveLio;
using PriveLio.Diagnostics;

public class ClearPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
    [SerializeField] tk2dCamera cam;
    [SerializeField] GameObject curtain;
    public GameObject star;
    public GameObject ribbon;
    public GameObject btnRoot;
    public tk2dTextMesh title;
    public GameObject messageRoot;
    public tk2dTextMesh percent;
    public tk2dSprite clearstarbg;
    public tk2dSprite clearstarbg2;
    public tk2dTextMesh btnNext;

    /// <summary>
    /// Static, so the last choice outlives this instance and is shared by all of them. OnEnterPopup
    /// resets it to Next so that an earlier Replay is not left over.
    /// </summary>
    public static string closeMessage = null;

    /// <summary>
    /// Random.Range with int bounds excludes the upper one, so any of these eight entries can be
    /// picked.
    /// </summary>
    string[] randomTitle = new string[] {
        "AWESOME!",
        "GREAT!",
        "AMAZING!",
        "FANTASTIC!",
        "WONDERFUL!",
        "MARVELOUS!",
        "STUNNING!",
        "BRILLIANT!"
    };

    bool isFirstClear;

    /// <summary>
    /// HOTween tweens this field through the string "animationPercent", so the name must keep
    /// matching that string.
    /// </summary>
    [HideInInspector]
    public float animationPercent;

    /* --------------------------------------------------------------------------------------------* 
    *                              MonoBehaviour method implementation
   *--------------------------------------------------------------------------------------------*/
    void Awake()
    {
        // Checks that both serialized references were assigned.
        Debugger.Assert(cam != null, "ClearPopupHandler cam != null");
        Debugger.Assert(curtain != null, "ClearPopupHandler curtain != null");
    }

    /* --------------------------------------------------------------------------------------------* 
     *                           interface method
    *--------------------------------------------------------------------------------------------*/

    public void DoDataExchange ()
    {

    }

    public void OnEnterPopup(object param)
    {
        // param must be a boxed bool; null or any other type makes this cast throw.
        isFirstClear = (bool)param;

        closeMessage = "Next";
        title.text = randomTitle[Random.Range(0, randomTitle.Length)];
        title.Commit();
        // Shows OK on the last level of the package: with 20 levels, num 19 gives 19 + 1 = 20.
        btnNext.text = DataContainer<Data.Root>.Data.currentPackage.levels.Length == DataContainer<Data.Root>.Data.currentLevel.num + 1 ? "OK" : "Next";
        btnNext.Commit();
        if (isFirstClear)
        {
            // The start value leaves out one clear, which the tween in coClearPopupAnimation adds
            // back: with 10 levels and ClearCount 4, it shows 30.0% and counts up to 40.0%.
            percent.text = string.Format("{0:F1}%", ((float)(DataContainer<Data.Root>.Data.currentPackage.ClearCount() - 1) / DataContainer<Data.Root>.Data.currentPackage.levels.Length) * 100f);
        }
        else
        {
            percent.text = string.Format("{0:F1}%", ((float)DataContainer<Data.Root>.Data.currentPackage.ClearCount() / DataContainer<Data.Root>.Data.currentPackage.levels.Length) * 100f);

        }
        percent.Commit();

        messageRoot.gameObject.transform.localScale = Vector3.one;

        // Everything starts at scale zero so coClearPopupAnimation can pop each piece in. The
        // ribbon starts at zero width and half height.
        title.gameObject.transform.localScale = Vector3.zero;
        star.gameObject.transform.localScale = Vector3.zero;
        messageRoot.gameObject.transform.localScale = Vector3.zero;

        clearstarbg.gameObject.transform.localScale = Vector3.zero;
        clearstarbg2.gameObject.transform.localScale = Vector3.zero;

        btnRoot.gameObject.transform.localScale = Vector3.zero;
        ribbon.gameObject.transform.localScale = new Vector3(0.0f, 0.5f, 1);

        // Both start on each entry; the loops run until OnLeavePopup kills them.
        StartCoroutine(coClearPopupAnimation());
        StartFadeInOutAnimation();

        

    }

    public void OnLeavePopup()
    {
        StopFadeInOutAnimation();        
    }

    /*--------------------------------------------------------------------------------------------* 
    *                           member method
    *--------------------------------------------------------------------------------------------*/
    
    IEnumerator coClearPopupAnimation()
    {
        // 리본 나타나기
        HOTween.To(ribbon.transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(1.0f, 1.0f, 1)).Ease(EaseType.EaseOutBack));
        // The star and title follow 0.2 s after the ribbon starts, then the backgrounds and
        // message come at 0.1 s steps, and the buttons come 0.5 s later.
        yield return new WaitForSeconds(0.2f);

        SingletonMonoBehaviour<SoundManager>.Instance.Play("se_clearpopup", SingletonMonoBehaviour<Director>.Instance.volumeRate, 1, false);

        // 뒤에 글씨, 보라색 스타
        star.gameObject.Popup(0.5f);
        title.gameObject.Popup(0.5f);

        yield return new WaitForSeconds(0.1f);

        // youground 배경, 빨강 스타
        clearstarbg.gameObject.Popup(0.5f);
        clearstarbg2.gameObject.Popup(0.5f);

        yield return new WaitForSeconds(0.1f);

        //결과 문구
        messageRoot.gameObject.Popup(0.5f);

        yield return new WaitForSeconds(0.5f);

        // 버튼
        HOTween.To(btnRoot.gameObject.transform, 0.5f, new TweenParms().Prop("localScale", new Vector3(1.0f, 1.0f, 1)).Ease(EaseType.EaseOutBack));

        if (isFirstClear)
        {
            // Reset to the lower value here so the count-up starts from what OnEnterPopup
            // displayed; it then rises over 1 s to the current percent.
            animationPercent = (float)(DataContainer<Data.Root>.Data.currentPackage.ClearCount() - 1) / DataContainer<Data.Root>.Data.currentPackage.levels.Length * 100f;
            float currentPercent = (float)DataContainer<Data.Root>.Data.currentPackage.ClearCount() / DataContainer<Data.Root>.Data.currentPackage.levels.Length * 100f;

            HOTween.To(this, 1.0f, new TweenParms().Prop("animationPercent", currentPercent).OnUpdate(OnPercentUpdateCallback));
            
        }

        yield return new WaitForSeconds(0.3f);

        // The ad request comes 0.3 s after the buttons start scaling in.
        PriveLio.Context.BADManager.ShowAd("YTIME", true, null);
    }

    void OnPercentUpdateCallback()
    {
        // Runs on each tween step and writes the current value with one decimal.
        percent.text = string.Format("{0:F1}%", animationPercent);
        percent.Commit();
    }

    void OnClickNext()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.Play("se_btnclick", SingletonMonoBehaviour<Director>.Instance.volumeRate, 1, false);

        closeMessage = "Next";
        Scene.ClosePopup(true);
    }

    void OnClickReplay()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.Play("se_btnclick", SingletonMonoBehaviour<Director>.Instance.volumeRate, 1, false);
        closeMessage = "Replay";
         Scene.ClosePopup(true);
     }

    // 연한 색 스프라이트 FadeInOut
    void StartFadeInOutAnimation()
    {
        clearstarbg.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        clearstarbg2.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);

        // Loops(-1) repeats forever, fading alpha to 0.3 and back. The periods of 2 s and 2.4 s
        // keep the two backgrounds out of step. The ids let StopFadeInOutAnimation kill both
        // loops.
        Sequence seq1 = new Sequence(new SequenceParms().Loops(-1).Id("clearstarbg"));
        seq1.Insert(0.0f, HOTween.To(clearstarbg, 1, "color", new Color(1.0f, 1.0f, 1.0f, 0.3f)));
        seq1.Insert(1, HOTween.To(clearstarbg, 1.0f, "color", new Color(1.0f, 1.0f, 1.0f, 1.0f)));
        seq1.Play();

        Sequence seq2 = new Sequence(new SequenceParms().Loops(-1).Id("clearstarbg2"));
        seq2.Insert(0.0f, HOTween.To(clearstarbg2, 1.2f, "color", new Color(1.0f, 1.0f, 1.0f, 0.3f)));
        seq2.Insert(1.2f, HOTween.To(clearstarbg2, 1.2f, "color", new Color(1.0f, 1.0f, 1.0f, 1.0f)));
        seq2.Play();
    }

    void StopFadeInOutAnimation()
    {
        HOTween.Kill("clearstarbg");
        HOTween.Kill("clearstarbg2");
    }
    /*--------------------------------------------------------------------------------------------* 
       *                           event
      *--------------------------------------------------------------------------------------------*/
   
    void OnEscape()
    {
        // Escape acts as the Next button, including its sound and closeMessage.
        OnClickNext();
    }
}
