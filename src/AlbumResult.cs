/*
 * Shows the single-player result screen after a cleared song. Init fills the labels, swaps the
 * judgement materials for the equipped skin, grades the score and calls SetInfo, which arms a
 * one-second count-up that Update advances through Progress. When the count-up ends, a callback
 * chain runs: the grade animation, then the full-combo animation only when there were no misses,
 * then AllOver. AllOver may open one popup, reveals the buttons, runs achievements and submits the
 * score. _isDirectOver stays false until AllOver, so Escape cannot leave the screen mid-animation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AlbumResult : MonoBehaviour
{
	public Music music;
	public PopupBuyMusic _popupBuyMusic;
	public TextMesh maxComboText;
	public FacebookBoastPopup facebookBoastPopup;
	public GameObject logoObject;

	public ImageNumber scoreNumber;
	public tk2dSprite titleSprite;

	public TextMesh[] texts;

	const float DELAY = 1.0f;

	public Animation gradeAnimation;
	public tk2dSprite gradeSprite;

	public Animation allComboAnimation;
	public GameObject _goExit;
	public GameObject _goPlayAgain;
	public GameObject _goFacebook;

	public GameObject _goStartAni;

	/// <summary>
	/// Final values the count-up moves toward. Index 0 is the score, 1 to 5 are the five judgement
	/// counts and 6 is the max combo.
	/// </summary>
	int[] _targetNums;
	float _startTime;
	float _curTime;
	bool _isOver;
	bool _isInit;
	int[] _iResultItemCount = new int[2];

	/// <summary>
	/// Set only at the end of AllOver. Until then Escape can close popups but cannot exit the
	/// screen.
	/// </summary>
	bool _isDirectOver;

	GAME_SCORE_GRADE _eGrade;

	public GameObject[] _judgeObject;
	
	public void Init()
	{
		BRIVONOR.Singleton<UserInfo>.I._isShowPackagePopup = true;
		this.gameObject.SetActive(true);
		maxComboText.text = MyGameInfo.I.GetText(1071);
		MusicNoteData stMusicNoteData = MyGameInfo.I.GetMusicNoteData(BRIVONOR.Singleton<UserInfo>.I._musicinfoCurrPlay._lCurrPlayMusicNoteID);
		music.Init( new Vector3(-419f, 75f, 1f), new Vector3(0.93f,0.93f,1.0f),stMusicNoteData);
		// Sized from texts, but SetInfo writes indices 0 to 6, so texts needs at least seven
		// entries.
		_targetNums = new int[texts.Length];
		titleSprite.SetSprite("result_clear");

		Defines.SetText( _goExit,MyGameInfo.I.GetText(1053));
		Defines.SetText( _goPlayAgain, MyGameInfo.I.GetText(1051));
		Defines.SetText( _goFacebook, MyGameInfo.I.GetText(1018));
		
		// When the skin table has entry 1, a copy of that prefab is created inactive under this
		// object. It is used only to borrow the material of each judgementN/text particle renderer
		// for _judgeObject[N], then destroyed. Without the entry, the default materials stay.
		Object obj = null;
		if( BRIVONOR.Singleton<UserInfo>.I.dicSkin.TryGetValue(1, out obj) )
		{
			GameObject spriteObj = (GameObject)Instantiate(obj);
			spriteObj.transform.parent = this.transform;
			spriteObj.SetActive(false);
			for( int i=0;i<_judgeObject.Length;i++)
			{
				_judgeObject[i].renderer.material = spriteObj.transform.FindChild("judgement"+i+"/text").GetComponent<ParticleSystem>().renderer.material;
			}
			Destroy(spriteObj);
		}	

		int iScore = BRIVONOR.Singleton<UserInfo>.I.my_Result_Info.totalScore;
		int iLevel = stMusicNoteData.note_level;
		// SetInfo must run after _targetNums is allocated above, because it fills that array and
		// starts the timer.
		SetInfo(iScore, BRIVONOR.Singleton<UserInfo>.I.GetGradeByScore(iScore,iLevel ));

		// analytics
		MusicInfo musicInfo = BRIVONOR.Singleton<UserInfo>.I.GetMusicInfo(stMusicNoteData.music_id);
		BRIVONOR.Singleton<UserInfo>.I.AddPlayedMusic(stMusicNoteData.music_id);

		AchievementGrade achievementGrade = new AchievementGrade();
		achievementGrade.SetMyGradeCount( _eGrade );
		
		NativeCall_GoogleAnalytics.Instance.SetEventResultGame(musicInfo.GetTitle(), _eGrade.ToString(), true);
	}

	void SetInfo(int score, byte grade)
	{
		_eGrade = (GAME_SCORE_GRADE)grade;
		
		_targetNums[0] = score;
		_targetNums[1] = BRIVONOR.Singleton<UserInfo>.I.my_Result_Info.judgement[0];
		_targetNums[2] = BRIVONOR.Singleton<UserInfo>.I.my_Result_Info.judgement[1];
		_targetNums[3] = BRIVONOR.Singleton<UserInfo>.I.my_Result_Info.judgement[2];
		_targetNums[4] = BRIVONOR.Singleton<UserInfo>.I.my_Result_Info.judgement[3];
		_targetNums[5] = BRIVONOR.Singleton<UserInfo>.I.my_Result_Info.judgement[4];
		_targetNums[6] = BRIVONOR.Singleton<UserInfo>.I.my_Result_Info.maxCombo;
		
		_isInit = true;
		// Start of the count-up. Progress measures elapsed time against this value.
		_startTime = Time.time;
		EffectSound.Instance.PlayEffectSound(SOUND_INDEX.RESULT_SCORE);
	}
	
	void Update()
	{
		Progress();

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

	void Progress()
	{
		// Nothing runs before SetInfo. After the final frame, _isOver keeps OnProgressOver from
		// firing again.
		if( _isOver == true || _isInit == false )	return;

		// Once DELAY has passed, the exact targets are shown, so the last frame never stops short
		// because of truncation.
		if( Time.time - _startTime >= DELAY )
		{
			SetText(1.0f);

			_isOver = true;
			OnProgressOver();

			return;
		}

		// Fraction of DELAY that has elapsed. For example, 0.25 s after the start gives 0.25, so a
		// score of 80000 reads 20000.
		float progress = ( Time.time - _startTime ) / DELAY;

		SetText(progress);
	}

	void OnProgressOver()
	{
		string img = Defines.GetImgNameGrade( _eGrade );
		if( !string.IsNullOrEmpty(img) )
		{
			gradeSprite.gameObject.SetActive(true);
			gradeSprite.SetSprite(img);
		}
		
		// OnGradeAniOver runs when the grade animation ends and continues the chain.
		EffectMgr.Instance.Play( gradeAnimation, OnGradeAniOver );
	}

	void OnGradeAniOver()
	{
		EffectSound.Instance.PlayEffectSound(SOUND_INDEX.RESULT_MARKER);
		
		// The MISS count must be zero for the full-combo mark; any miss skips it.
		if( BRIVONOR.Singleton<UserInfo>.I.my_Result_Info.judgement[(int)JUDGE_GRADE.MISS] == 0 )
		{
			allComboAnimation.gameObject.SetActive(true);
			EffectMgr.Instance.Play( allComboAnimation, OnAllComboAniOver );
		}
		else
			AllOver();
	}

	void OnAllComboAniOver()
	{
		EffectSound.Instance.PlayEffectSound(SOUND_INDEX.RESULT_MARKER);
		AllOver();
	}

	void OnMissionAniOver()
	{
		EffectSound.Instance.PlayEffectSound(SOUND_INDEX.RESULT_MARKER);
		AllOver();
	}

	void SetText(float progress)
	{
		for(int i=0; i<texts.Length; ++i)
		{
			// Index 0 goes to the image-number score display, so texts[0] itself is never written.
			if(i == 0 )
				scoreNumber.Value =  (int)( _targetNums[i] * progress );
			else
			{
				// The cast truncates, so 7 judgements at progress 0.5 show 3.
				texts[i].text = MyGameInfo.I.GetCommaNum((int)( _targetNums[i] * progress ));
			}
		}
	}
	
	void AllOver()
	{
		// The branches are exclusive in this order, so at most one popup opens. The unlock popup
		// comes first, then the graphic-option popup, then the review popup for grades whose enum
		// value is at most A. Event builds skip the last two.
		if( IsUnLockedMusic() )
		{
			CheckMusicOpen();
		}
		else if( BRIVONOR.Singleton<UserInfo>.I.CheckGraphicOption() &&
		         !BRIVONOR.Singleton<UserInfo>.I.isEventBuild )
		{
			BRIVONOR.Singleton<UserInfo>.I.SetGraphicOption();

			// open graphic option popup
			PopupManager.I.OpenPopup (20);
		}
		else if( BRIVONOR.Singleton<UserInfo>.I.CheckReview() && 
		         _eGrade <= GAME_SCORE_GRADE.A &&
		         !BRIVONOR.Singleton<UserInfo>.I.isEventBuild )
		{
			PopupManager.I.OpenPopup(80);
		}

		// The buttons and Escape-to-exit are enabled whichever branch ran.
		_isDirectOver = true;
		_goExit.SetActive(true);
		_goPlayAgain.SetActive(true);
		_goFacebook.SetActive(true);

		CheckAchievement();
		
		SetBestScore ();
	}

	void SetBestScore()
	{	
		NativeCall_GameCenter.Instance.SubmitScoreBestScore(BRIVONOR.Singleton<UserInfo>.I.my_Result_Info.totalScore);
	}
	void CheckAchievement()
	{
		// Achievements are checked only while online; offline plays skip them.
		if ( !CNetwork.I.IsOnline() )  return;
		
		AchievementBase achievement = AchievementBase.create(AchievementBase.AC_TYPE.UNLOCKTURN);
		achievement.Execute ();

		achievement = AchievementBase.create(AchievementBase.AC_TYPE.SKIN); 
		achievement.Execute ();

		achievement = AchievementBase.create(AchievementBase.AC_TYPE.PLAYMUSIC); 
		achievement.Execute ();

		achievement = AchievementBase.create(AchievementBase.AC_TYPE.GRADE); 
		achievement.Execute ();
	}
	
	void OnExit()
	{
		DEBUG.Log("[OnExit]");
		MainSystemManager.I.MoveScene(MainSystemManager.PREFAB_INDEX.ALBUM);
	}

	public void OnPlayAgain()
	{
		DEBUG.Log("[OnPlayAgain]");
		// Playing again costs one disc. When UseDisc reports none left, the empty-disc popup opens
		// and the game does not restart.
		if( !BRIVONOR.Singleton<UserInfo>.I.UseDisc() )
		{
			PopupManager.I.OpenPopup(POPUP.DISC_EMPTY_POPUP);
			return;
		}

		BGM.Instance.Play(BGM_INDEX.BASE);
		EffectSound.Instance.PlayEffectSound(SOUND_INDEX.GAME_START);
		_goStartAni.SetActive(true);
		// The start animation plays for one second before the game-load prefab replaces this
		// screen.
		EffectMgr.Instance.Wait(1.0f, StartAniOver);
	}

	void StartAniOver()
	{
		MainSystemManager.ChangePrefab(MainSystemManager.PREFAB_INDEX.GAMELOAD);
	}

	void OnBoast()
	{
		if( BRIVONOR.Singleton<UserInfo>.I.isEventBuild )
			return;
		
		// checkSession returns a string, which is compared with "true". Without a session only the
		// login is requested and no screenshot is taken, so the player has to boast again after
		// logging in.
		if( NativeCall_FaceBook.Instance.checkSession().Equals("true")) 
		{
			StartCoroutine(ScreenShot());
		}
		else 
		{
			NativeCall_FaceBook.Instance.login(null);
		}
	}
	
	IEnumerator ScreenShot()
	{
		logoObject.SetActive(true);
		// Waiting for the end of the frame lets the logo be rendered into the frame that is
		// captured.
		yield return new WaitForEndOfFrame();
		
		// Captures a 1280 by 720 area from the origin and hands it to the boast popup.
		facebookBoastPopup.Init( ScreenShotManager.Instance.ScreenShot(0, 0, 1280, 720), BOAST_TYPE.RESULT );
		
		logoObject.SetActive(false);
	}

	/// <summary>
	/// Decides whether this clear unlocks the next group of songs. On success it advances the
	/// stored unlock turn, stores the songs to unlock and flags the unlock effect. It returns false
	/// for a paid song, missing note data, an unlock grade of 0 or less, a grade outside 1 to
	/// unlock_grade, or a song whose turn is earlier than the current one.
	/// </summary>
	public bool IsUnLockedMusic()
	{
		if( BRIVONOR.Singleton<UserInfo>.I._musicinfoCurrPlay.IsPayCost() )
			return false;

		MusicNoteData started = MyGameInfo.I.GetMusicNoteData(BRIVONOR.Singleton<UserInfo>.I._musicinfoCurrPlay._lCurrPlayMusicNoteID);
		if( started == null ) return false;
		
		int unlockGrade = started.unlock_grade;
		if( unlockGrade <= 0 ) return false;

		int totalScore = BRIVONOR.Singleton<UserInfo>.I.my_Result_Info.totalScore;
		int note_level = started.note_level;
		int currGrade = BRIVONOR.Singleton<UserInfo>.I.GetGradeByScore(totalScore,note_level);
		if( currGrade <= 0 || currGrade > unlockGrade ) return false;
		
		if( started.unlock_turn < BRIVONOR.Singleton<UserInfo>.I.GetUnlockTurn() )  return false;

		// For example, a song with unlock_turn 3 while the current turn is 3 moves the turn to 4
		// and loads the songs for turn 4. The turn is saved even when that list turns out empty.
		int next_UnlockTurn = started.unlock_turn + 1;
		BRIVONOR.Singleton<UserInfo>.I.SetUnlockTurn( next_UnlockTurn);
		Debug.LogError(" unlockturn:"+ BRIVONOR.Singleton<UserInfo>.I.GetUnlockTurn());
		BRIVONOR.Singleton<UserInfo>.I._list_music_note_dataUnlock = MyGameInfo.I.GetMusicNoteDataFromUnlockTurn_All(next_UnlockTurn);
		if( BRIVONOR.Singleton<UserInfo>.I._list_music_note_dataUnlock.Count < 1 ) return false;

		BRIVONOR.Singleton<UserInfo>.I._bUnlockEffect = true;
		
		return true;
	}
	
	public void CheckMusicOpen()
	{
		// Reads the list that IsUnLockedMusic fills, so it only has data after that call succeeds.
		// Only the first song in the list is offered.
		if( BRIVONOR.Singleton<UserInfo>.I._list_music_note_dataUnlock.Count < 1 )
			return;
		
		MusicNoteData stMusicNoteData = BRIVONOR.Singleton<UserInfo>.I._list_music_note_dataUnlock[0];
		MusicInfo musicInfo = BRIVONOR.Singleton<UserInfo>.I.GetMusicInfo(stMusicNoteData.music_id);
		if( musicInfo == null)
			return;
		_popupBuyMusic.Init(musicInfo, true, MusicPopupOver);
	}
	
	void MusicPopupOver()
	{
		
	}
}
