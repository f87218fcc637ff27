/*
 * On Start, stores the play record, switches to the result music, counts the play and clears the
 * used-item list. It then hands off to the multiplayer or single-player result screen depending on
 * the game mode. Single play also raises the saved best score only when it is strictly beaten, and
 * sends the score to the server only when online and above zero.
 */
using UnityEngine;

public class GameResult : MonoBehaviour
{
	public AlbumResult albumResult;
	public MultiResult multiResult;

	void Start()
	{
		MusicNoteData stMusicNoteData = MyGameInfo.I.GetMusicNoteData(BRIVONOR.Singleton<UserInfo>.I._musicinfoCurrPlay._lCurrPlayMusicNoteID);
		BRIVONOR.Singleton<UserInfo>.I.SetRecord(stMusicNoteData.id, BRIVONOR.Singleton<UserInfo>.I.my_Result_Info.totalScore);
		// bgm change
		BGM.Instance.Play(BGM_INDEX.RESULT);
		// play count add
		BRIVONOR.Singleton<UserInfo>.I.playCount++;
		// listUseItem clear
		BRIVONOR.Singleton<UserInfo>.I._listUsedItem.Clear();

		if( BRIVONOR.Singleton<UserInfo>.I._eCurrGameMode == GAME_MODE.MULTI )
		{
			multiResult.Init();
		}
		else
		{
			// The note ID is cast to int for the best-score and server calls.
			int iCurrPlayMusicNoteID = (int)BRIVONOR.Singleton<UserInfo>.I._musicinfoCurrPlay._lCurrPlayMusicNoteID;
			albumResult.Init();

			//최고 점수 갱신 조건 확인 및 갱신 
			if( BRIVONOR.Singleton<UserInfo>.I.my_Result_Info.totalScore > BRIVONOR.Singleton<UserInfo>.I.GetBestScore(iCurrPlayMusicNoteID) )
				BRIVONOR.Singleton<UserInfo>.I.SetBestScore(iCurrPlayMusicNoteID, BRIVONOR.Singleton<UserInfo>.I.my_Result_Info.totalScore );

			if( CNetwork.I.IsOnline() == true && BRIVONOR.Singleton<UserInfo>.I.my_Result_Info.totalScore > 0 )
			{
				CNetwork.I.ReqScoreUpdate( BRIVONOR.Singleton<UserInfo>.I.GetNickName(), BRIVONOR.Singleton<UserInfo>.I.GetAccountID(), iCurrPlayMusicNoteID, BRIVONOR.Singleton<UserInfo>.I.my_Result_Info.totalScore, BRIVONOR.Singleton<UserInfo>.I.nationName );
			}

		}
	}

	void OnMoreGame()
	{
		NativeCall_Velrovo.Instance.CallHome();
	}

}
