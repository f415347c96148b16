// Stand-in for 2D Toolkit (tk2d): fonts and text meshes (state only, nothing is drawn).
using UnityEngine;

public class tk2dFontData : Object
{
}

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;
	public tk2dFontData font;
	public bool formatting;
	public int wordWrapWidth;

	public void Commit() { }
}
