/*
 * Sets the same string on a main Text (texts[0]) and, when isShadowView is true, on a shadow Text
 * (texts[1]) placed at _shadowPos.
 */
using UnityEngine;

public class ShadowText : MonoBehaviour {

	public Color TextColor;
	public Color ShadowColor;
	public string text;
	public Vector3 shadowPos;

	public UnityEngine.UI.Text[] texts;
	
	void Start () {

	}

	public void SetShadowText(Color _textColor, Color _shadowColor, string _text, Vector3 _shadowPos, bool isShadowView)
	{
		texts[0].color = _textColor;
		texts[0].text = _text;


		if(!isShadowView)
			return;

		texts[1].color = _shadowColor;
		texts[1].text = _text;

		// z is forced to 1 whatever the caller passed.
		_shadowPos.z = 1;

		texts[1].transform.localPosition = _shadowPos;
	}
}
