/*
 * DoDataExchange lays out widgets for currentPackage.levels, reusing widgets from earlier calls,
 * creating the missing ones and destroying extras. Tapping a level sets currentLevel and changes
 * to PlayScene, and the back key returns to PackageScene.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Level list of the current package: one LevelWidget per level in rows of five under levelRoot.
/// </summary>
public class LevelSceneHandler : MonoBehaviour, IHandlerBase, IGameScene
{
	[SerializeField]
	tk2dCamera cam;

	public GameObject levelRoot;

	const int columns = 5;
	const float space = 1.3f;

	List<LevelWidgetHandler> levelWidgets = new List<LevelWidgetHandler>();

	public void DoDataExchange()
	{
		var levels = DataContainer<Data.Root>.Data.currentPackage.levels;
		for (int i = 0; i < levels.Length; i++)
		{
			// True when i is at or past the widget count, so exactly one widget is created per
			// missing slot.
			if (levelWidgets.Count - 1 < i)
				levelWidgets.Add(Widget.Create<LevelWidgetHandler>());
			levelWidgets[i].transform.parent = levelRoot.transform;
			// For example, i = 7 is in column 2 and row 1, so its position is (0, -1.3). Level 0
			// sits at (-2.6, 0).
			levelWidgets[i].transform.localPosition = new Vector3((i % columns - (columns - 1) / 2f) * space, -(i / columns) * space, 0);
			levelWidgets[i].gameObject.name = "level" + i;
			levelWidgets[i].SetData(levels[i]);
		}
		for (int i = levels.Length; i < levelWidgets.Count; i++)
			Destroy(levelWidgets[i].gameObject);
		// Removes the destroyed extras from the list; the count is zero when there are no extras.
		levelWidgets.RemoveRange(levels.Length, levelWidgets.Count - levels.Length);
	}

	public void OnEnterScene(object param)
	{
	}

	public void OnLeaveScene()
	{
	}

	public void OnClick_stage(LevelWidgetHandler widget)
	{
		DataContainer<Data.Root>.Data.currentLevel = widget.data;
		Scene.ChangeTo("PlayScene", null);
	}

	void OnEscape()
	{
		Scene.ChangeTo("PackageScene", null);
	}
}
