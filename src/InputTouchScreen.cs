/*
 * Reads text from the on-screen keyboard. OpenInputEditor must run before IsComplete, which copies
 * the keyboard's text into _strInputText on each poll and reports whether input is done.
 */
using UnityEngine;

public class InputTouchScreen : InputBase {
	private TouchScreenKeyboard _touchKeyboard;

	public override void OpenInputEditor(string strGuideMsg = "")
	{
		Debug.Log ("Log : InputTouchScreen::OpenInputEditor()");
		Debug.LogWarning ("Warning : InputTouchScreen::OpenInputEditor()");
		Debug.LogError ("Error : InputTouchScreen::OpenInputEditor()");
		_touchKeyboard = TouchScreenKeyboard.Open("", TouchScreenKeyboardType.Default,false,false,false,false,strGuideMsg);
	}

	public override bool IsComplete()
	{
		_strInputText = _touchKeyboard.text;
		return _touchKeyboard.done;
	}
}
