using UnityEngine;

/// <summary>
/// Text box drawn with GUI; it finishes when the Complete button is pressed.
/// </summary>
public class InputKeyboard : InputBase {
	private bool _bComplete = false;

	public override void OpenInputEditor(string strGuideMsg = "")
	{
		Debug.Log ("OpenKeyboard");
		ShowEditor ();
	}

	public void ShowEditor()
	{
	}

	public override bool IsComplete()
	{
		return _bComplete;
	}
	public override void OnGUI(){
		// The 500-wide box is centred; for example, a width of 1920 gives x = 710.
		float x = Screen.width/2 -250;
		float y = 0;
		float width = 500;
		float height = 100;
		// The 100x100 button overlaps the right end of the box, at x + 400 and y = 0.
		if (GUI.Button (new Rect(x+width-100,y+height-100,100,100),"Complete")) {
			_bComplete = true;
		}
		_strInputText = GUI.TextArea(new Rect(x,y,width,height),_strInputText);
	}
}
