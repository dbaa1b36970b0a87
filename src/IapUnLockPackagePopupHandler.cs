/*
 * Offers a purchase that unlocks the current package. On entry it fills in the package name, the
 * number of stars still needed and a price text. The buy button looks up the shop item and runs
 * the purchase; on success it clears the package's lock, flags it as newly unlocked, saves, and
 * closes with true, while close and escape close with false.
 */
using UnityEngine;
using PriveLio;
using PriveLio.Diagnostics;
using Data;
using System;


public class IapUnLockPackagePopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
	[SerializeField ]
	Camera cam;
	[SerializeField ]
	GameObject curtain;
	public tk2dTextMesh name;
	public tk2dTextMesh starCount;
	public tk2dTextMesh itemPrice;
	
	private Data.Package data;
	
	public IapUnLockPackagePopupHandler()
	{
	
	}
	
	void Awake( )
	{
		Debugger.Assert ( cam != null , "IapUnLockPackagePopupHandler cam != null" );
		Debugger.Assert ( curtain != null , "IapUnLockPackagePopupHandler curtain != null" );
		Debugger.Assert ( name != null , "IapUnLockPackagePopupHandler name != null" );
		Debugger.Assert ( itemPrice != null , "IapUnLockPackagePopupHandler itemPrice != null" );
	}
	
	public void DoDataExchange()
	{
	}
	
	public void OnEnterPopup( object param )
	{
		data = DataContainer<Data.Root>.Data.currentPackage;
		name.text = data.display;
		// Stars still needed are the unlock target converted to an int minus the player's star
		// count, for example 30 - 18 shows "12"; no lower bound is applied.
		starCount.text = string.Format("{0}", Convert.ToInt32(data.unLockTarget) - DataContainer<Data.Root>.Data.StarCount());
		starCount.Commit();
		itemPrice.text = ServerPrice.GetItemPrice( data.iap );
		itemPrice.Commit();
		itemPrice.SetTextScale( 7 );
	}
	
	public void OnLeavePopup()
	{
	}

	#region Event Handler

	
	void OnClick_buy() {
		SoundManager.Instance.Play("se_btnclick", Director.Instance.volumeRate );
		if( DataContainer<Root>.Data.currentPackage.iap == null )
		{
			return;
		}
		
		ShopItem item = Context.UncleBill.GetShopItemByID( DataContainer<Root>.Data.currentPackage.iap );
		Scene.BlockWithMsg("Loading", Scene.PopupCamera);
		StoreService.ProcessBuyItem(item, (bool succese) => {
			Scene.UnBlock(Scene.PopupCamera);
			if(succese) {
				// The record is changed only inside the success callback, so a failed or cancelled
				// purchase leaves the popup open and the package locked.
				data.record.isLocked = false;
				data.record.isNewUnlock = true;
				data.SaveContext();
				Scene.ClosePopup(true);
			}
		});
	}
	
	void OnClick_close() {
		SoundManager.Instance.Play("se_btnclick", Director.Instance.volumeRate );
		Scene.ClosePopup(false);
	}

		

	void OnEscape()
	{
		Scene.ClosePopup(false);
	}
	#endregion
}
