/*
 * Describes an unfinished quest and offers a way to it. OnEnterPopup hides all three buttons, then
 * shows OK when the quest has no action. When the action points at a level scene of a package that
 * has an unlock condition and is still locked, it shows the disabled Go Now; otherwise it shows Go
 * Now. Go Now closes with true; close and escape close with false.
 */
using UnityEngine;
using PriveLio;
using Data;

public class QuestNonCompletePopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
	[SerializeField ]
	tk2dCamera cam;
	[SerializeField ]
	GameObject curtain;

	public GameObject	btnDisableGoNow;
	public GameObject	btnGoNow;
	public GameObject	btnOk;
	public tk2dTextMesh title;
	public tk2dTextMesh desc;

	Data.Quest quest;

	public QuestNonCompletePopupHandler()
	{
	}

	public void DoDataExchange()
	{
	}
	
	public void OnEnterPopup( object param )
	{
		quest = (Data.Quest)param;
		title.text = quest.title;
		title.Commit();

		btnGoNow.SetActive( false );
		btnOk.SetActive( false );
		btnDisableGoNow.SetActive( false );
		bool goNow = true;
		if(quest.action != null)
		{
			// A matching action needs at least three comma-separated parts, the third being a
			// package name looked up in the package list.
			string[] splitAction = quest.action.Split( ',' );
			//ex) Scene,LevelScene,tutorial
			if(splitAction[0].Equals( "Scene" ) && splitAction[1].Equals( "LevelScene" ))
			{
				var packageIndex = System.Array.FindIndex(DataContainer<Data.Root>.Data.packages, (package) => package.name.Equals( splitAction[2] ));
				if(DataContainer<Data.Root>.Data.packages[packageIndex].unLockCondition != null && DataContainer<Data.Root>.Data.packages[packageIndex].record.isLocked)
				{
					btnDisableGoNow.SetActive( true );
				}
			}

			// Relies on the disabled button having been hidden above, so its active state reflects
			// only this quest's check.
			if(!btnDisableGoNow.activeSelf)
			{
				btnGoNow.SetActive( true );
			}
		}
		else
		{
			btnOk.SetActive( true );
		}

		string desStr = (quest.rewardCount > 1) ? quest.rewardCount + " hints!" : quest.rewardCount + " hint!";
		desc.text = string.Format("{0}", desStr );
		desc.Commit();
	}
	
	public void OnLeavePopup()
	{
	}

	#region Event Hanlder
	void OnClickClose() {
		SoundManager.Instance.Play("se_btnclick", Director.Instance.volumeRate );
		Scene.ClosePopup( false );
	}
	
	void OnClickGoNow() {
		SoundManager.Instance.Play("se_btnclick", Director.Instance.volumeRate );
		Scene.ClosePopup( true );
	}

	void OnEscape()
	{
		Scene.ClosePopup( false );
	}
	#endregion
}
