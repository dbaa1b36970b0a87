// Stand-in for 2D Toolkit's text mesh and font asset.
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class tk2dTextMesh : MonoBehaviour
{
	public string text = string.Empty;
	public tk2dFontData font;
	public Color color = Color.white;

	public void Commit()
	{
	}
}

public class tk2dFontData : MonoBehaviour
{
}
