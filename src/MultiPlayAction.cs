/*
 * Runs a two-player match over a native multiplayer bridge. StartGame(string) resets the enemy
 * flags and sends this player's profile with a random number. MessageReceived splits
 * pipe-delimited replies and compares the two random numbers to decide which side picks the song
 * and sends NoteId. Both sides then call StartGame(), which either spends a disc and loads the
 * game or asks CNetwork for a multiplay request. Later messages fill shared UserInfo fields for
 * load state, live score, result, rematch and disconnect.
 */
using UnityEngine;

public class MultiPlayAction : MonoBehaviour 
{
	static MultiPlayAction _instance;
	public static MultiPlayAction Instance
	{
		get{ return _instance; }
	}

	private NoteGame _noteGame;

	void Awake( )
	{
		_instance = this;
	}

	public void Error(string msg)
	{
	}

	public void WaitGame()
	{
		Indicator.Instance.Hide ();
	}

	/// <summary>
	/// Clears the enemy flags before any reply arrives, so values from a previous match are not
	/// read; msg is ignored.
	/// </summary>
	public void StartGame(string msg)
	{

		Indicator.I.Show (true);

		UserInfo.I.isEnemyAllCombo = false;
		UserInfo.I.isGetEnemyResult = false;
		UserInfo.I.isEnemyDisconnect = false;
		UserInfo.I.isEnemyLoadComplete = false;

		UserInfo.I._eCurrGameMode = GAME_MODE.MULTI;

		// The integer overload excludes the upper bound, so the value is 0 to 999.
		UserInfo.I.hostRandomNum = UnityEngine.Random.Range (0, 1000);

		// The field order here must match the indices MessageReceived reads: 1 nickname, 2 random
		// number, 3 win points, 4 player ID, 5 nation, 6 tier.
		NativeCall_MultiPlay.Instance.sendMessage( "UserInfo|" + CNetwork.I._strNickName + 
		                                          "|" + UserInfo.I.hostRandomNum.ToString () + 
		                                          "|" + UserInfo.I.GetWinPoint () + 
		                                          "|" + CNetwork.I._strPlayerID + 
		                                          "|" + UserInfo.I.nationName +
		                                          "|" + TiersInfo.I.GetTires().ToString().ToLower()
		                                          );
	}

	public void MessageReceived(string msg)
	{
		string[] temp_message = msg.Split('|');

		string strLog = "call from ";
		for (int i = 0; i < temp_message.Length; i++)
		{
			strLog = strLog + " , " + temp_message[i];
		}

		Debug.LogError (strLog);
		if (temp_message[0] == "UserInfo")
		{
			// When the received player ID equals this player's own ID, the room is left instead of
			// starting a match.
			if(CNetwork.I._strPlayerID == temp_message[4] )
			{
				NativeCall_MultiPlay.Instance.leaveRoom ();
				PopupManager.I.OpenPopup (POPUP.ME_CONNECTED);
			}
			else
			{
				UserInfo.I.enemyNickName = temp_message[1];
				int randomNum = int.Parse( temp_message[2] );
				UserInfo.I.enemyWinPoint = int.Parse (temp_message[3]);
				UserInfo.I.enemyNationName = temp_message[5];

				// Reading index 6 throws when fewer than seven fields arrived, and the tier then
				// falls back to the default.
				try
				{
					UserInfo.I.enemyTiers = temp_message[6];
				}
				catch(System.Exception)
				{
					UserInfo.I.enemyTiers = "bronz_three";
				}
				
				// On a tie, both sides roll again and resend. With 700 against 300, this side
				// chooses the note, and the other side waits for NoteId.
				if(UserInfo.I.hostRandomNum == randomNum)
				{
					StartGame(null);
				}
				else if(UserInfo.I.hostRandomNum > randomNum)
				{
					MusicNoteData noteData = MyGameInfo.Instance.GetRandomMusicNoteData_BaseMusic();

					if(noteData.diff_type == 0)
                 		Debug.LogError("3KEY_NOT_EXIST");

					NativeCall_MultiPlay.Instance.sendMessage( "NoteId|" + noteData.id );

					UserInfo.I._musicinfoCurrPlay = UserInfo.I.GetMusicInfo(noteData.music_id);

					UserInfo.I._musicinfoCurrPlay._lCurrPlayMusicNoteID = noteData.id;
					StartGame();
				}
			}
		}
		else if(temp_message[0] == "NoteId")
		{
			int id = int.Parse (temp_message[1]);
			MusicNoteData noteData = MyGameInfo.I.GetMusicNoteData(id);
			UserInfo.I._musicinfoCurrPlay = UserInfo.I.GetMusicInfo( noteData.music_id );
			UserInfo.I._musicinfoCurrPlay._lCurrPlayMusicNoteID = noteData.id;
			StartGame();
		}
		else if (temp_message[0] == "LoadCompelete")
		{
			UserInfo.I.isEnemyLoadComplete = true;
			Debug.LogError("call from LoadComplete" + UserInfo.I.isEnemyLoadComplete);
		}
		else if (temp_message[0] == "Score")
		{
			// The NoteGame is found lazily by its clone name, and any score that arrives before it
			// exists is dropped.
			if (_noteGame == null)
			{
				GameObject noteGame = GameObject.Find ("NoteGame(Clone)");
				if (noteGame != null)
					_noteGame = noteGame.GetComponent<NoteGame> ();
			}

			if(_noteGame == null )
				return;

			int score = int.Parse (temp_message[1]);

			_noteGame.SetEnemyScore( score );
			UserInfo.I.enemyScore = score;
		}
		else if (temp_message[0] == "Result")
		{
			UserInfo.I.enemyScore = int.Parse (temp_message[1]);
			UserInfo.I.isEnemyAllCombo = bool.Parse(temp_message[2]);
			UserInfo.I.isGetEnemyResult = true;
		}
		else if ( temp_message[0] == "Rematch")
		{
			GameObject result = GameObject.Find ("Result(Clone)");
			MultiResult multiResult = result == null ? null : result.transform.FindChild("MultiResult").GetComponent<MultiResult>();

			if ( multiResult != null )
			{
				multiResult.Rematch(temp_message[1]);
			}
		}
	}

	public void StartGame()
	{

		if( UserInfo.I.MultiPlayIsDisc())
		{
			UserInfo.I.UseDisc();

			UserInfo.I.SetMultiPlayDate( System.DateTime.Now.ToShortDateString() );
			UserInfo.I.SetDiscPlayCount(UserInfo.I.GetDiscPlayCount() + 1);

			MainSystemManager.ChangePrefab(MainSystemManager.PREFAB_INDEX.GAMELOAD);
			Indicator.I.Hide();
		}
		else
		{
			CNetwork.I.ReqMultiPlay(UserInfo.I.GetAccountID());
		}
	}

	public void DisconnectedFromRoom(string msg)
	{
		UserInfo.I.isEnemyDisconnect = true;
	}

	public void LeaveGame()
	{

	}
}
