// Stand-in for 2D Toolkit's sprites (tk2dBaseSprite, tk2dSprite, tk2dSlicedSprite, tk2dSpriteCollectionData, tk2dSpriteCollectionSize): they keep their values, nothing is drawn.
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour
{
}

public class tk2dSpriteCollectionSize
{
	public static tk2dSpriteCollectionSize ForTk2dCamera()
	{
		return new tk2dSpriteCollectionSize();
	}

	public static tk2dSpriteCollectionSize PixelsPerMeter(float pixelsPerMeter)
	{
		return new tk2dSpriteCollectionSize();
	}
}

public class tk2dBaseSprite : MonoBehaviour
{
	// The sprite shown, as last set by SetSprite (the host's `screen` command prints it).
	public string spriteName = string.Empty;
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;

	tk2dSpriteCollectionData _collection;
	public tk2dSpriteCollectionData Collection
	{
		get { return _collection; }
		set { _collection = value; }
	}

	// Any name is found: the collections' art is not here.
	public bool SetSprite(string name)
	{
		spriteName = name;
		return true;
	}

	public void Build()
	{
	}
}

public class tk2dSprite : tk2dBaseSprite
{
	// A new sprite object showing the texture, with its own generated collection object.
	public static GameObject CreateFromTexture(Texture texture, tk2dSpriteCollectionSize size, Rect region, Vector2 anchor)
	{
		GameObject go = new GameObject("SpriteFromTexture");
		tk2dSprite sprite = go.AddComponent<tk2dSprite>();
		sprite.Collection = new GameObject("SpriteCollection").AddComponent<tk2dSpriteCollectionData>();
		sprite.spriteName = string.IsNullOrEmpty(texture.name) ? "unnamed" : texture.name;	// named after its texture
		return go;
	}
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
	public Vector2 dimensions = new Vector2(50, 50);
}
