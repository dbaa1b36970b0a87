using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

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

	// A restart of the host on the same save folder.
	protected void Restart()
	{
		Start();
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
}
