/*
 * Shows a day-by-day attendance calendar and pays out the reward for the current day. OnEnterPopup
 * reads the start date and the per-day flags from PlayerPrefs. It walks one slot per elapsed day
 * and hands each slot to SetAttendUI with a status. The slot that is due today also goes to
 * RewardHint, which adds hints to the Wallet, while SetAttendUI starts CoDailyReward to animate
 * it. Each REWARD_<day> flag is written before the reward is paid, so reopening the popup shows
 * that day as opened instead of paying again.
 */
using System;
using UnityEngine;
using System.Collections;
using PriveLio;

public class AttendPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
    /// <summary>
    /// Status of one slot: TODAY runs the opening animation, FUTURE gives the locked look
    /// (OnEnterPopup uses it for days marked FAIL), PAST gives the opened look.
    /// </summary>
    enum STATUS
    {
        PAST,
        TODAY,
        FUTURE
    }


    /*--------------------------------------------------------------------------------------------* 
     *                              Public mmeber 
     *--------------------------------------------------------------------------------------------*/
    public GameObject[] daily;
    /// <summary>
    /// Hidden on each entry and switched on partway through CoDailyReward.
    /// </summary>
    public GameObject coloredPapaer;
    /// <summary>
    /// Hidden while CoDailyReward runs and shown again when it ends.
    /// </summary>
    public GameObject confirmButton;
    public GameObject closeButton;

    /*--------------------------------------------------------------------------------------------* 
      *                           Private member
     *--------------------------------------------------------------------------------------------*/

   public void DoDataExchange ()
    {

    }

   /// <summary>
   /// Elapsed days are whole 24-hour periods since REWARD_START (TimeSpan.Days), not calendar
   /// dates: a start at 23:00 and a visit at 22:00 the next day give Days = 0. If the clock is
   /// behind the start, Days is negative and no slot is touched.
   /// </summary>
   public void OnEnterPopup(object param)
   {
       PlayerPrefs.SetString("REWARD_CHECK", "OK");
       PlayerPrefs.Save();
       // REWARD_START is never written in this class; the else branch parses it, so it must hold a
       // string DateTime.Parse accepts once REWARD_TIME is set.
       string start = PlayerPrefs.GetString("REWARD_START", "NONE");
       string rewardTime = PlayerPrefs.GetString("REWARD_TIME", "NONE");

       coloredPapaer.SetActive(false);
       // REWARD_TIME still at its default means no visit has been recorded, so day 0 is paid at
       // once without looking at the date.
       if (rewardTime.Equals("NONE")) //첫실행 -> 본날짜 스트링 savve , 시작날짜 스트링 save, 오늘 보상 상자 애니 -> 힌트 보상 (save and wallet)
       { 
           // Storing any value here sends every later visit to the else branch.
           PlayerPrefs.SetString("REWARD_TIME", start);
           PlayerPrefs.Save();
           // The flag is written before the reward so that day 0 is not paid twice.
           PlayerPrefs.SetString("REWARD_0", "REWARD");
           PlayerPrefs.Save();


           SetAttendUI(0, STATUS.TODAY);

           RewardHint(0);
       }

       else //첫실행 아님
       {
           TimeSpan totaltime = DateTime.Now - DateTime.Parse(start);
       
           
           // Walks no further than the slots in daily; past them there is no day left to give.
           for (int i = 0; i < totaltime.Days + 1 && i < daily.Length; i++)
           {
               // A day with no flag yet is decided now: it is either today or a day that passed
               // without a visit.
               if( PlayerPrefs.GetString("REWARD_" + i , "NONE").Equals("NONE")) //1일만에 방문 ( 이날) , 6일뒤에 방문 ( 저적 없으니까 주기) .
               {
                   // Only the last iteration can match, so at most one reward is paid per entry.
                   // Example: start three days ago gives Days = 3; with flags for days 1 and 2
                   // missing, those two become FAIL and day 3 pays 5 hints.
                   if (i == totaltime.Days)
                   {
                       // Writing the flag before RewardHint means a second opening on the same day
                       // finds REWARD_<i> and shows it as PAST.
                       PlayerPrefs.SetString("REWARD_TIME", System.DateTime.Now.ToString());
                       PlayerPrefs.SetString("REWARD_" + i, "REWARD");
                       PlayerPrefs.Save();
                   

                       //오늘요일
                       SetAttendUI(i, STATUS.TODAY);

                       RewardHint(i);
                   }
                   else
                   {
                       // Storing FAIL keeps a skipped day locked on every later visit.
                       SetAttendUI(i, STATUS.FUTURE);
                       PlayerPrefs.SetString("REWARD_" + i, "FAIL");
                       PlayerPrefs.Save();
                   }
               }  
               else //재방문
               {
                   // Any stored value other than FAIL, normally REWARD, is shown as opened.
                   string check = PlayerPrefs.GetString("REWARD_" + i, "FAIL");
                   
                   if (check.Equals("FAIL"))
                   {
                       SetAttendUI(i, STATUS.FUTURE);
                   }
                   else
                   {
                       SetAttendUI(i, STATUS.PAST);
                   }

               } 
           }
       }

   }

   /// <summary>
   /// Pays day + 2 hints for days 0 to 6 (day 0 gives 2, day 6 gives 8). Any other day leaves gift
   /// at 0 and still calls Wallet.Gain with 0. The wallet is saved right after the gain.
   /// </summary>
   private void RewardHint(int day)
   {
       int gift = 0;

        switch (day)
        {
            case 0:
                gift = 2;   //2개
                break;
            case 1:
                gift = 3;   //3개
                break;
            case 2:
                gift = 4;   //4개
                break;
            case 3:
                gift = 5;   //5개
                break;
            case 4:
                gift = 6;   //6개
                break;
            case 5:
                gift = 7;   //7개
                break;
            case 6:
                gift = 8;   //8개
                break;
            default:
                break;

       }

      
       Wallet.Gain("hint", gift, "SEVEN_REWARD");
       Wallet.Save();
   }

   /// <summary>
   /// TODAY hands all visuals to CoDailyReward; FUTURE and PAST set the slot's children and
   /// background sprite at once. Each slot needs children named hover, hint, new, text and gift
   /// plus a tk2dSprite, otherwise Find returns null and the call throws.
   /// </summary>
   private void SetAttendUI(int index, STATUS status)
   {
       if (status == STATUS.TODAY)
       {
           StartCoroutine(CoDailyReward(index));
       }

       else if (status == STATUS.FUTURE)
       {
           daily[index].transform.Find("hover").gameObject.SetActive(false);
           daily[index].transform.Find("hint").gameObject.SetActive(false);
           daily[index].transform.Find("new").gameObject.SetActive(false);
           daily[index].transform.Find("text").gameObject.SetActive(true);
           daily[index].transform.Find("gift").gameObject.SetActive(true);
           tk2dSprite t = daily[index].GetComponent<tk2dSprite>();
           int id = t.GetSpriteIdByName("bg_item-locked");
           t.spriteId = id;
       }

       else if (status == STATUS.PAST)
       {
           daily[index].transform.Find("hover").gameObject.SetActive(true);
           daily[index].transform.Find("hint").gameObject.SetActive(true);
           daily[index].transform.Find("new").gameObject.SetActive(false);
           daily[index].transform.Find("text").gameObject.SetActive(true);
           daily[index].transform.Find("gift").gameObject.SetActive(false);
           tk2dSprite t = daily[index].GetComponent<tk2dSprite>();
           int id = t.GetSpriteIdByName("bg_item-opened");
           t.spriteId = id;
       }
   }

   /// <summary>
   /// Runs the box-opening sequence for one slot, about 2.6 s after the popup's show duration
   /// (0.3+0.1+0.7+0.3+0.4+0.1+0.5+0.2). The popup's GameObject must carry a PopupAnimation, and
   /// the slot also needs a Dust child. The callback is null when started from SetAttendUI.
   /// </summary>
   IEnumerator CoDailyReward(int index, System.Action callback = null)
   {
       confirmButton.SetActive(false);
       daily[index].transform.Find("text").gameObject.SetActive(true);
       daily[index].transform.Find("new").gameObject.SetActive(false);
       daily[index].transform.Find("Dust").gameObject.SetActive(false);
       // Waits until the popup's own show animation has had its time before touching the slot.
       yield return new WaitForSeconds(GetComponent<PopupAnimation>().ShowDuration);

       daily[index].transform.Find("text").gameObject.SetActive(false);
       daily[index].transform.Find("new").gameObject.FadeInRecursively(0.5f);
       var s = daily[index].transform.Find("text").gameObject.FadeOutRecursively(0.5f);
 
       yield return new WaitForSeconds(0.3f);

       GameObject gift = daily[index].transform.Find("gift").gameObject;
       Holoville.HOTween.EaseType ease = Holoville.HOTween.EaseType.EaseInOutCubic;
       // Stretches X to 1.1, then 0.1 s later squashes Y to 0.8; when the Y tween ends, scale
       // returns to one.
       var parmsX = new Holoville.HOTween.TweenParms().Prop("localScale", new Holoville.HOTween.Plugins.PlugVector3X(1.1f, ease));
       Holoville.HOTween.HOTween.To(gift.transform, 0.3f, parmsX);

       yield return new WaitForSeconds(0.1f);

       var parmsY = new Holoville.HOTween.TweenParms().Prop("localScale", new Holoville.HOTween.Plugins.PlugVector3Y(0.8f, ease)).OnComplete(() =>
       {
           Holoville.HOTween.HOTween.To(gift.transform, 0.3f, "localScale", Vector3.one * 1.0f);
       });
       Holoville.HOTween.HOTween.To(gift.transform, 0.3f, parmsY);

       yield return new WaitForSeconds(0.7f);

       // Paper and dust appear once the squash has settled.
       coloredPapaer.SetActive(true);
       daily[index].transform.Find("Dust").gameObject.SetActive(true);

       yield return new WaitForSeconds(0.3f);
       
       gift.FadeOut(0.5f);

       yield return new WaitForSeconds(0.4f);
       // The background switches to the opened sprite 0.4 s into the 0.5 s gift fade.
       tk2dSprite t = daily[index].GetComponent<tk2dSprite>();
       int id = t.GetSpriteIdByName("bg_item-opened");
       t.spriteId = id;
       
       GameObject hintObj = daily[index].transform.Find("hint").gameObject;
       SingletonMonoBehaviour<SoundManager>.Instance.Play("se_dailyreward", SingletonMonoBehaviour<Director>.Instance.volumeRate, 1, false);
       hintObj.SetActive(true);

       // 애니메이션동안은 나타나지 않도록
       hintObj.transform.localScale = Vector3.zero;
       var hintSprite = hintObj.transform.Find("icon").GetComponent<tk2dSprite>();
       hintSprite.scale = Vector3.one * 0.75f;
       var hintCount = hintObj.transform.Find("count").gameObject;
       // The count stays hidden so it pops in 0.1 s after the hint.
       hintCount.SetActive(false);

       // 팝업 등장
       hintObj.Popup(0.5f);

       yield return new WaitForSeconds(0.1f);

       hintCount.SetActive(true);
       hintCount.transform.Find("bg").gameObject.PopupFadeIn(0.5f);
       hintCount.transform.Find("text").gameObject.PopupFadeIn(0.5f);

       yield return new WaitForSeconds(0.5f);

       // The hover image is hidden first so its frame fades in 0.2 s ahead of it.
       daily[index].transform.Find("hover/img").gameObject.SetActive(false);
       daily[index].transform.Find("hover").gameObject.FadeIn(0.5f);
       yield return new WaitForSeconds(0.2f);
       daily[index].transform.Find("hover/img").gameObject.FadeIn(0.5f);

       // Confirm comes back only here, so it cannot be pressed mid-sequence.
       confirmButton.SetActive(true);
       if (callback != null)
           callback();
   }
   
   /* --------------------------------------------------------------------------------------------* 
     *                           interface method
    *--------------------------------------------------------------------------------------------*/
   public void OnLeavePopup()
   {

   }

   /*--------------------------------------------------------------------------------------------* 
     *                           event
    *--------------------------------------------------------------------------------------------*/
   void OnClosePopup()
   {
       SingletonMonoBehaviour<SoundManager>.Instance.Play("se_btnclick", SingletonMonoBehaviour<Director>.Instance.volumeRate, 1, false);
       Scene.ClosePopup();
   }
   /// <summary>
   /// Closes the popup like the close button, but without the click sound.
   /// </summary>
   void OnEscape()
   {
       Scene.ClosePopup();
   }
   


 
}
