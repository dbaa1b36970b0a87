/*
 * Grants one free hint and plays a gift-opening popup for it. OnEnterPopup records the hint count
 * before the gain, shows it, and adds one hint to the Wallet. It then starts coClearPopupAnimation
 * together with two looping alpha fades. The coroutine resets every piece, pops the gift in,
 * shakes it, bursts it into the hint, and finally tweens animationCount up to the new Wallet count
 * through OnCountUpdateCallback. OnLeavePopup kills the fade loops, and the Get button or Escape
 * logs an event and closes the popup.
 */
using UnityEngine;
using System.Collections;
using PriveLio;
using Holoville.HOTween;

public class GiveHintPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
    [SerializeField]
    tk2dCamera cam;

    [SerializeField]
    GameObject curtain;

    public GameObject title;
    public GameObject desc;
    public GameObject hint;
    public GameObject gift;
    public GameObject ribbon;
    public GameObject btnRoot;
    public tk2dSprite clearstarbg;
    public tk2dSprite clearstarbg2;
    public GameObject coloredPaper;
    public GameObject ribbonRoot;
    public GameObject messageRoot;
    public GameObject particle;
    public GameObject particleRoot;
    public tk2dTextMesh hintAnimationText;

    /// <summary>
    /// HOTween tweens this through the string "animationCount"; it holds the number shown in
    /// hintAnimationText.
    /// </summary>
    [HideInInspector]
    public int animationCount;

    /* --------------------------------------------------------------------------------------------* 
     *                           interface method
    *--------------------------------------------------------------------------------------------*/

    public void DoDataExchange ()
    {

    }

    public void OnEnterPopup(object param)
    {
        // Read before Wallet.Gain, so the text starts at the old count: with 4 hints it shows x4,
        // and the final tween counts up to x5.
        animationCount = Wallet.GetItemCount("hint");
        hintAnimationText.text = string.Format("x{0}", Wallet.GetItemCount("hint"));
        hintAnimationText.Commit();

        // The hint is added on entry, before any animation runs.
        Wallet.Gain("hint", 1);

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

    void OnClickGet()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.Play("se_btnclick", SingletonMonoBehaviour<Director>.Instance.volumeRate, 1, false);

        // Logged on each close, Escape included, since OnEscape calls this method.
        DWATTHelper.logEvent("CustomEvent", "SURPRISEGIFT", string.Empty);
        Scene.ClosePopup();
    }

    IEnumerator coClearPopupAnimation()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.Play("se_questreward", SingletonMonoBehaviour<Director>.Instance.volumeRate, 1, false);

        // Every piece is reset at the start, so each opening replays from the same state: ribbon
        // root at y 0; gift, message and backgrounds at scale zero; hint hidden; ribbon flat.
        ribbonRoot.transform.localPosition = new Vector3(ribbonRoot.transform.localPosition.x, 0, ribbonRoot.transform.localPosition.z);
        messageRoot.transform.localScale = Vector3.zero;
        gift.gameObject.transform.localScale = Vector3.zero;
        clearstarbg.gameObject.transform.localScale = Vector3.zero;
        clearstarbg2.gameObject.transform.localScale = Vector3.zero;
        coloredPaper.SetActive(false);
        gift.SetActive(true);
        hint.SetActive(false);
        ribbon.gameObject.transform.localScale = new Vector3(0.0f, 0.5f, 1);
        
        // 리본 나타나기
        HOTween.To(ribbon.transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(1.0f, 1.0f, 1)).Ease(EaseType.EaseOutBack));
        yield return new WaitForSeconds(0.2f);

        gift.gameObject.Popup(0.5f);
        yield return new WaitForSeconds(0.1f);

        // youground 배경, 빨강 스타
        clearstarbg.gameObject.Popup(0.5f);
        clearstarbg2.gameObject.Popup(0.5f);
        yield return new WaitForSeconds(0.5f);

        Sequence seq = new Sequence();
        // Bounce and ShakeRot both start at time 0. Rotation is zeroed before Play so the shake
        // starts upright.
        seq.Insert(0f, gift.gameObject.Bounce(0.2f, 2, 0.2f));
        seq.Insert(0f, gift.gameObject.ShakeRot(1f,7f));
        gift.transform.localRotation = Quaternion.identity;
        seq.Play();

        yield return new WaitForSeconds(0.4f);

        // The gift swells to 1.2 with EaseInBack as the particle burst and paper appear.
        HOTween.To(gift.transform, 0.2f, new TweenParms().Prop("localScale", new Vector3(1.2f, 1.2f, 1.2f)).Ease(EaseType.EaseInBack));
        

        // A new particle copy is placed under particleRoot at its local origin on each run.
        GameObject obj = Instantiate(particle) as GameObject;
        obj.transform.parent = particleRoot.gameObject.transform;
        obj.transform.localPosition = Vector3.zero;
        obj.particleEmitter.emit = true;
        SingletonMonoBehaviour<SoundManager>.Instance.Play("se_gethint", SingletonMonoBehaviour<Director>.Instance.volumeRate, 1, false);
        coloredPaper.SetActive(true);

        yield return new WaitForSeconds(0.1f);

        // Swaps the gift for the hint 0.1 s after the burst.
        gift.gameObject.SetActive(false);
        hint.SetActive(true);
        yield return new WaitForSeconds(0.2f);

        //결과 문구
        HOTween.To(ribbonRoot.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(ribbonRoot.transform.localPosition.x, 3.25f, ribbonRoot.transform.localPosition.z)).Ease(EaseType.EaseOutBack));
        // The message scales in while the ribbon root rises from y 0 to 3.25.
        HOTween.To(messageRoot.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));

        yield return new WaitForSeconds(0.5f);

        // The target is read from the Wallet at this moment, after the gain in OnEnterPopup, so
        // the number ticks from the old total to the new one over 0.3 s.
        HOTween.To(this, 0.3f, new TweenParms().Prop("animationCount", Wallet.GetItemCount("hint")).OnUpdate(OnCountUpdateCallback));
    }
    
    void OnCountUpdateCallback()
    {
        // Writes the tweened value on each step.
        hintAnimationText.text = string.Format("x{0}", animationCount);
        hintAnimationText.Commit();
    }

    // 연한 색 스프라이트 FadeInOut
    void StartFadeInOutAnimation()
    {
        clearstarbg.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        clearstarbg2.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);

        // Endless alpha loops from 1 to 0.3 and back, with periods of 2 s and 2.4 s so the
        // backgrounds drift apart; StopFadeInOutAnimation kills them by id.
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
        // Escape counts as pressing Get.
        OnClickGet();
    }
}
