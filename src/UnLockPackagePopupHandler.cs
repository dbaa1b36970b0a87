/*
 * Tells the player which package must be finished to unlock the current one. OnEnterPopup shows
 * the current package's display name, then finds the package whose name equals its unLockTarget
 * and puts that package's display name in the description. OK closes the popup with true; the
 * close button and escape close it with false.
 */
using UnityEngine;
using PriveLio.Diagnostics;

public class UnLockPackagePopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd 
{
	[SerializeField]
	private Camera cam;
	[SerializeField]
	private GameObject curtain;
	
	public tk2dTextMesh name;
	public tk2dTextMesh desc;
	
	Data.Package data;
	
	void Awake()
	{	
		Debugger.Assert(cam != null, "UnLockPackagePopupHandler cam != null");
		Debugger.Assert(curtain != null, "UnLockPackagePopupHandler curtain != null");
		Debugger.Assert(name != null, "UnLockPackagePopupHandler name != null");		
		Debugger.Assert(desc != null, "UnLockPackagePopupHandler desc != null");		
	}
	
	public void DoDataExchange()
	{
	}
	
	public void OnEnterPopup(object param) 
	{
		data = DataContainer<Data.Root>.Data.currentPackage;
		
		name.text = data.display;
		name.Commit();
		
		name.SetTextScale(9);
		
		// FindIndex returns -1 when no package matches, and the indexing below then throws, so
		// unLockTarget must name an existing package.
		var nextPackage = System.Array.FindIndex(DataContainer<Data.Root>.Data.packages, (item)=>{
															if(item.name.Equals(data.unLockTarget) ) 
																return true;
															else
																return false;
														});
		
		desc.text = string.Format("Complete the {0} package\nto play this package!", DataContainer<Data.Root>.Data.packages[nextPackage].display);
		desc.Commit();
	}
	
	public void OnLeavePopup() 
	{
	}
	
	void OnClickOk()
	{
		SingletonMonoBehaviour<SoundManager>.Instance.Play("se_btnclick", SingletonMonoBehaviour<Director>.Instance.volumeRate, 1f, false);
		// OK plays the click sound and passes true; OnEscape closes silently with false.
		Scene.ClosePopup(true);
	}
	
	void OnClick_close()
	{
		SingletonMonoBehaviour<SoundManager>.Instance.Play("se_btnclick", SingletonMonoBehaviour<Director>.Instance.volumeRate, 1f, false);
		Scene.ClosePopup(false);
	}
	
	void OnEscape()
	{
		Scene.ClosePopup(false);
	}
}
