/*
 * Lazily created singleton that sends Game Center commands for login, logout, leaderboards and
 * achievements through NativeManager.
 */
using UnityEngine;

public class NativeCall_GameCenter
{
	private static NativeCall_GameCenter _Instance = null;
	public static NativeCall_GameCenter Instance
	{
		get
		{
			if(_Instance == null) _Instance = new NativeCall_GameCenter();
			return _Instance;
		}
	}

	public void Login()
	{
		NativeManager.Instance.Call("gamecenter.login");
	}

	public void Logout()
	{
		NativeManager.Instance.Call("gamecenter.logout");
	}

	////////////////////////////////////////////////////////////////////////////
	public void ShowLeaderBoard()
	{
		NativeManager.Instance.Call("gamecenter.showLeaderBoardUI");
	}

	public void ShowAchievementUI()
	{
		NativeManager.Instance.Call("gamecenter.showAchievementUI");
	}
	
	public void SubmitScoreWinpoint( int score )
	{
		// Scores are not submitted while on the test server. Each submit sends a leaderboard ID
		// string and the score as text.
		if(CNetwork.I._bTestServer) return;
		NativeManager.Instance.Call("gamecenter.submitScore", "LEADERBOARD_ID_WINPOINT", score.ToString());
	}
	
	public void SubmitScoreBestScore( int score )
	{
		if(CNetwork.I._bTestServer) return;
		NativeManager.Instance.Call("gamecenter.submitScore", "LEADERBOARD_ID_ALLSCORE", score.ToString()); 
	}
	
	public void SubmitScoreTotalPlay( int score )
	{
		if(CNetwork.I._bTestServer) return;
		NativeManager.Instance.Call("gamecenter.submitScore", "LEADERBOARD_ID_PLAYMUSIC", score.ToString()); 
	}
	
	private void AchievementUnLock(string identifier)
	{ 
		if(identifier == null || identifier.Length <= 0) return;
	
		NativeManager.Instance.Call("gamecenter.achievementUnLock", identifier);
	}

	public void UnLockAchievement( int index )
	{
		// An unknown index returns with no effect. Otherwise the native unlock uses
		// achieve_aos_id, and the index is still marked cleared locally even when that ID is empty
		// and AchievementUnLock sends nothing.
		AchievementData pData = MyGameInfo.I.GetAchievementData(index);
		if(pData == null) { return; }
		
		AchievementUnLock(pData.achieve_aos_id);
		UserInfo.I.SetClearAchievement(index);
	}
}
