/*
 * Base for text input sources: subclasses override OpenInputEditor, IsComplete and OnGUI and fill
 * _strInputText, which callers read through GetInputText. CreateInput picks the subclass from an
 * E_InputType.
 */
using UnityEngine;

public class InputBase {
	protected string _strInputText = string.Empty;

	private void Init(){
		_strInputText = string.Empty;
	}
	void Update () {
		
	}
	public virtual void OpenInputEditor(string strGuideMsg = "")
	{
		
	}
	public virtual bool IsComplete()
	{
		return false;
	}
	public string GetInputText()
	{
		return _strInputText;
	} 

	public virtual void OnGUI(){
		
	}

	public static InputBase CreateInput(E_InputType eInputType)
	{
		Debug.Log ("CreateInput");
		InputBase input = null;
		switch (eInputType) {
		case E_InputType.TOUCH_SREEN:
			Debug.Log ("CreateInput:E_InputType.TOUCH_SREEN");
            input = new InputTouchScreen();
			break;
		case E_InputType.KEYBOARD:
			Debug.Log ("CreateInput:E_InputType.KEYBOARD");
            input = new InputKeyboard();
			break;
		// Any value other than TOUCH_SREEN, including unlisted ones, yields a keyboard input.
		default:
			Debug.Log ("CreateInput:default");
            input = new InputKeyboard();
			break;
		}
		return input;
	}
}
