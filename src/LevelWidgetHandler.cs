/*
 * Shows one level button. SetData stores a Data.Level, and DoDataExchange sets the icon, sprite,
 * font and label from its record and from the current package. OnClick_Self passes clicks on
 * unlocked levels to the scene's LevelSceneHandler.
 */
using UnityEngine;

public class LevelWidgetHandler : MonoBehaviour, IHandlerBase, IWidget 
{
	public Data.Level data;
	
	public tk2dTextMesh text;
	public tk2dSprite sprite;
	
	public tk2dUIChildColorUpDown childColorUpDown;
	public tk2dUITweenItem tweenItem;
	
	public tk2dSprite icon;
	public tk2dSprite icon2;

	public tk2dFontData pinkFont;
	public tk2dFontData yellowFont;
	public tk2dFontData violetFont;


	public void SetData(Data.Level _data)
	{
		data = _data;
		DoDataExchange();
	}
	
	public void DoDataExchange()
	{
		icon.gameObject.SetActive(false);
		
		// Icon priority runs star for a cleared level, then crown for the package's last level,
		// then gift when num+1 is a multiple of 20 (num 19, 39, …). The icon shows only when the
		// level is unlocked, while icon2 takes the same sprite and shows only while it is locked.
		if(data.record.isClear)
		{
			icon.gameObject.SetActive(true);
			icon.spriteName = "icon_star";
		}
		else if(data.num+1 == DataContainer<Data.Root>.Data.currentPackage.levels.Length) // last index
		{
			
			if(!data.record.locked)
			{
				icon.gameObject.SetActive(true);
				icon.spriteName = "icon_crown";
			}
			
			icon2.spriteName = "icon_crown";
		}
		else if((data.num+1)%20 == 0)  
		{
			if(!data.record.locked)
			{			
				icon.gameObject.SetActive(true);
				icon.spriteName = "icon_gift";
			}
			
			icon2.spriteName = "icon_gift";
		}
		
		if(data.record.locked)
		{
			tweenItem.enabled = false;
			childColorUpDown.enabled = false;
			text.gameObject.SetActive(false);
			sprite.spriteName = "btn_level_locked";
			
			icon2.gameObject.SetActive(true);
			
		}
		else
		{
			tweenItem.enabled = true;
			childColorUpDown.enabled = true;
			text.gameObject.SetActive(true);
			
			// The label is one-based and two-digit, so num 4 shows 05.
			text.text = string.Format ("{0:D2}", data.num + 1 );
			text.Commit();
			
			if(data.record.isClear)
			{
				text.font = yellowFont;
				sprite.spriteName = "btn_level_clear";
			}
			else
			{
				// Packages with a non-null iap use the violet font and premium sprite.
				text.font = DataContainer<Data.Root>.Data.currentPackage.iap != null ? violetFont : pinkFont;
				sprite.spriteName = DataContainer<Data.Root>.Data.currentPackage.iap != null ? "btn_level_play_premium" : "btn_level_play_basic";
			}
			icon2.gameObject.SetActive(false);
		}
	}
	
	void OnClick_Self()
	{
		if(data.record.locked) return;
		SingletonMonoBehaviour<SoundManager>.Instance.Play("se_btnclick", SingletonMonoBehaviour<Director>.Instance.volumeRate, 1f, false);
		
		var cs = Scene.FindSceneRoot(transform.parent.gameObject).GetComponent<LevelSceneHandler>();
		
		cs.OnClick_stage(this);	
	}
}
