/*
 * A notice popup whose scroll-page callbacks and entry and leave hooks do nothing. Close plays the
 * click sound before closing with null, while escape closes with null silently.
 */
using UnityEngine;
using PriveLio;
using Data;

public class NoticePopupHandler : MonoBehaviour, IScrollPage, IScrollLevel, IHandlerBase, IPopupWnd
{
	[SerializeField ]
	tk2dCamera cam;
	[SerializeField ]
	GameObject curtain;

	public NoticePopupHandler()
	{
	}

	#region IScrollPage, IScrollLevel member
	public void OnChangedPage( tk2dUIScrollPage scrollPage, GameObject page, int pageIndex )
	{
	}
	
	public void OnUpdatePage( tk2dUIScrollPage scrollPage, GameObject page, int pageIndex )
	{
	}
	
	/// <summary>
	/// The out parameter must be assigned, and setting it to false reports every level index as
	/// disabled.
	/// </summary>
	public void OnUpdateLevel( tk2dUIScrollPage scrollPage, GameObject level, int pageIndex, int levelIndex, out bool enable )
	{
		enable = false;
	}
	#endregion // IScrollPage, IScrollLevel member

	public void DoDataExchange()
	{
	}

	public void OnEnterPopup( object param )
	{
	}
	
	public void OnLeavePopup()
	{
	}
	
	private void SetOutline()
	{
	}

	void Close()
	{
		SoundManager.Instance.Play("se_btnclick", Director.Instance.volumeRate );
		Scene.ClosePopup( null );
	}

	#region Event Handler
	/// <summary>
	/// Empty body, so a click on the scrollable area does nothing here.
	/// </summary>
	void OnClick_Form_AnchorMC_ScrollableArea_Horizontal() {

	}

	void OnEscape()
	{
		Scene.ClosePopup( null );
	}
	#endregion
}
