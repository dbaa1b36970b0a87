using UnityEngine;

/// <summary>
/// Instantiates the widget prefab Resources/Widget/&lt;T&gt; and returns its T.
/// </summary>
public static class Widget
{
	public static T Create<T>() where T : Component
	{
		var obj = Object.Instantiate(Resources.Load("Widget/" + typeof(T).Name)) as GameObject;
		return obj.GetComponent<T>();
	}
}
