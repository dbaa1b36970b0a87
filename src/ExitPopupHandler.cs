/*
 * Confirms quitting the app: OK calls NativeInterface.ApplicationQuit, while the close button and
 * Escape only close the popup, the button with a click sound.
 */
using UnityEngine;
using PriveLio;

public class ExitPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
    [SerializeField] tk2dCamera cam;
    [SerializeField] GameObject curtain;
    /*--------------------------------------------------------------------------------------------* 
      *                           interface method
     *--------------------------------------------------------------------------------------------*/
    public void DoDataExchange ()
    {

    }

    public void OnEnterPopup(object param)
    {
        
    }

    public void OnLeavePopup()
    {

    }

    /*--------------------------------------------------------------------------------------------* 
      *                           event
     *--------------------------------------------------------------------------------------------*/
    void OnClickClose()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.Play("se_btnclick", SingletonMonoBehaviour<Director>.Instance.volumeRate, 1, false);
        Scene.ClosePopup();
    }

    void OnClickOk()
    {
        // Quits without closing the popup or playing a sound first.
        NativeInterface.ApplicationQuit();
    }
    /// <summary>
    /// Escape dismisses the popup rather than confirming the quit.
    /// </summary>
    void OnEscape()
    {
        Scene.ClosePopup();
    }
}
