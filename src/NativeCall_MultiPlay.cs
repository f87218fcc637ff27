/*
 * Wraps the native multiplayer commands in one lazily created instance. The instance keeps the
 * chosen match group and sends it as an int when a quick game starts. Messages and room leaving
 * are forwarded only while UserInfo.I.isEnemyDisconnect is false.
 */
using UnityEngine;
using BRIVONOR;

public class NativeCall_MultiPlay
{

	static NativeCall_MultiPlay _Instance = null;
	public static NativeCall_MultiPlay Instance
	{
		get
		{	
			if(_Instance == null)
			{
				_Instance = new NativeCall_MultiPlay();
			}
			
			return _Instance;
		}
	}

	private MATCHGROUP	match_group;
	public enum MATCHGROUP
	{
		NON,
		EASY,
		NORMAL,
		HARD,
	}
	public void SetMatchGroup( MATCHGROUP group )
	{
		match_group = group;
	}
	public MATCHGROUP GetMatchGroup()
	{
		return match_group;
	}

	public void startQuickGame()
	{
		// The enum's position is what gets sent, so NORMAL arrives as 2 and NON as 0.
		NativeManager.Instance.Call("multiplay.startQuickGame", (int)GetMatchGroup() );

		NativeCall_GoogleAnalytics.Instance.SetEventMultyPlay();
	}

	public void sendMessage(string msg)
	{
		if (UserInfo.I.isEnemyDisconnect)
			return;

		NativeManager.Instance.Call("multiplay.sendMessage", msg);
	}

	public void leaveRoom()
	{
		if (UserInfo.I.isEnemyDisconnect)
			return;

		NativeManager.Instance.Call("multiplay.leaveRoom");
		UserInfo.I.isEnemyDisconnect = true;
	}

}
