/*
 * Builds thumbnail sprites. GetTexture reads a PNG's bytes into a texture, and GetSprite wraps a
 * texture in a tk2d sprite placed under a given parent. The manager itself is a single instance,
 * created on first use of Instance.
 */
using UnityEngine;

public class Thumbnail
{
	public string name;
	public tk2dSprite sprite;
}

//----------------------------------------------------------
//퍼블리싱 페이지에서 썸네일 이미지 담당하는 클래스
//----------------------------------------------------------
public class ThumbnailMgr
{
	private static ThumbnailMgr _instance;
	public static ThumbnailMgr Instance
	{
		get
		{
			if( _instance == null )
			{
				_instance = new ThumbnailMgr();
			}
			
			return _instance;
		}
	}

	private tk2dSpriteCollectionData collectionData;
	private DelegateHandler _OnLoadEnd;
	private bool _isInitialize = false;
	
	public Texture2D GetTexture( string name )
	{
		byte[] bytes = FileManager.Instance.LoadBytes(name + ".png");
		
		// The 320 by 320 size is only a starting size, because LoadImage resizes the texture to
		// the decoded image.
		Texture2D tex = new Texture2D( 320, 320 ,TextureFormat.ARGB32, false );
		tex.LoadImage( bytes );
		
		return tex;
	}
	
	public tk2dSprite GetSprite( Texture2D texture, Transform parent, Vector3 pos, Vector3 scale )
	{
		tk2dSpriteCollectionSize size = tk2dSpriteCollectionSize.ForTk2dCamera();
		// The sprite's anchor is the texture's centre; width / 2 is integer division, so a
		// 321-pixel width gives 160.
		GameObject go = tk2dSprite.CreateFromTexture( texture, size, new Rect( 0, 0, texture.width, texture.height), new Vector2( texture.width /2, texture.height / 2));
		
		tk2dSprite sprite = go.GetComponent<tk2dSprite>();
		
		sprite.gameObject.layer = parent.gameObject.layer;
		sprite.transform.parent = parent;
		sprite.transform.localPosition = pos;
		sprite.scale = scale;

		// The sprite collection made for the texture is moved under the same parent as the sprite.
		sprite.Collection.transform.parent = parent;
		
		return sprite;
	}
}
