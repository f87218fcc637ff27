/*
 * Shows the two-player result, where index 0 of each array is the local player and index 1 the
 * opponent. Init fills names, win points, flags and tiers, then either starts at once or shows the
 * indicator until Update sees the opponent's score or a disconnect. A one-second count-up then
 * leads to the grade marks, the full-combo marks, the win/lose title and finally AllOver. AllOver
 * updates points and tier experience and enables the buttons and Escape. Rematch requests arrive
 * through Rematch and time out after ten seconds in Update.
 */
using UnityEngine;
using System;

public class MultiResult : MonoBehaviour
{
	public tk2dSprite musicSprite;
	public tk2dSprite titleSprite;
	public Animation titleAnimation;

	public tk2dSprite[] flagSprites;
	public TextMesh[] scoreTexts;

	public Animation[] gradeAnimations;
	public tk2dSprite[] gradeSprites;

	public Animation[] allComboAnimations;

	public TextMesh[] nickNameTexts;
	public TextMesh[] winPointTexts;
	public tk2dSprite[] tiersSprites;

	public GameObject changeTiersEffect;
	public GameObject lightObj;
	public GameObject winObj;
	public GameObject loseObj;

	public TextMesh waitText;

	public GameObject _goExit;
	public GameObject _goPlayAgain;
	public GameObject _goRank;

	/// <summary>
	/// Final scores for the count-up, indexed by USER_TYPE as cast in SetInfo.
	/// </summary>
	int[] _targetNums = new int[2];
	GAME_SCORE_GRADE[] _eGrade = new GAME_SCORE_GRADE[2];
	
	const float DELAY = 1.0f;
	
	bool _isWin;
	float _startTime;
	bool _isInit;
	bool _isOver;
	/// <summary>
	/// Set by Rematch("ask") and cleared by its ten-second timeout. While it is set, OnExit
	/// declines the rematch.
	/// </summary>
	bool _isRematchAsk;
	/// <summary>
	/// Read only by RematchWaitView, which times it out ten seconds after _askTime.
	/// </summary>
	bool _isRemathWait;
	bool _isDirectOver;
	/// <summary>
	/// Time of the last rematch request, shared by both timeouts.
	/// </summary>
	float _askTime;

	System.Diagnostics.Stopwatch sw;
	
	public void Init()
	{
		gameObject.SetActive(true);

		Defines.SetText( _goExit, MyGameInfo.I.GetText(1053));
		Defines.SetText( _goPlayAgain, MyGameInfo.I.GetText(1060));
		Defines.SetText( _goRank, MyGameInfo.I.GetText(1059));

		MusicNoteData stMNData = MyGameInfo.I.GetMusicNoteData(BRIVONOR.Singleton<UserInfo>.I._musicinfoCurrPlay._lCurrPlayMusicNoteID);
		MusicInfo stMusicInfo = BRIVONOR.Singleton<UserInfo>.I.GetMusicInfo(stMNData.music_id);
		musicSprite.SetSprite(stMusicInfo.GetFileName());	
		
		nickNameTexts[0].text = CNetwork.Instance._strNickName;
		nickNameTexts[1].text = BRIVONOR.Singleton<UserInfo>.I.enemyNickName;

		winPointTexts[0].text = MyGameInfo.I.GetText(1057) + " " + BRIVONOR.Singleton<UserInfo>.I.GetWinPoint();
		winPointTexts[1].text = MyGameInfo.I.GetText(1057) + " " + BRIVONOR.Singleton<UserInfo>.I.enemyWinPoint;

		flagSprites[0].SetSprite(BRIVONOR.Singleton<UserInfo>.I.nationName);
		flagSprites[1].SetSprite(BRIVONOR.Singleton<UserInfo>.I.enemyNationName);

		// The local tier comes from TiersInfo as a lowercased enum name. The opponent's tier is
		// already a sprite-name string.
		tiersSprites[0].SetSprite(BRIVONOR.Singleton<TiersInfo>.I.GetTires().ToString().ToLower());
		tiersSprites[1].SetSprite(BRIVONOR.Singleton<UserInfo>.I.enemyTiers);

		// Results are shown at once when the opponent's score is known or the opponent has
		// disconnected; otherwise the indicator stays up until Update sees either.
		if( BRIVONOR.Singleton<UserInfo>.I.isEnemyDisconnect ||
		    BRIVONOR.Singleton<UserInfo>.I.isGetEnemyResult )
		{
			SetInfo();
		}
		else
		{
			Indicator.Instance.Show(true);
		}
	}

	void SetInfo()
	{
		// Both scores are graded against the same song's note level, so the grades are comparable.
		MusicNoteData stMNData = MyGameInfo.I.GetMusicNoteData(BRIVONOR.Singleton<UserInfo>.I._musicinfoCurrPlay._lCurrPlayMusicNoteID);

		// my
		int score = BRIVONOR.Singleton<UserInfo>.I.my_Result_Info.totalScore;
		byte grade = BRIVONOR.Singleton<UserInfo>.I.GetGradeByScore(score, stMNData.note_level);
		SetInfo( score, grade, USER_TYPE.ME );

		// enemy
		score = BRIVONOR.Singleton<UserInfo>.I.enemyScore;
		grade = BRIVONOR.Singleton<UserInfo>.I.GetGradeByScore(score, stMNData.note_level);
		SetInfo( score, grade, USER_TYPE.ENEMY );
		
		// Setting this ends the polling in Update and lets Progress start.
		_isInit = true;
	}

	void SetInfo(int score, byte grade, USER_TYPE userType)
	{
		_eGrade[(int)userType] = (GAME_SCORE_GRADE)grade;
		
		_targetNums[(int)userType] = score;

		// Each call restarts the count-up and plays the score sound. The opponent's call comes
		// last, so it sets the shared start time.
		_startTime = Time.time;
		EffectSound.Instance.PlayEffectSound(SOUND_INDEX.RESULT_SCORE);
	}
	
	void Update()
	{
		// Polled every frame until SetInfo sets _isInit, so the results are built once, whichever
		// of the two flags arrives first.
		if( !_isInit && ( BRIVONOR.Singleton<UserInfo>.I.isGetEnemyResult || BRIVONOR.Singleton<UserInfo>.I.isEnemyDisconnect ) )
		{
			Indicator.Instance.Hide();
			SetInfo();
		}

		Progress();
		RematchAskView();
		RematchWaitView();

		//GetKeyDown Esc && back
		if( Input.GetKeyDown(KeyCode.Escape) )
		{
			if( Indicator.I.CheckView() )
				return;
			
			if( PopupManager.I.CheckPopup() )
				PopupManager.I.RemoveCurPopup();
			else if( _isDirectOver )
				OnExit();
		}
	}

	void RematchWaitView()
	{
		if( !_isRemathWait ) return;
		// Counts whole seconds since the request. At 10 the wait gives up, leaves the room and
		// starts a quick game instead.
		int nTempSec = (int)(Time.time - _askTime);
		if( nTempSec >= 10)
		{
			_isRemathWait = false;
			NativeCall_MultiPlay.Instance.leaveRoom();
			NativeCall_MultiPlay.Instance.startQuickGame();
		}
	}

	void RematchAskView()
	{
		if( !_isRematchAsk ) return;
		int iTimePass = (int)(Time.time - _askTime);
		// Countdown shown after the prompt text. For example, 3.7 s after the request it shows 7.
		int iTimeRemain = 10 - iTimePass;
		waitText.text = MyGameInfo.I.GetText(1069)+ iTimeRemain;
		// On timeout the prompt is cleared and the room is left, without sending a deny message.
		if( iTimePass >= 10 )
		{
			waitText.text = string.Empty;
			NativeCall_MultiPlay.Instance.leaveRoom();
			_isRematchAsk = false;
		}
	}
	
	void Progress()
	{
		// Idle until both results are known; _isOver keeps the end step from running twice.
		if( _isOver == true || _isInit == false )	return;
		
		if( Time.time - _startTime >= DELAY )
		{
			SetText(1.0f);
			
			_isOver = true;
			OnProgressOver();
			return;
		}
		
		// Elapsed fraction of DELAY, applied to both scores alike.
		float progress = ( Time.time - _startTime ) / DELAY;
		
		SetText(progress);
	}
	
	void SetText(float progress)
	{
		for( int i=0;i<scoreTexts.Length;i++)
		{
			scoreTexts[i].text = MyGameInfo.I.GetCommaNum((int)(_targetNums[i] * progress));
		}
	}
	
	void OnProgressOver()
	{
		string img = Defines.GetImgNameGrade( _eGrade[0] );
		if( !string.IsNullOrEmpty(img) )
		{
			gradeSprites[0].gameObject.SetActive(true);
			gradeSprites[0].SetSprite(img);
		}
		// My grade animation plays without a callback. The opponent's animation drives the next
		// step, so it sets the pace for both.
		gradeAnimations[0].Play();
		
		
		img = Defines.GetImgNameGrade( _eGrade[1] );
		if( !string.IsNullOrEmpty(img) )
		{
			gradeSprites[1].gameObject.SetActive(true);
			gradeSprites[1].SetSprite(img);
		}
		
		EffectMgr.Instance.Play( gradeAnimations[1], OnGradeAniOver );
	}
	
	void OnGradeAniOver()
	{	
		EffectSound.Instance.PlayEffectSound(SOUND_INDEX.RESULT_MARKER);

		// A MISS count of zero marks a full combo. Neither side full: straight to the title. Both
		// full: both marks, my animation drives the callback. Only mine: my mark. Otherwise the
		// opponent's mark.
		if(BRIVONOR.Singleton<UserInfo>.I.my_Result_Info.judgement[(int)JUDGE_GRADE.MISS] > 0 && 
		   !BRIVONOR.Singleton<UserInfo>.I.isEnemyAllCombo)
		{
			SetTitle();
		}
		else if(BRIVONOR.Singleton<UserInfo>.I.my_Result_Info.judgement[(int)JUDGE_GRADE.MISS] == 0 &&
		        BRIVONOR.Singleton<UserInfo>.I.isEnemyAllCombo)
		{
			allComboAnimations[0].gameObject.SetActive(true);
			EffectMgr.Instance.Play( allComboAnimations[0], OnAllComboAniOver );
			allComboAnimations[1].gameObject.SetActive(true);
			allComboAnimations[1].Play();
		}
		else if(BRIVONOR.Singleton<UserInfo>.I.my_Result_Info.judgement[(int)JUDGE_GRADE.MISS] == 0)
		{
			allComboAnimations[0].gameObject.SetActive(true);
			EffectMgr.Instance.Play( allComboAnimations[0], OnAllComboAniOver );
		}
		else
		{
			allComboAnimations[1].gameObject.SetActive(true);
			EffectMgr.Instance.Play( allComboAnimations[1], OnAllComboAniOver );
		}
	}
	
	void OnAllComboAniOver()
	{
		EffectSound.Instance.PlayEffectSound(SOUND_INDEX.RESULT_MARKER);
		SetTitle();
	}

	void SetTitle()
	{
		// A tie counts as a win for the local player.
		_isWin = BRIVONOR.Singleton<UserInfo>.I.my_Result_Info.totalScore >= BRIVONOR.Singleton<UserInfo>.I.enemyScore;
		string img = _isWin ? "win" : "lose";
		titleSprite.SetSprite(img);
		
		winObj.SetActive(true);
		loseObj.SetActive(true);
		// On a win, the win marker moves to x -330 and the lose marker to 330, the light turns on
		// and this object's sprite is mirrored. On a loss, the markers swap and the sprite scale
		// is restored.
		if( img == "win" )
		{
			Vector3 pos = winObj.transform.localPosition;
			pos.x = -330;
			winObj.transform.localPosition = pos;
			
			pos = loseObj.transform.localPosition;
			pos.x = 330;
			loseObj.transform.localPosition = pos;
			lightObj.SetActive(true);
			
			GetComponent<tk2dSprite>().scale = new Vector3(-1,1,1);
			
			// The "(+1)" is for display only; the stored point is added later in SetPoint.
			winPointTexts[0].text = MyGameInfo.I.GetText(1057) + " " + BRIVONOR.Singleton<UserInfo>.I.GetWinPoint() + "(+1)";
		}
		else
		{
			Vector3 pos = winObj.transform.localPosition;
			pos.x = 330;
			winObj.transform.localPosition = pos;
			
			pos = loseObj.transform.localPosition;
			pos.x = -330;
			loseObj.transform.localPosition = pos;
			
			GetComponent<tk2dSprite>().scale = new Vector3(1,1,1);
			
			winPointTexts[1].text = MyGameInfo.I.GetText(1057) + " " + BRIVONOR.Singleton<UserInfo>.I.enemyWinPoint + "(+1)";
		}
		
		titleSprite.gameObject.SetActive(true);	
		EffectMgr.Instance.Play( titleAnimation, OnTitleAniOver );
	}

	void SetPoint()
	{
		// set point of my
		if( _isWin )
		{	
			BRIVONOR.Singleton<UserInfo>.I.SetWinPoint(BRIVONOR.Singleton<UserInfo>.I.GetWinPoint() + 1);

			NativeCall_MultiPlay.MATCHGROUP eMatchGroup = NativeCall_MultiPlay.Instance.GetMatchGroup();
			// A win adds tier experience by match group: 1 for easy, 3 for normal and 5 for hard.
			// Any other group adds none.
			if( eMatchGroup == NativeCall_MultiPlay.MATCHGROUP.EASY )
			{
				BRIVONOR.Singleton<TiersInfo>.I.SetTiersExp(BRIVONOR.Singleton<TiersInfo>.I.GetTiersExp() + 1);
			}
			else if( eMatchGroup == NativeCall_MultiPlay.MATCHGROUP.NORMAL )
			{
				BRIVONOR.Singleton<TiersInfo>.I.SetTiersExp(BRIVONOR.Singleton<TiersInfo>.I.GetTiersExp() + 3);
			}
			else if( eMatchGroup == NativeCall_MultiPlay.MATCHGROUP.HARD )
			{
				BRIVONOR.Singleton<TiersInfo>.I.SetTiersExp(BRIVONOR.Singleton<TiersInfo>.I.GetTiersExp() + 5);
			}
		}
		else
		{	
			BRIVONOR.Singleton<UserInfo>.I.SetLosePoint(BRIVONOR.Singleton<UserInfo>.I.GetLosePoint() + 1);

			// A loss removes one experience point but never goes below zero, so 0 stays 0.
			if( BRIVONOR.Singleton<TiersInfo>.I.GetTiersExp() > 0 )
			{
				BRIVONOR.Singleton<TiersInfo>.I.SetTiersExp(BRIVONOR.Singleton<TiersInfo>.I.GetTiersExp() - 1);
			}
		}
	}

	void ShowChangeTiersEffect()
	{
		// Compares against myOldTiers after SetPoint has changed experience, so this must run
		// after SetPoint.
		if( BRIVONOR.Singleton<UserInfo>.I.myOldTiers != BRIVONOR.Singleton<TiersInfo>.I.GetTires() )
		{
			tiersSprites[0].SetSprite(BRIVONOR.Singleton<TiersInfo>.I.GetTires().ToString().ToLower());
			changeTiersEffect.SetActive(true);
		}
	}

	void OnTitleAniOver()
	{
		EffectSound.Instance.PlayEffectSound(SOUND_INDEX.RESULT_MARKER);

		winObj.SetActive(true);
		loseObj.SetActive(true);
		AllOver();
	}
	
	void AllOver()
	{
		ButtonActive();
		// SetPoint must come before ShowChangeTiersEffect and before the leaderboard submission,
		// which reads the raised win point.
		SetPoint();

		ShowChangeTiersEffect();

		// win 일때만 업로드
		if( _isWin == true )
		{
			// Only wins submit the win point and may ask for a review.
			NativeCall_GameCenter.Instance.SubmitScoreWinpoint(BRIVONOR.Singleton<UserInfo>.I.GetWinPoint());
			if( BRIVONOR.Singleton<UserInfo>.I.CheckReview() )
				PopupManager.I.OpenPopup(80);
		}
		
		_isDirectOver = true;	
		CheckAchievement();
	}

	public void ButtonActive()
	{
		_goExit.SetActive(true);
		_goPlayAgain.SetActive(true);
		_goRank.SetActive(true);
	}

	void CheckAchievement()
	{
		AchievementBase achievement = AchievementBase.create(AchievementBase.AC_TYPE.MULTI);
		achievement.Execute ();
	}
	
	void OnExit()
	{
		// A pending rematch request is declined before the room is left.
		if( _isRematchAsk == true )
		{
			NativeCall_MultiPlay.Instance.sendMessage("Rematch|Deny");
		}
			
		NativeCall_MultiPlay.Instance.leaveRoom();

		MainSystemManager.I.MoveScene(MainSystemManager.PREFAB_INDEX.ALBUM);
	}
	
	void OnPlayAgain()
	{
		NativeCall_MultiPlay.Instance.leaveRoom();

		MainSystemManager.I.MoveScene(MainSystemManager.PREFAB_INDEX.ALBUM);
		// Looks up the album instance by its clone name right after the scene move, so multiplayer
		// matching can start from it.
		GameObject albumObj = GameObject.Find("Album(Clone)");
		Album album = albumObj.GetComponent<Album>();
		album.OnMultiPlay();
	}

	void OnRank()
	{
		NativeCall_GameCenter.Instance.ShowLeaderBoard();
	}

	/// <summary>
	/// Handles rematch messages. "ask" starts the ten-second prompt, "Agree" starts the game and
	/// hides the indicator, and "Deny" starts a quick game instead. The comparisons are
	/// case-sensitive, and any other string is ignored.
	/// </summary>
	public void Rematch(string state)
	{
		// 받는것
		if( state == "ask" )
		{
			_isRematchAsk = true;
			_askTime = Time.time;
		}
		// 보낸 사람이 받는다.
		else if( state == "Agree" )
		{
			MultiPlayAction.Instance.StartGame(null);
			Indicator.Instance.Hide();
		}
		else if( state == "Deny" )
		{
			NativeCall_MultiPlay.Instance.startQuickGame();
		}
	}
}
