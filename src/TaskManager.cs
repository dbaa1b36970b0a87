using UnityEngine;
using System.Collections;

/// <summary>
/// Runs coroutines on a hidden object that survives scene loads, so they outlive the caller.
/// </summary>
public class TaskManager : MonoBehaviour
{
	static TaskManager instance;

	public static new Coroutine StartCoroutine(IEnumerator routine)
	{
		if (instance == null)
		{
			GameObject go = new GameObject("TaskManager");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<TaskManager>();
		}
		return ((MonoBehaviour)instance).StartCoroutine(routine);
	}
}
