// Stand-in for 2D Toolkit (tk2d): sprites, sliced sprites and the sprite collection that names them.
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteCollectionData : Object
{
	// All sprites share one collection; each new name gets the next id.
	public static readonly tk2dSpriteCollectionData Default = new tk2dSpriteCollectionData();
	readonly List<string> names = new List<string>();

	public int GetSpriteIdByName(string name)
	{
		int id = names.IndexOf(name);
		if (id < 0) { id = names.Count; names.Add(name); }
		return id;
	}
	public string GetSpriteName(int id) { return id >= 0 && id < names.Count ? names[id] : null; }
}

public abstract class tk2dBaseSprite : MonoBehaviour
{
	public int spriteId;
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;

	public int GetSpriteIdByName(string name) { return tk2dSpriteCollectionData.Default.GetSpriteIdByName(name); }
	public void SetSprite(int newSpriteId) { spriteId = newSpriteId; }
	public bool SetSprite(string spriteName) { spriteId = GetSpriteIdByName(spriteName); return true; }
	public string spriteName { get { return tk2dSpriteCollectionData.Default.GetSpriteName(spriteId); } }
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
	public Vector2 dimensions = new Vector2(50, 50);
}
