/*
 * Confirmation popup with no setup: OK closes with true, while the close button and escape close
 * with false, and only the buttons play the click sound.
 */
using UnityEngine;
using PriveLio;
using Data;

public class PlayExitPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
	[SerializeField ]
	tk2dCamera cam;
	[SerializeField ]
	GameObject curtain;

	public PlayExitPopupHandler()
	{
	}

	public void DoDataExchange()
	{
	}

	public void OnEnterPopup( object param )
	{
	}
	
	public void OnLeavePopup()
	{
	}
	
	#region Event Hanlder
	void OnClickClose() {
		SoundManager.Instance.Play("se_btnclick", Director.Instance.volumeRate );
		Scene.ClosePopup( false ); 
	}
	
	void OnClickOk() {
		SoundManager.Instance.Play("se_btnclick", Director.Instance.volumeRate );
		Scene.ClosePopup( true );
	}

	void OnEscape()
	{
		Scene.ClosePopup( false );
	}
	
	#endregion
}
