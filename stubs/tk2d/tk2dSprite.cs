// Stand-in for 2D Toolkit's sprites: names are numbered by one shared collection as it first meets them.
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class tk2dSprite : MonoBehaviour
{
	static readonly List<string> collection = new List<string>();
	[SerializeField] int _spriteId = -1;
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;

	public int spriteId
	{
		get { return _spriteId; }
		set { _spriteId = value; }
	}

	public string spriteName
	{
		get { return _spriteId >= 0 && _spriteId < collection.Count ? collection[_spriteId] : null; }
		set { _spriteId = GetSpriteIdByName(value); }
	}

	public int GetSpriteIdByName(string name)
	{
		int id = collection.IndexOf(name);
		// An unknown name is added here and given the next id; 2D Toolkit only looks up sprites
		// already in the collection.
		if (id < 0)
		{
			id = collection.Count;
			collection.Add(name);
		}
		return id;
	}
}

public class tk2dSlicedSprite : tk2dSprite
{
	public Vector2 dimensions = new Vector2(50, 50);
}
