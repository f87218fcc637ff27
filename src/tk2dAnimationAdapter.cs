/*
 * Rebuilds a sprite or text mesh after per-frame changes, in the editor as well. For the sprite it
 * compares the last seen color and scale and calls Build when they differ. For the text mesh it
 * pushes textColor and textScale into the mesh and commits, so those public fields act as the
 * animated values.
 */
using UnityEngine;

[ExecuteInEditMode]
public class tk2dAnimationAdapter : MonoBehaviour {

	tk2dBaseSprite sprite;
	tk2dTextMesh textMesh;
	Color color = Color.white;
	Vector3 scale = Vector3.one;
	public Color textColor = Color.white;
	public Vector3 textScale = Vector3.one;

	void Start() {
		sprite = GetComponent<tk2dBaseSprite>();
		textMesh = GetComponent<tk2dTextMesh>();
		if(sprite != null)
		{
			color = sprite.color;
			scale = sprite.scale;
			sprite.Build();
		}
		if(textMesh != null)
		{
			textColor = textMesh.color;
			textScale = textMesh.scale;
			textMesh.Commit();
		}
	}

	void LateUpdate () {
		DoUpdate();
	}

	void DoUpdate() {
		if (sprite != null) {
			if (sprite.color != color || sprite.scale != scale)
			{
				color = sprite.color;
				scale = sprite.scale;
				sprite.Build();
			}
		}
		if (textMesh != null) {
			if (textMesh.color != textColor || textMesh.scale != textScale)
			{
				textMesh.color = textColor;
				textMesh.scale = textScale;
				textMesh.Commit();
			}
		}
	}
}
