// Stand-in for 2D Toolkit's UI parts (tk2dButton, tk2dUIScrollableArea, tk2dTextMesh, tk2dSpriteAnimator): they keep their values and events, nothing is drawn.
using UnityEngine;

public class tk2dButton : MonoBehaviour
{
	public delegate void ButtonHandler(tk2dButton source);

	public event ButtonHandler ButtonDownEvent;
	public event ButtonHandler ButtonUpEvent;
	public event ButtonHandler ButtonPressedEvent;

	public int messageIndex;

	public string buttonDownSprite = string.Empty;
	public string buttonUpSprite = string.Empty;
	public string buttonPressedSprite = string.Empty;

	// The sprite names are looked up when drawn; nothing to look up here.
	public void UpdateSpriteIds()
	{
	}
}

public class tk2dUIScrollableArea : MonoBehaviour
{
	public GameObject contentContainer;

	float _fContentLength;
	public float ContentLength
	{
		get { return _fContentLength; }
		set { _fContentLength = value; }
	}
}

public class tk2dTextMesh : MonoBehaviour
{
	public string text = string.Empty;
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;

	public void Commit()
	{
	}
}

public class tk2dSpriteAnimator : MonoBehaviour
{
	public void Play()
	{
	}

	public void Stop()
	{
	}

	public virtual void LateUpdate() { }

	// Frames are drawn nowhere; the clip keeps playing until stopped.
	public void UpdateAnimation(float deltaTime)
	{
	}
}
