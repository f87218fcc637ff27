/*
 * Handles the native Facebook login result: "true" opens popup 88, "cancel" does nothing, and any
 * other string opens popup 1.
 */
using UnityEngine;

public class FaceBookAction : MonoBehaviour
{
	public void loginCallback( string msg )
	{
		if(msg.Equals("true"))
		{
			PopupManager.I.OpenPopup(88);
		}
		else if(msg.Equals("cancel"))
		{
			// 아무런 동작을 하지 않는다.
		}
		else
		{
			PopupManager.I.OpenPopup(1);
		}
	}
	
	public void screenshotPostDialogCallback( string result )
	{
	}
}
