using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Each test starts the host on a fresh save folder; the game's statics go back to their first values.
public abstract class GameTest : IDisposable
{
	static readonly List<(FieldInfo, object)> statics = Snapshot();
	protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "hexblock-test-" + Guid.NewGuid().ToString("N"));

	static List<(FieldInfo, object)> Snapshot()
	{
		var list = new List<(FieldInfo, object)>();
		foreach (var type in typeof(Director).Assembly.GetTypes().Append(typeof(DataContainer<Data.Root>)))
		{
			if (type.ContainsGenericParameters)
				continue;
			foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (!f.IsLiteral && !f.IsInitOnly)
					list.Add((f, f.GetValue(null)));
		}
		return list;
	}

	protected GameTest(bool start = true)
	{
		Directory.CreateDirectory(dataPath);
		if (start)
			Start();
	}

	protected void Start()
	{
		foreach (var (f, v) in statics)
		{
			if (v is IList list && !(v is Array))
				list.Clear();
			else if (v is IDictionary dict)
				dict.Clear();
			f.SetValue(null, v);
		}
		Host.Start(dataPath);
	}

	public void Dispose()
	{
		Engine.Reset(dataPath);
		try { Directory.Delete(dataPath, true); } catch (IOException) { }
	}

	protected static T Find<T>(string name = null) where T : Component
	{
		foreach (var root in new[] { "_SceneRoot", "_PopupRoot", "_OverlayRoot" })
			foreach (var c in GameObject.FindWithTag(root).GetComponentsInChildren<T>(true))
				if (name == null || c.name == name)
					return c;
		return null;
	}

	protected static bool Logged(string text)
	{
		return Engine.Log.Any(l => l.Contains(text));
	}

	protected static Data.Package Package(int i) => DataContainer<Data.Root>.Data.packages[i];

	protected static PuzzleCtrl Ctrl => Find<PuzzleCtrl>("puzzleCtrl");

	protected static void NoErrors() => Assert.DoesNotContain(Engine.Log, l => l.StartsWith("Error"));

	protected static void SkipTutorial()
	{
		Host.Press("_PopupRoot/TutorialPopup", "OnClickSkip");
		Engine.Run(2);
	}

	// Skip on the first run's tutorial, then the back key closes the attendance popup after it.
	protected static void SkipFirstRun()
	{
		SkipTutorial();
		Host.Do("back");
	}

	// As a user: the first package's widget, then the level widget.
	protected static void Open(int level)
	{
		Host.Do("press _SceneRoot/PackageScene/packageRoot/package0 OnClick_Self");
		Host.Do("press _SceneRoot/LevelScene/levelRoot/level" + level + " OnClick_Self");
	}

	// Drags a piece from where it lies so its first cell lands on the board's cell `index`.
	protected static void Drop(int piece, int index, PuzzleCtrl ctrl = null)
	{
		ctrl ??= Ctrl;
		var cam = ctrl.viewCamera;
		var root = ctrl.GetComponentsInChildren<BoxRootWidgetHandler>(true).First(r => r.name == "boxRoot" + piece);
		var cell = ctrl.boardBg.transform.TransformPoint(Coordinate.PuzzleToWorld(Coordinate.IndexToPuzzle(index)));
		Host.Drag(cam.WorldToScreenPoint(root.boxWidgets[0].transform.position), cam.WorldToScreenPoint(Host.ReleaseAt(root, cell)));
	}

	// Basic level 1 is one piece covering the board.
	protected static void ClearFirstLevel()
	{
		Open(0);
		Drop(0, DataContainer<Data.Root>.Data.currentLevel.level[0][0]);
		Engine.Run(1);
	}
}
