/*
 * Holds the player's state as one singleton, in three stores. The first is plain fields for the
 * current game, battle and loaded resources. The second is a CustomInfo object that is serialized
 * with MomoJson, encrypted by O2Util and written to one file through FileManager. The third is
 * many small options and counters kept as separate PlayerPrefs keys. LoadCustomInfo replaces the
 * default empty CustomInfo with the saved one or with a new guest profile. Most methods that
 * change _customInfo call SaveCustomInfo straight away, so each change rewrites the whole file.
 * Shop, skin, music and grade lookups combine this state with table data from GameDataManager and
 * MyGameInfo.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UserInfo : BRIVONOR.Singleton<UserInfo>
{
	public OS_TYPE		_eOSType;
	public bool			_isPackageInitialized    = false;
	public bool[]		_packageBuyStates        = new bool[3];        // [3] is model count
	public bool			_isShowPackagePopup      = false;

	public bool isEventBuild = false;			// 특별 event를 위해 만들어진 빌드

	public int _screenWidth;
	public int _screenHeight;
	
	// 유저 인벤토리
	public List<Musician> _listMusician			= new List<Musician>();
	/// <summary>
	/// Keyed by music data id and rebuilt from the game data tables by SettingMusicInfo;
	/// GetMusicInfo reads it.
	/// </summary>
	public Dictionary<long, MusicInfo> _dicMusicInfo	= new Dictionary<long, MusicInfo>();
	private List<int>	_listOwnMusicNote		= new List<int>();				// 보유한 악곡 아이디
	public List<int> _listBuyMusic			= new List<int>();				// 구매한 악곡	
	public List<int> _listUsedItem			= new List<int>();				// 사용한 아이템	
	public List<MusicNoteData> _list_music_note_dataUnlock = new List<MusicNoteData>();	// Unlock한 악곡
	
	/// <summary>
	/// GetDisc and SetDisc use _customInfo.disc, not this field.
	/// </summary>
	public int _iDisc 						= 0;
	public long 	_lDiscLastUpdateTime 	= 0;
	
	public int _iGold 							= 0;
	/// <summary>
	/// GetDiamond and SetDiamond use _customInfo.diamond, not this field.
	/// </summary>
	public int _iDiamond 						= 0;
	public		Dictionary<int, MusicPlayInfo> 	_dicPlayMusicInfos	= new Dictionary<int, MusicPlayInfo>();
	private 	int			_iVipLevel 				= 0;
	public 		bool 		title_isInit 			= false;

	public 	DateTime	_dtDiscRegenTime;

	// 게임 관련 변수
	public GAME_MODE	_eCurrGameMode;
	public MusicInfo	_musicinfoCurrPlay			= null;
	public byte			battleKeyType				= 0;
	public int			_iUsedItemPrice				= 0;
	public int			_iGameSlowRate				= 0;
	/// <summary>
	/// Auto-property with no initializer, so it is null until something assigns it.
	/// </summary>
	public bool[]		game_autoTrack				{ get; set; }
	public bool			isAutoPlay					= false;
	public int			game_wholeNote				= 0;

	public string		_strNicknameEnemy			= "";
	public bool			game_isGameOver				= false;
	public bool			game_isQuit					= false;
	public bool			_bUnlockEffect				= false;
	public int 			_iBuyedMusicID				= -1;
	/// <summary>
	/// GetAccountID and SetAccountID use this in-memory value, which is separate from
	/// _customInfo.account_id and is not saved.
	/// </summary>
	public int 			_iAccountID					= 100;
	/// <summary>
	/// Separate from the "OfflineLogin" PlayerPrefs key that IsOffilneLogin and SetOfflineLogin
	/// use.
	/// </summary>
	public bool			_bOfflineLogin				= true;
	public int			_iMusicianIDEnemy			= 0;
	public List<GameNoteInfo> _gameNoteInfoes		= null;

	public int _iBattlePoint						= 0;
	public int _iBattleWin							= 0;
	public int _iBattleLose							= 0;
	
	// 옵션 관련 변수
	public string _strFileNameCustomInfo 			= string.Format("custom_info.json.txt");
	/// <summary>
	/// The persisted profile: every CustomInfo-backed getter reads it, and SaveCustomInfo writes
	/// all of it to _strFileNameCustomInfo.
	/// </summary>
	public CustomInfo _customInfo            		= new CustomInfo();
	
	// 온라인 추적을 위한 변수	
	private bool _bOnline 							= false;
	public int _iDiscModeNum 						= 0;
	public int _iTabNumber 							= 0;
	public int _iIndexSongBox 						= 0;
	public int playCount							= 0;
	
	// 배틀 관련 변수
	public int enemyStartTime						= 0;
	public string enemyNickName						= null;
	public bool isEnemyLoadComplete					= false;
	public bool isEnemyDisconnect					= false;
	public int enemyScore							= 0;
	public bool isGetEnemyResult					= false;
	public bool isEnemyAllCombo						= false;
	public int enemyWinPoint						= 0;
	public int hostRandomNum						= 0;
	public string enemyNationName					= null;
	public string enemyTiers						= null;
	public string nationName                        = "q0";
	public TiersInfo.TIERS myOldTiers				= TiersInfo.TIERS.NOT_AVAILABLE; 
	public ResultInfo my_Result_Info				= new ResultInfo();
	/// <summary>
	/// Ascending battle point thresholds; GetBattleGrade returns the index of the highest threshold
	/// reached, so the array length sets the number of grades.
	/// </summary>
	private int[] bpConditions 						= new int[10] {
		0, 10000, 30000, 50000, 100000, 300000, 500000, 1000000, 2000000, 5000000
	};
	
	// 리소스 관련 변수
	public Dictionary<int, string> dicAudioName 	= new Dictionary<int, string>();
	public Dictionary<int, AudioClip> dicAudio 		= new Dictionary<int, AudioClip>();
	public Dictionary<int, 	UnityEngine.Object> dicSkin		 	= new Dictionary<int, UnityEngine.Object>();
#region PACKAGE

	/// <summary>
	/// PlayerPrefs.GetInt returns the default 0 when the key has never been written.
	/// </summary>
	public int GetLastShowPackageDay()
	{
		int iResult = PlayerPrefs.GetInt( "package_show_day", 0 );
		return iResult;
	}
	public int GetShowPackageCount()
	{
		int iResult = PlayerPrefs.GetInt( "package_show_count", 0 );
		return iResult;
	}
	/// <summary>
	/// Allows the package popup twice per day. The first call on a new day stores the day and count
	/// 1 and returns true. The next call sees count 1, stores 2 and returns true. Later calls see 2
	/// and return false until the day changes.
	/// </summary>
	public bool ShowPackage()
	{
		// Only the day-of-month number is stored and compared, not the full date.
		if( GetLastShowPackageDay() == DateTime.Today.Day )
		{
			int count = GetShowPackageCount();
			if( count <= 1 )
			{
				DEBUG.Log( "show package. count: {0}", count+1);
				PlayerPrefs.SetInt( "package_show_count", count+1 );	
				return true;
			}
			else
			{
				DEBUG.Log( "today package show max." );
				return false;
			}
		}
		else
		{
			DEBUG.Log( "today first show." );
			PlayerPrefs.SetInt( "package_show_day", DateTime.Today.Day );
			PlayerPrefs.SetInt( "package_show_count", 1 );
			
			return true;
		}
	}
#endregion
	
	#region 프로퍼티	
	// NickName
	public string GetNickName()
	{
		return _customInfo.nickname;
	}
	public int GetAccountID()
	{
		return _iAccountID;
	}
	public void SetAccountID( int iID )
	{
		_iAccountID = iID;	
	}
	
	// Diamond
	public int GetDiamond()
	{
		return _customInfo.diamond;
	}
	/// <summary>
	/// Negative amounts are clamped to 0 before saving.
	/// </summary>
	public void SetDiamond( int iDiamond )
	{
		if( iDiamond < 0 )
			iDiamond = 0;
		_customInfo.diamond = iDiamond;
		SaveCustomInfo();
	}
	public void SetItems( List<int> __itemsID )
	{
		for ( int i =0; i < __itemsID.Count; i++)
		{
			SetItem( __itemsID[i] );
		}
	}
	
	/// <summary>
	/// Applies one purchased item id, using the thousands digit group as its type.
	/// </summary>
	private void SetItem( int __itemID )
	{
		// Integer division picks the type, e.g. 1005 / 1000 = 1 (music) and 3002 / 1000 = 3 (disc
		// item).
		int itemType = __itemID / 1000;

		DEBUG.LogWarning( "####SetItem, itemType:{0}", itemType.ToString() );
		switch( itemType )
		{
		case 1:
			UserInfo.I.AddBuyedMusic( __itemID );
			break;

		case 3:
			//		Item
			ShopItemData sid = BRIVONOR.Singleton<GameDataManager>.I.GetShopItemData( __itemID );
			if( sid != null)
			{	
				// Both the base count and the bonus count of the shop item are added to the
				// current discs, and SetDisc then saves the total.
				int discCount = GetDisc() + sid.item_count + sid.bonus_count;
				DEBUG.LogWarning( "#### SetDisc, discCount:{0}", discCount.ToString() );
				SetDisc( discCount );
			}
			break;
			
		default:
			UserInfo.I.AddBuyedMusic( __itemID );
			DEBUG.LogError( "[item id: {0} is wrong id]", __itemID.ToString() );
			break;
		}
	}
	
	// 디스크
	public int GetDisc()
	{
		return _customInfo.disc;
	}
	/// <summary>
	/// Clamps negative counts to 0. It starts the regen timer only on the step that leaves the
	/// maximum, then saves.
	/// </summary>
	public void SetDisc( int iDisc )
	{
		if( iDisc < 0 )
			iDisc = 0;

		// E.g. with a maximum of 5, going from 5 to 4 sets time_disc_regen to now plus the charge
		// time, in ticks. Going from 4 to 3, or jumping from 5 to 3, leaves the timer as it was.
		if( GetDisc() == MyGameInfo.I.GetDiscMax() &&
			iDisc == MyGameInfo.I.GetDiscMax()-1 )
			_customInfo.time_disc_regen = DateTime.Now.AddSeconds( MyGameInfo.I.GetDiscChargeTime() ).Ticks;
			
		_customInfo.disc = iDisc;
		SaveCustomInfo();
	}
	/// <summary>
	/// Returns false without changing anything when no disc is left. Otherwise it spends one disc
	/// through SetDisc, which may start the regen timer.
	/// </summary>
	public bool  UseDisc()
	{
		int	iCountCurrDisc	= GetDisc();
		if( iCountCurrDisc <= 0 )
		{
			return false;
		}
		
		SetDisc( iCountCurrDisc - 1 );
		return true;
	}
	
	// 디스크 충전 시간
	public long GetDiscRegenTime()
	{
		return _customInfo.time_disc_regen;	
	}
	/// <summary>
	/// Expects DateTime ticks, the same unit SetDisc writes.
	/// </summary>
	public void SetDiscRegenTime( long lTimeTicks )
	{
		_customInfo.time_disc_regen = lTimeTicks;
		SaveCustomInfo();
	}
	
	// VIP 레벨
	public int GetVipLevel()
	{
		return _iVipLevel;
	}
	
	// 골드
	public int GetGold()
	{
		return _iGold;
	}
	
	// 맞대결 상대 닉네임
	public string GetNickNameEnemy()
	{
		return _strNicknameEnemy;
	}
	public void SetNickNameEnemy( string strNickname )
	{
		_strNicknameEnemy	= strNickname;
	}
	
	public ModeInfo modeInfo { get; set; }
	public int GetBattlePoint()
	{
		return _iBattlePoint;	
	}

	#endregion
	
	#region 기본정보 함수	
	// 로컬 컬처 정보 로드
	public bool LoadCustomInfo()
	{
		// When the file exists it is read, decrypted and deserialized in that order, since
		// SaveCustomInfo writes it as encrypted JSON. The method returns true on both paths.
		if( FileManager.CheckFile( _strFileNameCustomInfo ) )
		{
			string encryptStr = FileManager.Instance.Load( _strFileNameCustomInfo );
			string decryptStr = O2Util.Decrypt( encryptStr );
			_customInfo = MomoJson.Deserialize<CustomInfo>( decryptStr );
		}
		else
		{	
			// Init
			string	accountID = string.Empty;
            // UnityEngine.Random.Range with ints excludes the upper bound, so the name is Guest1
            // to Guest9.
            string  strNickName = string.Format("Guest{0}", UnityEngine.Random.Range(1,10));
			InitCustomInfo( accountID, strNickName );
			// Saving at once means the next launch takes the load branch instead of making another
			// guest.
			SaveCustomInfo();
		}
		return true;
	}

	// 온라인 변경
	public void SettingCustomInfoOffline()
	{
		//구매한 음악
		BRIVONOR.Singleton<UserInfo>.I._customInfo.list_buyed_music.Clear();
		
		//구매한 스킨
		BRIVONOR.Singleton<UserInfo>.I._customInfo.list_buyed_skin.Clear();
		
		// 현재 장착한 스킨
		for ( int i = 0; i < (int)SKIN_PARTS.MAX; i++ )
		{
			// Indexes list_skin directly, so list_skin must already hold SKIN_PARTS.MAX entries,
			// as InitCustomInfo creates; a shorter list throws here.
			_customInfo.list_skin[ i ] = 0;
		}
		
		BRIVONOR.Singleton<UserInfo>.I.SaveCustomInfo();
	}

	// 스코어 리턴
	public Record GetRecord( int id )
	{
		// Linear scan over the saved records; returns null when no record has this id.
		foreach ( Record record in _customInfo.records )
		{
			if( record.id == id )
				return record;
		}
		return null;
	}
	
	// 스코어 셋팅
	public void SetRecord( int id, int score)
	{
		// Creates the record on the first score. Later scores are appended and only the newest
		// five are kept, e.g. adding a sixth score makes the count 6, so index 0 (the oldest) is
		// removed.
		Record rec = GetRecord( id );
		if( rec == null )
		{
			rec = new Record();
			rec.id = id;
			rec.scores = new List<int>();
			rec.scores.Add( score );
			_customInfo.records.Add( rec );
		}
		else
		{
			rec.scores.Add( score );
			if( rec.scores.Count > 5 )
				rec.scores.RemoveAt( 0 );				
		}

		SaveCustomInfo();
	}

	// 로컬 컬처 정보 세이브
	public bool SaveCustomInfo()
	{
		// Serializes, encrypts and writes the whole profile; it returns true whatever the write
		// does.
		string jsonStr = MomoJson.Stringify( _customInfo );
		string encryptStr = O2Util.Encrypt( jsonStr );
		FileManager.Instance.Save( _strFileNameCustomInfo, encryptStr );
		return true;
	}
	
	// 로컬 컬처 정보 초기화 to New User
	public void InitCustomInfo( string strAccountID, string strNickname )
	{
		// Builds a fresh profile but does not save it; LoadCustomInfo saves right after calling
		// it.
		_customInfo 				= new CustomInfo();
		_customInfo.account_id		= strAccountID;
		_customInfo.nickname 		= strNickname;
		_customInfo.diamond 		= MyGameInfo.I.GetFirstData_Diamond();
		_customInfo.disc			= MyGameInfo.I.GetFirstData_Disc();
		
		// 현재 장착한 스킨
		_customInfo.list_skin.Clear();
		// Fills one entry per skin part with 0, which the index-based skin methods rely on.
		for ( int i = 0; i < (int)SKIN_PARTS.MAX; i++ )
		{
			_customInfo.list_skin.Add( 0 );
		}
	}
	/// <summary>
	/// Changes only the in-memory profile; nothing is written until SaveCustomInfo runs.
	/// </summary>
	public void ChangeCustomInfo( string strAccountID, string strNickname )
	{
		_customInfo.account_id 		= strAccountID;
		_customInfo.nickname 		= strNickname;
	}
	#endregion
	
	#region 뮤직 정보	
	// 구입한 음악 체크
	public bool IsBuyedMusic( int iMusicID )
	{
		if( _customInfo.list_buyed_music.Contains( iMusicID ) )
			return true;
		
		return false;
	}

	// 구입한 음악 셋팅 (동기화)
	public void SetBuyedMusic( List<int> 	listBuyedMusic  )
	{
		// A null list is replaced by an empty one. A non-null list is stored by reference, so
		// later changes the caller makes to it also change the profile.
		if( listBuyedMusic == null )
		{
			listBuyedMusic = new List<int>();
			listBuyedMusic.Clear();
		}
	
		_customInfo.list_buyed_music = listBuyedMusic;
		SaveCustomInfo();
	}
	
	// 구입한 음악 셋팅 (추가)
	public void AddBuyedMusic( int iMusicID  )
	{
		// Duplicates are ignored, and the file is rewritten only when an id is actually added.
		if( _customInfo.list_buyed_music.Contains( iMusicID ) )
			return;
	
		_customInfo.list_buyed_music.Add( iMusicID  );
		SaveCustomInfo();
	}
	#endregion
	
	#region 스킨 정보	
	
	public SKIN_TYPE GetCurrSkin( SKIN_PARTS eSkinParts )
	{
		// An out-of-range part returns BASE instead of indexing list_skin.
		if( (int)eSkinParts < 0 || (int)eSkinParts >= (int)SKIN_PARTS.MAX )
			return SKIN_TYPE.BASE;
		
		return (SKIN_TYPE)_customInfo.list_skin[(int)eSkinParts];
	}
	
	public void SetCurrSkin( SKIN_PARTS eSkinParts, SKIN_TYPE eSkinType )
	{
		if( (int)eSkinParts < 0 || (int)eSkinParts >= (int)SKIN_PARTS.MAX )
		{
			DEBUG.LogError("[SetCurrSkin][SkinParts is failed]" );
			return;
		}
		
		// The skin type is stored as its int value in the part's slot.
		_customInfo.list_skin[(int)eSkinParts] = (int)eSkinType;
		SaveCustomInfo();
	}
	
	/// <summary>
	/// Writes the same type into every part slot, with a single save at the end.
	/// </summary>
	public void SetCurrSkinAll( SKIN_TYPE eSkinType )
	{
		for ( int i=0; i<(int)SKIN_PARTS.MAX; i++ )
		{
			_customInfo.list_skin[i] = (int)eSkinType;
		}	
		
		SaveCustomInfo();
	}
	
	public bool IsEquipedSkinSetAll( SKIN_TYPE eSkinType )
	{
		int countEquiped = 0;
		for( int i = 0; i < (int)SKIN_PARTS.MAX; i++)
		{
			SKIN_TYPE eSkinTypeCurr = GetCurrSkin( (SKIN_PARTS)i );
			if( eSkinType == eSkinTypeCurr )
				countEquiped++;
		}
		
		// True only when every part from 0 to SKIN_PARTS.MAX - 1 has this type equipped.
		if( (int)SKIN_PARTS.MAX <= countEquiped )			// 5 is 파츠의 개수
			return true;
		
		return false;
	}	
	
	#endregion
	
	#region Achievement 보상 정보	
	// 클리어 여부 체크
	public bool IsClearAchievement( int iAchievementID  )
	{
		if( _customInfo.list_achievement.Contains( iAchievementID  ) )
			return true;

		return false;	
	}
	
	// 클리어 리스트에 등록
	public void SetClearAchievement( int iAchievementID )
	{
		// Adds each id once and saves only on a new entry.
		if( _customInfo.list_achievement.Contains( iAchievementID ) )
			return;
			
		_customInfo.list_achievement.Add( iAchievementID );
		SaveCustomInfo();	
	}
	
	#endregion
	
	#region 곡 별 최고기록 보유 정보(by. 악곡 id)	
	// 곡 최고기록 가져오기
	public int GetBestScore( int iMusicNoteID )
	{
		// Returns 0 for a music note that has no stored best score.
		foreach( BestScore bestScore in _customInfo.list_best_score )
		{
			if( bestScore.music_note_id == iMusicNoteID )
				return bestScore.score;
		}
	
		return 0;
	}
	
	// 곡 최고기록 셋팅
	public void SetBestScore( int iMusicNoteID, int iScore )
	{
		// 알맞는게 있으면 수정
		bool bUnlockItem = false;
		// Replaces the stored score with iScore whether it is higher or lower; only a missing
		// entry is appended.
		foreach( BestScore bestScore in _customInfo.list_best_score )
		{
			if( bestScore.music_note_id == iMusicNoteID )
			{
				bestScore.score 	= iScore;
				bUnlockItem			= true;
				break;
			}
		}
		
		// 없으면 새로 추가
		if( bUnlockItem == false )
		{
			BestScore bestScoreInfo		= new BestScore();
			bestScoreInfo.music_note_id	= iMusicNoteID;
			bestScoreInfo.score			= iScore;
			
			_customInfo.list_best_score.Add( bestScoreInfo );
		}
		
		SaveCustomInfo();
	}
	#endregion
	
	
	#region Payment Delegation
	public void SetPackagePurchasedState( int __id, bool __isPurchased )
	{
		// Stored under the package id as a string key, with bool.ToString text as the value.
		PlayerPrefs.SetString( __id.ToString(), __isPurchased.ToString() );
	}

	public bool GetPackagePurchasedState( int __id )
	{
		// An id that was never stored reads as "False", and Convert.ToBoolean turns it into false.
		string state = PlayerPrefs.GetString( __id.ToString(), bool.FalseString );
		return Convert.ToBoolean( state );
	}
	#endregion
	
	#region 기본 옵션 정보

	public void SetGraphicOption()
	{
		PlayerPrefs.SetInt( "Graphic", 1 );
	}
	
	public bool CheckGraphicOption()
	{
		// Returns true until SetGraphicOption stores 1, since an unset key reads as 0.
		if( PlayerPrefs.GetInt( "Graphic" ) == 0 )
			return true;

		return false;
	}

	public void SetReview()
	{
		PlayerPrefs.SetInt( "Review", 1 );
	}

	public bool CheckReview()
	{
		// playCount is the in-memory field, so the review check needs two plays in this session
		// and no earlier SetReview.
		if( PlayerPrefs.GetInt( "Review" ) == 0 && this.playCount >= 2)
			return true;

		return false;
	}
	#endregion

	#region Custom Setting

	public bool IsOwnSkin( SKIN_TYPE eSkinType, SKIN_PARTS eSkinParts )
	{
		// BASE counts as owned for every part. Other types are matched against each bought shop
		// item, and ids with no shop data are skipped.
		if( eSkinType == SKIN_TYPE.BASE )
			return true;
		
		foreach( int iShopItemID in _customInfo.list_buyed_skin )
		{
			ShopItemData sid = MyGameInfo.I.GetShopItemData( iShopItemID );
			if( sid == null )
				continue;

			switch( (SHOP_ITEM_TYPE)sid.item_type )
			{
			case SHOP_ITEM_TYPE.SKIN:
				if( sid.skin_type == (int)eSkinType
					&& sid.skin_parts == (int)eSkinParts )
					return true;
				break;

			case SHOP_ITEM_TYPE.SKIN_PACKAGE:
				// A package is expanded into its item ids, and only entries that are themselves
				// SKIN items can match.
				foreach( int iItemID in sid.pack_item_id)
				{
					ShopItemData sidSkin = MyGameInfo.I.GetShopItemData( iItemID );
					if( sidSkin == null )
						continue;

					if( sidSkin.item_type != (int)SHOP_ITEM_TYPE.SKIN )
						continue;

					if( sidSkin.skin_type == (int)eSkinType
						&& sidSkin.skin_parts == (int)eSkinParts )
						return true;
				}
				break;

			default:
				break;
			}
		}
		return false;
	}
	
	public bool IsOwnSkinSet( SKIN_TYPE eSkinType )
	{
		int countOwn = 0;
		for( int i = 0; i < (int)SKIN_PARTS.MAX; i++)
		{
			if( IsOwnSkin( eSkinType, (SKIN_PARTS)i) )
				countOwn++;
		}
		
		// Needs at least five owned parts, counted over SKIN_PARTS.MAX parts.
		if( 5 <= countOwn )
			return true;
		
		return false;
	}
	
	public void SetBuyedSkin( List<int> 	listBuyedSkin  )
	{
		if( listBuyedSkin == null )
		{
			listBuyedSkin = new List<int>();
			listBuyedSkin.Clear();
		}
	
		_customInfo.list_buyed_skin = listBuyedSkin;
		SaveCustomInfo();
	}
	
	public void AddBuyedSkin( int iShopItemID )
	{
		if( _customInfo.list_buyed_skin.Contains( iShopItemID ) )
			return;
	
		_customInfo.list_buyed_skin.Add( iShopItemID );
		SaveCustomInfo();
	}
	
	#endregion
	
	#region first Game To Note
	public void SetFirstNoteGame( int isFirst )
	{
		PlayerPrefs.SetInt( "FirstNoteGame", isFirst );	
	}
	
	public bool GetFirstNoteGame()
	{
		// True while the key is unset or set to 0; any other value stored by SetFirstNoteGame
		// makes it false.
		if( PlayerPrefs.GetInt( "FirstNoteGame" ) == 0 )
			return true;
		return false;
	}
	#endregion
	
	#region Option Control
	
	public void SetSync( int sync )
	{
		PlayerPrefs.SetInt( "Sync", sync );
		// Any sync change also marks the custom sync flag, and nothing here clears that flag
		// again.
		SetCustomSync();	
	}
	
	// 커스텀 싱크 설정 여부 확인
	public int GetSync()
	{
		return PlayerPrefs.GetInt( "Sync" );
	}

	// 일회성 (커스텀 싱크 설정을 보여주기 위해서)
	public void SetCustomSync()									
	{
		PlayerPrefs.SetInt( "CustomSync", 1 );	
	}
	
	public bool GetCustomSync()
	{
		int iResult = PlayerPrefs.GetInt( "CustomSync" );
		if( iResult == 0 )
			return false;			// 기본값
		else
			return true;			// Custom싱크 설정
	}

	// 게임 속도
	public int GetGameSpeed()
	{
		// A stored 0, which includes an unset key, reads as speed 2.
		if( PlayerPrefs.GetInt( "GameSpeed" ) == 0 )
			return 2;
		return PlayerPrefs.GetInt( "GameSpeed" );
	}
	
	public void SetGameSpeed( int iSpeed )
	{
		PlayerPrefs.SetInt( "GameSpeed", iSpeed );
	}
	
	// 해금 턴수
	public int GetUnlockTurn()
	{
		return _customInfo.unlock_turn;
	}
	
	public void SetUnlockTurn( int iTurn )
	{
		_customInfo.unlock_turn = iTurn;
		SaveCustomInfo();
	}
	
	// 플레이 한 음악 수
	public int GetCountPlayedMusic()
	{
		return _customInfo.list_played_music.Count;
	}
	
	public void AddPlayedMusic( int iMusicID )
	{
		if( _customInfo.list_played_music.Contains( iMusicID ) )
			return;
	
		_customInfo.list_played_music.Add( iMusicID );
		SaveCustomInfo();
	}
	
	// 보틀 획득한 음악 수
	public int GetCountBestMusic()
	{	
		// On the test server the count is fixed at 50 and the played list is not read.
		if( CNetwork.I._bTestServer )
			return 50;
			
		int iResult = 0;
		foreach( int iID in _customInfo.list_played_music )
		{
			if( IsBestMusic( iID ) )
				iResult++;
		}
		
		return iResult;
	}
	
	public bool IsBestMusic( int iMusicID )
	{
		// A music id counts as "best" when it is in the music list of the disc data fetched with
		// (0, 3); it returns false when that data is missing.
		DiscData discData = MyGameInfo.I.GetDiscData( 0, 3 );
		if( discData == null )
			return false;
		
		foreach(int data in discData._listDiskMusicID)
		{
			if( iMusicID == data )
				return true;
		}
		return false;
	}
	
	// 언어 설정
	public LANGUAGE GetLanguage()
	{
		LANGUAGE result = (LANGUAGE) PlayerPrefs.GetInt( "LanguageType" );
		// Only a stored LANGUAGE.NULL falls back to the device's system language; unlisted system
		// languages become English.
		if( result == LANGUAGE.NULL )
		{
			// 시스템언어에서 언어타입 가져오기
			switch( Application.systemLanguage )
			{
			case SystemLanguage.Korean:
				result = LANGUAGE.KOREAN;	
				break;
				
			case SystemLanguage.English:
				result = LANGUAGE.ENGLISH;
				break;
				
			case SystemLanguage.Japanese:
				result = LANGUAGE.JAPANESE;
				break;
			
			case SystemLanguage.German:
				result = LANGUAGE.GERMAN;
				break;
				
			case SystemLanguage.Italian:
				result = LANGUAGE.ITALIAN;
				break;
			
			case SystemLanguage.Spanish:
				result = LANGUAGE.SPANISH;
				break;
				
			case SystemLanguage.French:
				result = LANGUAGE.FRENCH;
				break;
			
			case SystemLanguage.Indonesian:
				result = LANGUAGE.INDONESIAN;
				break;
			
			case SystemLanguage.Portuguese:
				result = LANGUAGE.PORTUGUESE;	
				break;
				
			case SystemLanguage.Vietnamese:
				result = LANGUAGE.VIETNAMESE;	
				break;
				
			case SystemLanguage.Turkish:
				result = LANGUAGE.TURKISH;	
				break;
				
			case SystemLanguage.Thai:
				result = LANGUAGE.THAI;	
				break;

			case SystemLanguage.Russian:
				result = LANGUAGE.RUSSIAN;	
				break;
				
			case SystemLanguage.Chinese:
				result = LANGUAGE.SCHINESE;	
				break;
				
			default:
				result = LANGUAGE.ENGLISH;
				break;
			}
		}
		
		// Writing the result back means the system-language mapping runs only while the stored
		// value is NULL.
		SetLanguage( result );
		return result;
	}

	public void SetLanguage( LANGUAGE eLanguage )
	{
		PlayerPrefs.SetInt( "LanguageType", (int)eLanguage );
	}
	
	// BGM 사운드
	public int GetBgmSound()
	{
		return PlayerPrefs.GetInt( "BgmSound" );
	}
	
	public void SetBgmSound( int state )
	{
		PlayerPrefs.SetInt( "BgmSound", state );
	}
	
	// 이펙트 사운드
	public int GetEffectSound()
	{
		return PlayerPrefs.GetInt( "EffectSound" );
	}
	
	public void SetEffectSound( int state )
	{
		PlayerPrefs.SetInt( "EffectSound", state );
	}
	
	// 그래픽 퀄리티
	public int GetGraphicQuality()
	{
		return PlayerPrefs.GetInt( "GraphicQuality" );
	}
	
	public void SetGraphicQuality( int state )
	{
		PlayerPrefs.SetInt( "GraphicQuality", state );
	}
	
	// 그래픽 회전
	public int GetRotation()
	{
		return PlayerPrefs.GetInt( "Rotation" );
	}
	
	public void SetRotation( int state )
	{
		PlayerPrefs.SetInt( "Rotation", state );
	}
	
	// 그래픽 이펙트
	public int GetGraphicEffect()
	{
		return PlayerPrefs.GetInt( "GraphicEffect" );
	}
	
	public void SetGraphicEffect( int state )
	{
		PlayerPrefs.SetInt( "GraphicEffect", state );
	}
	
	// 키 타입(1버튼, 오토)
	public KEY_TYPE GetKeyType()
	{
		return (KEY_TYPE) PlayerPrefs.GetInt( "KeyType" );
	}
	
	public void SetKeyType( KEY_TYPE eKeyType )
	{
		PlayerPrefs.SetInt( "KeyType", (int)eKeyType );
	}
	
	// 난이도 타입(쉬움, 보통, 어려움)
	public DIFFICULTY_TYPE GetDifficultyType()
	{
		return (DIFFICULTY_TYPE) PlayerPrefs.GetInt( "DifficultyType" );
	}
	
	public void SetDifficultyType( DIFFICULTY_TYPE eDiffType )
	{
		PlayerPrefs.SetInt( "DifficultyType", (int)eDiffType );
	}

	
	// 이긴 횟수
	public int GetWinPoint()
	{
		return PlayerPrefs.GetInt( "WinPoint" );
	}
	
	public void SetWinPoint( int winPoint )
	{
		PlayerPrefs.SetInt( "WinPoint", winPoint );
	}
	
	// 진 횟수
	public int GetLosePoint()
	{
		return PlayerPrefs.GetInt( "LosePoint" );
	}
	
	public void SetLosePoint( int losePoint )
	{
		PlayerPrefs.SetInt( "LosePoint", losePoint );
	}
	
	// 총 플레이 횟수
	public int GetTotalPlay()
	{
		return PlayerPrefs.GetInt( "TotalPlay" );
	}
	
	public void SetTotalPlay( int count )
	{
		PlayerPrefs.SetInt( "TotalPlay", count );
	}
	
	// 지옥의 연주 플레이 횟수
	public void SetDiscPlayCount( int count )
	{
		PlayerPrefs.SetInt( "DiscPlayCount", count );
	}
	
	public int GetDiscPlayCount()
	{
		return PlayerPrefs.GetInt( "DiscPlayCount" );
	}
	
	// 맞대결 디스크 플레이 시간 갱신
	public void SetMultiPlayDate( string date )
	{
		PlayerPrefs.SetString( "MultiPlayDate", date );
	}
	
	public string GetMultiPlayDate()
	{
		return PlayerPrefs.GetString( "MultiPlayDate" );
	}
	
	// 튜토리얼 셋팅
	// 메인 UI
	public void SetUITutorialComplete()
	{
		PlayerPrefs.SetInt( "UITutorialComplete", 1 );
	}
	
	public bool GetUITutorialComplete()
	{
		if( PlayerPrefs.GetInt( "UITutorialComplete" ) == 1 )
			return true;
		
		return false;
	}
	
	// 곡 선택 UI
	public void SetReadyUITutorialComplete()
	{
		PlayerPrefs.SetInt( "UIReadyTutorialComplete", 1 );
	}
	
	public bool GetReadyUITutorialComplete()
	{
		if( PlayerPrefs.GetInt( "UIReadyTutorialComplete" ) == 1 )
			return true;
		
		return false;
	}
	
	// 상점 UI
	public void SetItemUITutorialComplete()
	{
		PlayerPrefs.SetInt( "ItemUITutorialComplete", 1 );
	}
	
	public bool GetItemUITutorialComplete()
	{
		if( PlayerPrefs.GetInt( "ItemUITutorialComplete" ) == 1 )
			return true;
		
		return false;
	}
	
	// 지옥의 연주데이터 초기화
	// 3회 플레이시 강제 종료 후 서바이벌 플레이 시키기 위함
	public bool MultiPlayIsDisc()
	{
		// 현재 시간	
		string date = BRIVONOR.Singleton<UserInfo>.I.GetMultiPlayDate();
		// Resets the daily play count when no date is stored or the stored date is not today. The
		// date is stored with ToShortDateString and read back with DateTime.Parse.
		if( date == string.Empty || date == null )
		{
			BRIVONOR.Singleton<UserInfo>.I.SetDiscPlayCount( 0 );
			BRIVONOR.Singleton<UserInfo>.I.SetMultiPlayDate( DateTime.Now.ToShortDateString() );
		}
		else
		{
			DateTime time = DateTime.Parse( date );
			if( time.Date != DateTime.Now.Date )
			{
				BRIVONOR.Singleton<UserInfo>.I.SetDiscPlayCount( 0 );
				BRIVONOR.Singleton<UserInfo>.I.SetMultiPlayDate( DateTime.Now.ToShortDateString() );
			}
		}
		
		// Three plays in a day return false. This method only reads and resets the count;
		// SetDiscPlayCount is what raises it.
		if( BRIVONOR.Singleton<UserInfo>.I.GetDiscPlayCount() >= 3 )
			return false;
		
		return true;
	}
	
	// 이용약관 동의 여부 확인
	public bool IsCheckClause()
	{
		if( PlayerPrefs.GetInt( "CheckClause" ) == 1 )
			return true;
		
		return false;
	}
	
	public void SetCheckClause( bool bCheck )
	{
		if( bCheck )
			PlayerPrefs.SetInt( "CheckClause", 1 );
		else
			PlayerPrefs.SetInt( "CheckClause", 0 );
	}
	
	// 알림 기능 확인
	public bool IsCheckNotification()
	{
		if( PlayerPrefs.GetInt( "CheckNotification" ) == 1 )
			return true;
		
		return false;
	}
	
	public void SetCheckNotification( bool bCheck )
	{
		if( bCheck )
			PlayerPrefs.SetInt( "CheckNotification", 1 );
		else
			PlayerPrefs.SetInt( "CheckNotification", 0 );
	}
	
	#endregion
	
	#region 보유 정보
	public void SettingMusicInfo()
	{
		// Rebuilds the map from scratch, so entries for music no longer in the data tables
		// disappear.
		_dicMusicInfo.Clear();
		foreach( MusicData musicData in BRIVONOR.Singleton<GameDataManager>.I._listMusicData )
		{
			MusicInfo mi = new MusicInfo();
			mi.SettingInfo( musicData );
			
			// Dictionary.Add throws if two music data rows share an id.
			_dicMusicInfo.Add(mi._music_data.id, mi );
		}
	}
	
	// 구매 완료한 음악정보 셋팅
	public void SettingBuyMusicInfo()
	{
		// For each owned note it resolves the note to its music data and logs an error when that
		// music has no entry in _dicMusicInfo, so SettingMusicInfo has to run first. Notes or
		// music missing from the tables are skipped silently.
		foreach( int iMusicNoteID in _listOwnMusicNote )
		{
			// MusicNoteData
			MusicNoteData music_note_data = BRIVONOR.Singleton<GameDataManager>.I.GetMusicNoteData( iMusicNoteID );
			if( music_note_data == null )
				continue;
			
			// MusicData
			MusicData music_data = BRIVONOR.Singleton<GameDataManager>.I.GetMusicData( music_note_data.music_id );
			if( music_data == null )
				continue;
				
			// MusicInfo
			MusicInfo mi = null;
			if( _dicMusicInfo.TryGetValue(music_data.id, out mi) == false)
			{
				DEBUG.LogError("[MusicID is not exist][ID:{0}]", music_data.id );
			};
		}	
	}
	
	public MusicInfo GetMusicInfo( long lMusicID )
	{
		MusicInfo miResult 	= null;
		// The id must exist both in GameDataManager's music data and in _dicMusicInfo; otherwise
		// the result is null.
		MusicData musicData	= BRIVONOR.Singleton<GameDataManager>.I.GetMusicData( lMusicID );
		if( musicData != null )
		{
			if( _dicMusicInfo.TryGetValue( musicData.id, out miResult ) )
			{
				return miResult;
			}
		}
		
		return null;
	}
	#endregion
	
	#region MusicNote 정보
	public Musician GetCurrMusician()
	{
		// 현재 착용 아바타
		foreach ( Musician musician in _listMusician )
		{
			// Returns the first musician marked in use, or null when none is.
			if( musician.inUse == true )
				return musician;
		}
		
		return null;
	}
		
	#endregion	

	public int GetBattleGrade()
	{
		// Scans from the highest threshold down, e.g. 120000 points pass 100000 first and give
		// grade 4. Because the lowest threshold is 0, only negative points reach the final return
		// 0.
		for (int i = bpConditions.Length - 1; i >= 0; i--)
		{
			if (_iBattlePoint >= bpConditions[i])
			{
				return i;
			}
		}
		
		return 0;
	}
	
	public byte GetGradeByScore( int score, int level )
	{
		// level is 1-based; score data is read at level - 1, and the rate is the score divided by
		// that level's maximum.
		ScoreData sd = MyGameInfo.I.GetScoreData( level-1 );
		float fBestScore = (float)sd.max_score;
		float fCurrScore = (float)score;
		// Float division: a max_score of 0 gives infinity for a positive score, which meets any
		// weight, and NaN for a zero score, which meets none and yields NONE.
		float fRate = fCurrScore / fBestScore;

		// Returns R1 + i for the first rank whose weight the rate reaches, so the table order
		// decides the grade. E.g. with weights 0.95 and 0.85, a rate of 0.9 skips index 0 and
		// returns R1 + 1. The last RANK_TYPE value before MAX is never checked.
		for ( int i = 0; i < (int)RANK_TYPE.MAX-1; i++ )
		{
			RankData rd = MyGameInfo.I.GetRankData( i );
			if( rd.rank_weight <= fRate ) 
				return (byte)((int)(RANK_TYPE.R1)+i);
		}

		return (byte)RANK_TYPE.NONE;
	}

	public bool IsOffilneLogin()
	{
		// Reads the persisted flag, not the _bOfflineLogin field.
		if( PlayerPrefs.GetInt( "OfflineLogin" ) == 1 )
			return true;

		return false;
	}

	public void SetOfflineLogin( bool bOffline )
	{
		if( bOffline )
			PlayerPrefs.SetInt( "OfflineLogin", 1 );
		else
			PlayerPrefs.SetInt( "OfflineLogin", 0 );
	}
}
