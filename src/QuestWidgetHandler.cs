/*
 * Widgets for the quest screens. The completed, finished and incomplete quest rows each take a
 * quest and a parent object in SetData and fill their text in DoDataExchange. Completed and
 * incomplete rows forward clicks to the parent by SendMessage, passing themselves. The quest icon
 * keeps its notification badge and pulse animation in step with quest state by listening to
 * QuestReporter.onChangeQuest while it is enabled.
 */
using UnityEngine;

using System;
using PriveLio;

public class QuestCompleteWidgetHandler : MonoBehaviour, IHandlerBase, IWidget
{
	GameObject parent;

	public Data.Quest data;

	public tk2dTextMesh title;
	public tk2dTextMesh desc;

	public ParticleSystem crossParticle;
	public GameObject progress;

	public void SetData(Data.Quest _data, GameObject _parent)
	{
		data = _data;
		parent = _parent;		
		
		DoDataExchange();
	}

	public void DoDataExchange() {
		
		title.text = data.title;
		title.Commit ();
		
		desc.text = data.completemessage;
		desc.Commit ();

			
		// Plays the burst once per quest, because the flag is set and saved right after.
		if (data.record.isClear && !data.record.isClearAnimation) {

			// 빛무리!
			crossParticle.Play ();

			data.record.isClearAnimation = true;
			data.SaveContext ();
		}
		
		// An offset of 0 equals the incomplete row's value at full progress (x = 1).
		progress.renderer.material.SetTextureOffset ("_Alpha", new Vector2 (0, 0));
	}
	
	public void OnClick_Self(tk2dUIItem obj)
	{		
		SoundManager.Instance.Play("se_btnclick", Director.Instance.volumeRate);
		parent.SendMessage("OnClickCompleteQuest",this);
	}
}


public class QuestFinishWidgetHandler : MonoBehaviour, IHandlerBase, IWidget
{
	GameObject parent;
	
	public Data.Quest data;
	
	public tk2dTextMesh title;
	
	public void SetData(Data.Quest _data, GameObject _parent)
	{
		data = _data;
		parent = _parent;		
		
		DoDataExchange();
	}
	
	public void DoDataExchange() {
		
		title.text = data.title;
		title.Commit ();
	}
}

public class QuestIconWidgetHandler : MonoBehaviour, IHandlerBase, IWidget
{
	public GameObject noti;
	public AnimateScaleUpAndDown animation;

	/// <summary>
	/// Subscribes while enabled and refreshes at once; OnDisable unsubscribes, so a disabled icon
	/// receives no change calls.
	/// </summary>
	void OnEnable()
	{
		QuestReporter.onChangeQuest += SetNotiActive;
		
		SetNotiActive ();
	}

	void OnDisable()
	{
		QuestReporter.onChangeQuest -= SetNotiActive;
	}
	
	public void DoDataExchange() {
	}

	void OnClickQuest (tk2dUIItem item)
	{
		SoundManager.Instance.Play("se_btnclick", Director.Instance.volumeRate);
		
		// Runs the popup transition; when it reports leaving the scene, the quest popup opens, and
		// the callback passed to ShowPopup rechecks the badge.
		TaskManager.StartCoroutine(Director.popupTransition.ShowTransitionEffect(1.0f, () => {
	
				Scene.ShowPopup("QuestPopup", null, (obj) => {
					SetNotiActive ();
				});

		}, () => {}));
	}

	void SetNotiActive ()
	{
		bool bActive = false;

		// The badge turns on if any quest is cleared but not yet marked isRecive.
		for (int i=0; i<DataContainer<Data.Root>.Data.quests.Length; i++) {

			if(DataContainer<Data.Root>.Data.quests[i].record.isClear && !DataContainer<Data.Root>.Data.quests[i].record.isRecive){
				bActive = true;
			}

		}

		noti.SetActive (bActive);
		animation.enabled = bActive;
	}
}

public class QuestNonCompleteWidgetHandler : MonoBehaviour, IHandlerBase, IWidget
{
	GameObject parent;
	
	public Data.Quest data;

	public tk2dTextMesh title;
	public tk2dTextMesh desc;
	public tk2dTextMesh clearRate;

	public GameObject progress;
	public tk2dSlicedSprite glow;

	public void SetData(Data.Quest _data, GameObject _parent)
	{
		data = _data;
		parent = _parent;		

		DoDataExchange();
	}

	public void DoDataExchange() {

		title.text = data.title;
		title.Commit ();

		desc.text = data.desc;
		desc.Commit ();

		// successRate is a done/total string, for example 3/10.
		string successRate = QuestReporter.QuestSuccessRate (data);

		// Hidden quests show ? but still drive the bar and glow from the real rate.
		if (data.desc.Equals ("Hidden quest")) {
			clearRate.text = string.Format ("?");
		} else {
			clearRate.text = successRate;
		}
		
		clearRate.Commit ();

		
		string[] rate = successRate.Split (new char[]{'/'});
		
		// The fraction complete; 3/10 gives 0.3.
		float x = Convert.ToSingle (rate [0]) / Convert.ToSingle (rate [1]);
		
		// The alpha mask offset slides from 0.78 at zero progress to 0 at full; 0.3 gives 0.546.
		progress.renderer.material.SetTextureOffset ("_Alpha", new Vector2 (.78f-(x*.78f), 0));

		// The glow width grows to 136 at full progress; 0.3 gives 40.8 by 16.
		glow.dimensions = new Vector2 (136 * x, 16);
	}

	public void OnClick_Self(tk2dUIItem obj)
	{
		SoundManager.Instance.Play("se_btnclick", Director.Instance.volumeRate);
		parent.SendMessage("OnClickNonCompleteQuest",this);
	}
}
