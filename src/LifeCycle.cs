/*
 * Reacts to app lifecycle events. Regaining focus, once native setup is done and the network is
 * online, asks billing for pending purchases. Leaving the app stops a running NoteGame. Returning
 * to the foreground in multiplayer marks the game lost, or stops its loading when no NoteGame
 * exists.
 */
using UnityEngine;

public class LifeCycle : MonoBehaviour {
	void OnApplicationFocus(bool focusStatus)
	{
		if( focusStatus == true && NativeManager.Instance.GetIsInit() ==true && CNetwork.I.IsOnline() == true)
		{
			NativeCall_Billing.Instance.GetPurchases ();
		}
	}

	void OnApplicationPause(bool pauseStatus)
	{
	}
	
	void OnApplicationQuit()
	{
	}

	public void onUserLeaveHint( string result )
	{
		NoteGame noteGame = GameObject.FindObjectOfType(typeof(NoteGame)) as NoteGame;
		
		if( noteGame != null )
		{
			noteGame.OnStop();
		}
	}
	
	public void applicationWillEnterForeground( string result )
	{
		if( UserInfo.I._eCurrGameMode != GAME_MODE.MULTI ) return;
		
		NoteGame noteGame = GameObject.FindObjectOfType(typeof(NoteGame)) as NoteGame;
		
		if( noteGame != null )
		{
			noteGame.SetMultiLose();
		}
		else
		{
			GameLoad gameLoad = GameObject.FindObjectOfType(typeof(GameLoad)) as GameLoad;
			
			if( gameLoad != null )
			{
				gameLoad.LoadStop();
			}
		}
	}
}
