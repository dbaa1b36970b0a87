/*
 * Popup handler that rebuilds the quest list from DataContainer each time the popup opens and
 * after a cleared quest's detail popup closes. DoDataExchange destroys the old widgets, sorts the
 * quests by state, and creates a finish, complete or non-complete widget for each quest, stacking
 * them downward. Each widget gets this popup's GameObject in SetData. The click handlers open the
 * matching detail popup, and when a non-complete quest is confirmed, every popup is closed and the
 * game switches to LevelScene.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// Quest list under questRoot: cleared quests to receive first, then quests in progress, then
/// received ones. A Go Now from an unfinished quest runs its action "Scene,LevelScene,&lt;package&gt;".
/// </summary>
public class QuestPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
	[SerializeField]
	tk2dCamera cam;

	public GameObject questRoot;

	/// <summary>
	/// Vertical gap between rows in local units: row i sits at y = -1.6·i, so row 3 is at -4.8.
	/// </summary>
	const float space = 1.6f;

	List<GameObject> questWidgets = new List<GameObject>();

	public void DoDataExchange()
	{
		// Destroy is deferred to the end of the frame, but the list is cleared at once, so a
		// rebuild never picks up an old widget.
		foreach (var widget in questWidgets)
			Destroy(widget);
		questWidgets.Clear();

		// The sort keys are 2 for received, 0 for cleared but not received, and 1 for the rest.
		// OrderBy is stable, so quests keep their data order within each group. isRecive is tested
		// first, so a received quest sorts last even when isClear is also set.
		var quests = DataContainer<Data.Root>.Data.quests.OrderBy(quest => quest.record.isRecive ? 2 : quest.record.isClear ? 0 : 1).ToArray();
		for (int i = 0; i < quests.Length; i++)
		{
			Component widget;
			if (quests[i].record.isRecive)
			{
				var finish = Widget.Create<QuestFinishWidgetHandler>();
				finish.SetData(quests[i], gameObject);
				widget = finish;
			}
			else if (quests[i].record.isClear)
			{
				var complete = Widget.Create<QuestCompleteWidgetHandler>();
				complete.SetData(quests[i], gameObject);
				widget = complete;
			}
			else
			{
				var nonComplete = Widget.Create<QuestNonCompleteWidgetHandler>();
				nonComplete.SetData(quests[i], gameObject);
				widget = nonComplete;
			}
			// Setting parent keeps the world position, which the next line then overwrites with
			// the row's local position.
			widget.transform.parent = questRoot.transform;
			widget.transform.localPosition = new Vector3(0, -i * space, 0);
			widget.gameObject.name = "quest" + i;
			questWidgets.Add(widget.gameObject);
		}
	}

	public void OnEnterPopup(object param)
	{
		DoDataExchange();
	}

	public void OnLeavePopup()
	{
	}

	void OnClickCompleteQuest(QuestCompleteWidgetHandler widget)
	{
		// The list is rebuilt whatever result the popup closes with, so any change made there
		// shows up.
		Scene.ShowPopup("QuestCompletePopup", widget.data, result => DoDataExchange());
	}

	void OnClickNonCompleteQuest(QuestNonCompleteWidgetHandler widget)
	{
		Scene.ShowPopup("QuestNonCompletePopup", widget.data, result =>
		{
			// Only a boxed true runs the action. A null result, which comes back when the popup is
			// missing or is closed with ClosePopup(null), does nothing, and so does false.
			if (result != null && (bool)result)
				RunAction(widget.data.action);
		});
	}

	void RunAction(string action)
	{
		// For "Scene,LevelScene,Forest", the third field picks the package named Forest as
		// currentPackage. First throws InvalidOperationException when no package has that name,
		// and too few fields throw IndexOutOfRangeException.
		string[] splitAction = action.Split(',');
		if (splitAction[0].Equals("Scene") && splitAction[1].Equals("LevelScene"))
		{
			DataContainer<Data.Root>.Data.currentPackage = DataContainer<Data.Root>.Data.packages.First(package => package.name.Equals(splitAction[2]));
			// ClosePopup(null) binds to the string overload, so each pass closes the current top
			// popup with a null result, until none is left.
			while (Scene.IsPopupOpen())
				Scene.ClosePopup(null);
			Scene.ChangeTo("LevelScene", null);
		}
	}

	/// <summary>
	/// Closes QuestPopup by name, so this works even when another popup is above it.
	/// </summary>
	void OnClickClose()
	{
		SoundManager.Instance.Play("se_btnclick", Director.Instance.volumeRate);
		Scene.ClosePopup("QuestPopup");
	}

	void OnEscape()
	{
		Scene.ClosePopup("QuestPopup");
	}
}
