/*
 * Plays the clear popup for a tutorial. On entry it shrinks each piece to zero scale, then a
 * coroutine grows them back in a timed cascade while two looping tweens pulse the alpha of the
 * star backgrounds. Leaving the popup kills those loops by their tween ids. Both buttons and
 * escape play a click sound and close the popup through Scene.
 */
using UnityEngine;
using System.Collections;
using PriveLio;
using PriveLio.Diagnostics;
using Holoville.HOTween;
using System.Collections.Generic;


public class TutorialClearPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
    [SerializeField]
    tk2dCamera cam;

    [SerializeField]
    GameObject curtain;

    public GameObject star;
    public GameObject ribbon;
    public GameObject btnRoot;

    public tk2dTextMesh title;

    public tk2dTextMesh textClear;

    public GameObject messageRoot;

    public tk2dSprite clearstarbg;
    public tk2dSprite clearstarbg2;

    void Awake()
    {
        Debugger.Assert(cam != null, "TutorialClearPopupHandler cam != null");
        Debugger.Assert(curtain != null, "TutorialClearPopupHandler curtain != null");
        Debugger.Assert(btnRoot != null, "TutorialClearPopupHandler btnRoot != null");
        Debugger.Assert(textClear != null, "TutorialClearPopupHandler textClear != null");
    }

    public void DoDataExchange()
    {

    }

    public void OnEnterPopup(object param)
    {
        star.SetActive(true);
        // Zero scale hides each element until the coroutine tweens or pops it in; the ribbon keeps
        // half height, so it opens only along its width.
        title.gameObject.transform.localScale = Vector3.zero;
        star.gameObject.transform.localScale = Vector3.zero;
        messageRoot.gameObject.transform.localScale = Vector3.zero;
        clearstarbg.gameObject.transform.localScale = Vector3.zero;
        clearstarbg2.gameObject.transform.localScale = Vector3.zero;
        btnRoot.gameObject.transform.localScale = Vector3.zero;
        ribbon.gameObject.transform.localScale = new Vector3(0,0.5f,1);
        // Both start in the same frame: the scale cascade runs once, while the alpha loops keep
        // running until OnLeavePopup.
        StartCoroutine(coClearPopupAnimation());
        StartFadeInOutAnimation();
    }

    public void OnLeavePopup()
    {
		StopFadeInOutAnimation();
    }

    /// <summary>
    /// Times from entry: ribbon at 0 s; sound, star and title at 0.2 s; backgrounds at 0.3 s;
    /// message at 0.4 s; buttons at 0.9 s, reaching full size 0.5 s later.
    /// </summary>
    IEnumerator coClearPopupAnimation()
    {

        HOTween.To(ribbon.transform,0.3F,new TweenParms().Prop("localScale",new Vector3(1f,1f,1f)).Ease(EaseType.EaseOutBack));

		yield return new WaitForSeconds(0.2F);
		SingletonMonoBehaviour<SoundManager>.Instance.Play("se_clearpopup",SingletonMonoBehaviour<Director>.Instance.volumeRate);

        star.gameObject.Popup();
        title.gameObject.Popup();
        yield return new WaitForSeconds(0.1F);
        clearstarbg.gameObject.Popup();
        clearstarbg2.gameObject.Popup();
        yield return new WaitForSeconds(0.1F);
        messageRoot.gameObject.Popup();
        yield return new WaitForSeconds(0.5F);
        HOTween.To(btnRoot.gameObject.transform, 0.5F, new TweenParms().Prop("localScale", new Vector3(1F, 1F, 1F)).Ease(EaseType.EaseOutBack));
        yield return new WaitForSeconds(0.3F);
    }

    void OnClickNext()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.Play("se_btnclick", SingletonMonoBehaviour<Director>.Instance.volumeRate);
        Scene.ClosePopup();
    }

    void OnClickReplay()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.Play("se_btnclick", SingletonMonoBehaviour<Director>.Instance.volumeRate);
        Scene.ClosePopup();
    }

    void StartFadeInOutAnimation()
    {
        // Alpha is reset to 1 so each loop starts from opaque, even if an earlier showing was
        // killed mid-fade.
        clearstarbg.color = new Color(1,1,1,1);
        clearstarbg2.color = new Color(1, 1, 1, 1);

        var seq1 = new Sequence(new SequenceParms()
            .Loops(-1)
            .Id("clearstarbg"));
        // Loops(-1) repeats forever. Alpha goes from 1 to 0.3 over the first second and back by
        // the second, a 2 s cycle; the second sprite uses a 2.4 s cycle, so the two drift out of
        // step.
        seq1.Insert(0.0F, HOTween.To(clearstarbg, 1.0F, "color", new Color(1, 1, 1, 0.3f)));
        seq1.Insert(1.0F, HOTween.To(clearstarbg, 1.0F, "color", new Color(1, 1, 1, 1)));
        seq1.Play();

        var seq2 = new Sequence(new SequenceParms()
            .Loops(-1)
            .Id("clearstarbg2"));
        seq2.Insert(0.0F, HOTween.To(clearstarbg2, 1.2F, "color", new Color(1, 1, 1, 0.3f)));
        seq2.Insert(1.2F, HOTween.To(clearstarbg2, 1.2F, "color", new Color(1, 1, 1, 1)));
        seq2.Play();
    }
    void StopFadeInOutAnimation()
    {
        // Kills by the Id strings set above; renaming one side leaves that loop running after the
        // popup closes.
        HOTween.Kill("clearstarbg");
        HOTween.Kill("clearstarbg2");
    }


    /// <summary>
    /// Escape behaves the same as the Next button.
    /// </summary>
    void OnEscape()
    {
        OnClickNext();
    }

}
