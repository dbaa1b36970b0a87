using UnityEngine;
using JsonFx.Json;

public static class DataContainer<T> where T : class
{
	static T data;

	/// <summary>
	/// Loaded on first use from Resources "data/" + the type name; a Root also reads its saved
	/// records. Setting null makes the next use load again.
	/// </summary>
	public static T Data
	{
		get
		{
			if (data == null)
			{
				TextAsset asset = Resources.Load("data/" + typeof(T).Name) as TextAsset;
				data = JsonReader.Deserialize<T>(asset.text);
				global::Data.Root root = data as global::Data.Root;
				if (root != null)
					root.LoadContext();
			}
			return data;
		}
		set
		{
			data = value;
		}
	}
}
