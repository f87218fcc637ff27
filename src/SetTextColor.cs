/*
 * Tints a Text or TextMesh with pressedColor while an ancestor tk2dButton is held down. On release
 * or press it restores the color read at Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetTextColor : MonoBehaviour {
	public Color pressedColor;

	private Color originColor;

	private tk2dButton _button;

	private Text text;
	private TextMesh textMesh;
	// Use this for initialization
	void Awake () {
		text = GetComponent<Text>();
		textMesh = GetComponent<TextMesh>();
		
		originColor = GetColor();

		Transform temp = transform.parent;

		// Walks up from the parent until a tk2dButton is found, so one must exist somewhere above
		// this object.
		while(_button == null){
			_button = temp.GetComponent<tk2dButton>();
			temp = temp.parent;
		}

		_button.ButtonDownEvent += ButtonDownEvent;
		_button.ButtonUpEvent += ButtonUpEvent;
		_button.ButtonPressedEvent += ButtonPressedEvent;
	}

	private void ButtonDownEvent(tk2dButton source){
		SetColor(pressedColor);
	}

	private void ButtonUpEvent(tk2dButton source){
		SetColor(originColor);
	}

	private void ButtonPressedEvent(tk2dButton source){
		SetColor(originColor);
	}

	private Color GetColor(){
		// A Text component takes precedence over a TextMesh, and with neither, white is returned.
		if(text != null){
			return text.color;
		}
		if(textMesh != null){
			return textMesh.color;
		}

		return Color.white;
	}

	private void SetColor(Color color){
		if(text != null){
			text.color = color;
		} else if(textMesh != null) {
			textMesh.color = color;
		}
	}
}
