/*
 * Holds the player's client-side settings and session state in a lazily created singleton that can
 * be read from and serialised to JSON. It also offers read-only lookups over the tables
 * GameDataManager loads. Most lookups scan a GameDataManager list and return the first match,
 * falling back to null, 0 or a fixed default when nothing matches. The random pickers combine a
 * random song from those tables with UserInfo's per-song data to choose a chart by key count and
 * difficulty. ResultInfo, Record, BestScore and SendInfo are plain data holders.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ResultInfo
{
	public int totalScore { get; set; }
	public GAME_SCORE_GRADE eGrade;
	public int noteScore { get; set; }
	public int comboScore { get; set; }
	public int feverScore { get; set; }
	public int comboBonus { get; set; }
	public int feverBonus { get; set; }
	public int maxCombo { get; set; }
	/// <summary>
	/// Fixed at five counters. Writing past index 4 throws.
	/// </summary>
	public int[] judgement = new int[5];
}

public class Record
{
	public int id;
	public List<int> scores;
}

public class BestScore
{
	public int music_note_id;
	public int score;
	
}

public class SendInfo
{
    public string nickName;
    public string message;
    public byte grade;
    public int score;
    public int music_idx;
}

public class MyGameInfo
{
	/// <summary>
	/// Shared by Instance, I, Load and Create. Load does nothing once this is set.
	/// </summary>
	private static MyGameInfo _instance;
	public URLPathInfo _url_path;
	public string _strClientVersion_AppCheck;
	public bool _bCheckServer = false;
	public bool _bReview = false;
	public long _lServerTimeMS = 0;
	public DateTime _dtClientTimeConnect = new DateTime();

	public string userId = string.Empty;
	public string userPw = string.Empty;
	public string userEmail = string.Empty;
	public string nickname = string.Empty;
	public int bookDiff = 0;
	public int bookSort = 0;

	public int cardSort = 0; 
	public int speed = 0;
	public int sync = 0;
	public bool isBGM = false;

	public bool pushAlarmNotice = false;
	public bool pushAlarmCharge = false;

	public int curStageSet = 0;
	public List<int> curStageIndex;
	public List<SendInfo> tossSendList;

	// 대결 선택 정보
	public byte battleKeyType = 0;
	public int battleWin = 0;					// 승리 갯수
	public int battleLose = 0;					// 패배 갯수
	public int battlePoint = 0;					// 대결포인트
	public int battleMusicIndex = 0;			// 대결 음악 아이템 인덱스

	/// <summary>
	/// Built on CNetwork's CDN root. Each URL ends in '/', ready for a file name to be appended.
	/// </summary>
	public string GetURL_Img()
	{
		return string.Format("{0}/img/", CNetwork.I.GetURL_CDN());
	}
	public string GetURL_Omp()
	{
		return string.Format("{0}/music/omp/", CNetwork.I.GetURL_CDN()); 
	}
	public string GetURL_Preview()
	{
		return string.Format("{0}/music/preview/", CNetwork.I.GetURL_CDN());
	}

	public string GetURL_Skin(string strSkinName, bool isLocal)
	{
		string strURL = string.Empty;
		
		if(isLocal)
		{
			// Unity's jar:file URL form for files inside the Android APK's assets folder. For
			// example, skin "foo" becomes ".../!/assets/foo.assetbundle".
			strURL = "jar:file://" + Application.dataPath + "!/assets/";
			strURL = string.Format("{0}{1}.assetbundle", strURL, strSkinName);
		}
		else
		{
			// The remote path uses a fixed host, not the CDN root used by the other URL helpers.
			strURL = string.Format("{0}/music/skin/", "http://media.example" );
			strURL = string.Format("{0}{1}.assetbundle", strURL, strSkinName);
		}
		return strURL;
	}
	public string GetURL_Music(string strMusicName)
	{
		string strURL = string.Empty;
		
		// Same packaged-asset form as the local skin URL, but with the .omp extension.
		strURL = "jar:file://" + Application.dataPath + "!/assets/";
		strURL = string.Format("{0}{1}.omp", strURL, strMusicName);
		
		return strURL;
	}
	
	public MusicData GetMusicData(long lIndex)
	{
		MusicData targetData = BRIVONOR.Singleton<GameDataManager>.I.GetMusicData(lIndex);
		
		return targetData;
	}
	
	public MusicNoteData GetMusicNoteData(long lMusicNoteID)
	{
		MusicNoteData targetData = BRIVONOR.Singleton<GameDataManager>.I.GetMusicNoteData(lMusicNoteID);

		return targetData;
	}
	
	/// <summary>
	/// For the 3-key type the difficulty argument is ignored and only the EASY chart matches. Other
	/// key types need both key and difficulty to match. The first match in list order is returned,
	/// or null if none matches.
	/// </summary>
	public MusicNoteData GetMusicNoteData(long lMusicID, KEY_TYPE eKey, DIFFICULTY_TYPE eDiffType)
	{
		foreach(MusicNoteData musicNoteData in BRIVONOR.Singleton<GameDataManager>.I._listMusicNoteData)
		{
			if(musicNoteData.music_id == lMusicID)
			{
				if (eKey == KEY_TYPE._3KEY)
				{
					if (musicNoteData.key_type == (int)eKey && musicNoteData.diff_type == (int)DIFFICULTY_TYPE.EASY)
						return musicNoteData;
				}
				else
				{
					if (musicNoteData.key_type == (int)eKey && musicNoteData.diff_type == (int)eDiffType )
						return musicNoteData;
				}
			}
		}
		return null;
	}
	public bool IsUsingKey(long lMusicDataID, KEY_TYPE eKeyType)
	{
		MusicData musicData = GetMusicData(lMusicDataID);
		
		if(musicData != null)
		{
			// include_key holds key types as longs, so the enum is cast to match. A missing song
			// also gives false.
			if(musicData.include_key.Contains((long)eKeyType))
			{
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Returns the first row that matches both disc and tab, or null.
	/// </summary>
	public DiscData GetDiscData(int iDiscNumber, int iTabNumber)
	{
		foreach(DiscData discData in BRIVONOR.Singleton<GameDataManager>.I._listDiscData)
		{
			if(discData.disk_number == iDiscNumber && discData.tap_number == iTabNumber)
			{
				return discData;
			}
		}
		
		return null;
	}
	
	public ShopItemData GetShopItemData(int iShopItemID)
	{
		return BRIVONOR.Singleton<GameDataManager>.I.GetShopItemData(iShopItemID);
	}

	public MusicNoteData GetRandomMusicNoteData()
	{
		// A random chart row is picked and only its song ID is kept, so songs with more charts are
		// drawn more often.
		int iRandom = UnityEngine.Random.Range(0, BRIVONOR.Singleton<GameDataManager>.I._listMusicNoteData.Count );

		int iRandomMusic_id = BRIVONOR.Singleton<GameDataManager>.I._listMusicNoteData[iRandom].music_id;

		MusicInfo info = BRIVONOR.Singleton<UserInfo>.I.GetMusicInfo(iRandomMusic_id);
		if (info == null)
			return null;

		int keyType = 0;
		int diffType = 0;

		// The int overload of Random.Range excludes its upper bound. 3-key songs get key 3 to 5,
		// others get 4 or 5, and difficulty is 1 to 3 in both cases.
		if (info.IsUsingKey(KEY_TYPE._3KEY) == true)
		{
			keyType = UnityEngine.Random.Range(3, 6);
			diffType = UnityEngine.Random.Range(1, 4);
		}
		else
		{
			keyType = UnityEngine.Random.Range(4, 6);
			diffType = UnityEngine.Random.Range(1, 4);
		}

		// Null is returned when the song has no chart for the drawn key and difficulty. There is
		// no retry.
		MusicNoteData musicNote = info.GetMusicNoteData((KEY_TYPE)keyType, (DIFFICULTY_TYPE)diffType);
		if (musicNote == null)
		{
            DEBUG.LogError("[GetRandomMusicNoteData][MusicNoteData failed.]");
			return null;
		}

		return musicNote;
	}

    // 기본곡들 중 랜덤하게 선택
	public MusicNoteData GetRandomMusicNoteData_BaseMusic_AllRandom()
	{
		DiscData discData = I.GetDiscData(0, 1);
        // 0, 1 : 기본제공 SCRATCHING DISC, 디포리제테
		if (discData == null)
		{
			return null;
		}

		// 랜덤
		int iRandom = UnityEngine.Random.Range(0, discData._listDiskMusicID.Count );
		// Every song ID on this disc has an equal chance, unlike GetRandomMusicNoteData, which
		// weights by chart count.
		int iRandomMusic_id = discData._listDiskMusicID[iRandom];
		
		MusicInfo info = BRIVONOR.Singleton<UserInfo>.I.GetMusicInfo(iRandomMusic_id);
		if (info == null)
			return null;
		
		int keyType = 0;
		int diffType = 0;
		
		if (info.IsUsingKey(KEY_TYPE._3KEY) == true)
		{
			keyType = UnityEngine.Random.Range(3, 6);
			diffType = UnityEngine.Random.Range(1, 4);
		}
		else
		{
			keyType = UnityEngine.Random.Range(4, 6);
			diffType = UnityEngine.Random.Range(1, 4);
		}
		
		MusicNoteData musicNote = info.GetMusicNoteData((KEY_TYPE)keyType, (DIFFICULTY_TYPE)diffType);
		if (musicNote == null)
		{
			return null;
		}
		
		return musicNote;
	}

	// 대결 - 기본곡들 중 랜덤하게 선택
	public MusicNoteData GetRandomMusicNoteData_BaseMusic()
	{
        NativeCall_MultiPlay.MATCHGROUP eGroup = NativeCall_MultiPlay.Instance.GetMatchGroup();

        int keyType = 0;
        int diffType = 0;

        // Drawn from the whole music table through GetRandomMusicInfo, not from a single disc.
        MusicInfo info = GetRandomMusicInfo();
        if (info == null)
            return null;

        if(eGroup == NativeCall_MultiPlay.MATCHGROUP.EASY)
        {
            // 3key만
            while (info == null || info.IsUsingKey(KEY_TYPE._3KEY) == false)
            {
                info = GetRandomMusicInfo();
            }

            // 플레이어레벨에 관계 없이 Key._3 + Easy

            keyType = 3;
            diffType = 1;
         }
         else if(eGroup == NativeCall_MultiPlay.MATCHGROUP.NORMAL)
         {
            // Key._4 + Normal
            keyType = 4;
            diffType = 2;
         }
         else if(eGroup == NativeCall_MultiPlay.MATCHGROUP.HARD)
         {
            // Key._4, Key._5 && Normal, Hard
            keyType = UnityEngine.Random.Range(4, 6);
            // Range(4, 6) gives 4 or 5, and Range(2, 4) gives 2 or 3.
            diffType = UnityEngine.Random.Range(2, 4);
         }
		
		// If the group matched none of the three branches, key and difficulty are still 0 when
		// passed here.
		MusicNoteData musicNote = info.GetMusicNoteData((KEY_TYPE)keyType, (DIFFICULTY_TYPE)diffType);
		if (musicNote == null)
		{
			return null;
		}
		
		return musicNote;
	}
	
	/// <summary>
	/// When the index has no text row, an error is logged and an empty string is returned.
	/// </summary>
	public string GetText(long iIndex)
	{
		string strText = string.Empty;
		
		TextData textData = BRIVONOR.Singleton<GameDataManager>.I.GetTextData(iIndex);
		
		if(textData == null)
		{
            DEBUG.LogError( "[TextData][Text is not exist][index:{0}]", iIndex);
			return strText;
		}
		
		strText = textData.text;
		
		return strText;
	}
	
	/// <summary>
	/// Both outputs stay 0 when no CommonData row has this name. Otherwise they take the start and
	/// end IDs of the first match. The three methods below follow the same rule.
	/// </summary>
	public void GetTextIndex_Tip(out int iStartID, out int iEndID)
	{
		iStartID = 0;
		iEndID = 0;
		foreach(CommonData iter in BRIVONOR.Singleton<GameDataManager>.I._listCommonData)
		{
			if(iter.name == "tip_text_id")
			{
				iStartID = iter.start_id;
				iEndID = iter.end_id;
				break;
			}
		}
	}
	
	public void GetTextIndex_AlbumNotice(out int iStartID, out int iEndID)
	{
		iStartID = 0;
		iEndID = 0;
		foreach(CommonData iter in BRIVONOR.Singleton<GameDataManager>.I._listCommonData)
		{
			if(iter.name == "notice_scroll_text_id")
			{
				iStartID = iter.start_id;
				iEndID = iter.end_id;
				break;
			}
		}
	}
	
	public void GetTextIndex_Clause(int iPage, out int iStartID, out int iEndID)
	{
		iStartID = 0;
		iEndID = 0;
		
		// For example, page 2 looks up the row named "agree_terms_text_2".
		string strIndex = string.Format("agree_terms_text_{0}", iPage);
		
		foreach(CommonData iter in BRIVONOR.Singleton<GameDataManager>.I._listCommonData)
		{
			if(iter.name == strIndex)
			{
				iStartID = iter.start_id;
				iEndID = iter.end_id;
				break;
			}
		}
	}
	
	public void GetTextIndex_Personal(int iPage, out int iStartID, out int iEndID)
	{
		iStartID = 0;
		iEndID = 0;
		
		// For example, page 1 looks up the row named "agree_person_text_1".
		string strIndex = string.Format("agree_person_text_{0}", iPage);
		
		foreach(CommonData iter in BRIVONOR.Singleton<GameDataManager>.I._listCommonData)
		{
			if(iter.name == strIndex)
			{
				iStartID = iter.start_id;
				iEndID = iter.end_id;
				break;
			}
		}
	}
	
	/// <summary>
	/// Returns the value of the first row with this name, or 0 when there is none.
	/// GetFirstData_Disc and GetUnlockCheck_MusicGrade work the same way.
	/// </summary>
	public int GetFirstData_Diamond()
	{
		string strIndex = string.Format("first_dia");
		
		foreach(CommonData iter in BRIVONOR.Singleton<GameDataManager>.I._listCommonData)
		{
			if(iter.name == strIndex)
			{
				return iter.value;
			}
		}
		
		return 0;
	}
	
	public int GetFirstData_Disc()
	{
		string strIndex = string.Format("first_disc");
		
		foreach(CommonData iter in BRIVONOR.Singleton<GameDataManager>.I._listCommonData)
		{
			if(iter.name == strIndex)
			{
				return iter.value;
			}
		}
		
		return 0;
	}
	
	/// <summary>
	/// Falls back to 390 when the row is missing, while GetDiscMax falls back to 5.
	/// </summary>
	public int GetDiscChargeTime()
	{
		string strIndex = string.Format("disc_charge_time");
		
		foreach(CommonData iter in BRIVONOR.Singleton<GameDataManager>.I._listCommonData)
		{
			if(iter.name == strIndex)
			{
				return iter.value;
			}
		}
		
		return 390;
	}
	
	public int GetDiscMax()
	{
		string strIndex = string.Format("disc_charge_default_max");
		
		foreach(CommonData iter in BRIVONOR.Singleton<GameDataManager>.I._listCommonData)
		{
			if(iter.name == strIndex)
			{
				return iter.value;
			}
		}
		
		return 5;
	}
	
	public int GetUnlockCheck_MusicGrade()
	{
		string strIndex = string.Format("music_unlock_rank_grade");
		
		foreach(CommonData iter in BRIVONOR.Singleton<GameDataManager>.I._listCommonData)
		{
			if(iter.name == strIndex)
			{
				return iter.value;
			}
		}
		
		return 0;
	}
	/// <summary>
	/// Logs and returns null when the music table is empty or when UserInfo has no entry for the
	/// drawn song.
	/// </summary>
	public MusicInfo GetRandomMusicInfo()
	{
		if(BRIVONOR.Singleton<GameDataManager>.I._listMusicData.Count <= 0)
		{
			DEBUG.LogError( "[Music Count is error]");
			return null;
		}
		
		int totalMusicCount = BRIVONOR.Singleton<GameDataManager>.I._listMusicData.Count;
		
		// 랜덤으로 음악 선택
		int random = UnityEngine.Random.RandomRange(0, totalMusicCount);
		
		// RandomRange has the same exclusive upper bound as Range, so the index is between 0 and
		// Count-1.
		MusicData resultMusicData = BRIVONOR.Singleton<GameDataManager>.I._listMusicData[random];
		
		MusicInfo resultMusicInfo = BRIVONOR.Singleton<UserInfo>.I.GetMusicInfo(resultMusicData.id);
		
		if(resultMusicInfo == null)
		{
            DEBUG.LogError("[MusicInfo is failed]");
			return null;
		}
		
		return resultMusicInfo;
	}
	
	/// <summary>
	/// PlayerPrefs.GetInt returns 0 when the key has never been set.
	/// </summary>
	public int GetLastPatchVersion()
	{
		return PlayerPrefs.GetInt("LastPatchVersion");
	}
	
	public void SetLastPatchVersion(int iVer)
	{
		PlayerPrefs.SetInt("LastPatchVersion", iVer);
	}

	/// <summary>
	/// Maps each key type to a GetText entry. Any other value gives an empty string, as
	/// GetStringDifficultyType does for difficulty.
	/// </summary>
	public string GetStringKeyType( KEY_TYPE eKeyType)
	{
		string strKeyType = string.Empty;

		switch(eKeyType)
		{
		case KEY_TYPE._3KEY:
			strKeyType = I.GetText(8013);
			break;
		case KEY_TYPE._4KEY:
			strKeyType = I.GetText(8014);
			break;
		case KEY_TYPE._5KEY:
			strKeyType = I.GetText(8015);
			break;
		default:
			strKeyType = string.Empty;
			break;
		}
		return strKeyType;
	}

	public string GetStringDifficultyType( DIFFICULTY_TYPE eDifficultyType)
	{
		string strDifficultyType = string.Empty;

		switch(eDifficultyType)
		{
		case DIFFICULTY_TYPE.EASY:
			strDifficultyType = I.GetText(8016);
			break;
		case DIFFICULTY_TYPE.NORMAL:
			strDifficultyType = I.GetText(8017);
			break;
		case DIFFICULTY_TYPE.HARD:
			strDifficultyType = I.GetText(8018);
			break;
		default:
			strDifficultyType = string.Empty;
			break;
		}
		return strDifficultyType;
	}

	/// <summary>
	/// Collects every row with this unlock turn, in table order. The list is empty when there are
	/// none.
	/// </summary>
	public List<MusicNoteData> GetMusicNoteDataFromUnlockTurn_All( int iUnlockTurn)
	{
		List<MusicNoteData> noteDataList = new List<MusicNoteData>();
		foreach( MusicNoteData _iterData in BRIVONOR.Singleton<GameDataManager>.I._listMusicNoteData)
		{
			if( _iterData.unlock_turn == iUnlockTurn)
			{
				noteDataList.Add( _iterData);
			}
		}	

		return noteDataList;
	}

	/// <summary>
	/// Returns only the first matching row, or null.
	/// </summary>
	public MusicNoteData GetMusicNoteDataFromUnlockTurn(int iUnlockTurn)
	{
		foreach(MusicNoteData _iterData in BRIVONOR.Singleton<GameDataManager>.I._listMusicNoteData)
		{
			if(_iterData.unlock_turn == iUnlockTurn)
			{
				return _iterData;
			}
		}
		return null;
	}

	public FeverData GetFeverData(int iIndex)
	{
		return BRIVONOR.Singleton<GameDataManager>.I.GetFeverData(iIndex);
	}

	public JudgeData GetJudgeData(int iIndex)
	{
		return BRIVONOR.Singleton<GameDataManager>.I.GetJudgeData(iIndex);
	}

	public RankData GetRankData(int iIndex)
	{
		return BRIVONOR.Singleton<GameDataManager>.I.GetRankData(iIndex);
	}

	public ScoreData GetScoreData(int iIndex)
	{
		return BRIVONOR.Singleton<GameDataManager>.I.GetScoreData(iIndex);
	}

	public AchievementData GetAchievementData(int iIndex)
	{
		return BRIVONOR.Singleton<GameDataManager>.I.GetAchievementData(iIndex);
	}

	/// <summary>
	/// Resolved once, when the class is first used. CheckExist, Delete and Load all read this path.
	/// </summary>
	static string path = FileManager.GetPath("/gameInfo.txt");
	public static bool CheckExist()
	{
		return System.IO.File.Exists(path);
	}
    
    public static void Delete()
    {
        System.IO.File.Delete(path);
    }

	/// <summary>
	/// Does nothing once an instance exists, including one made by Instance or I, so the file is
	/// read only if Load runs before first access. StreamReader throws when the file is missing,
	/// and CheckExist can test for it.
	/// </summary>
	public static void Load()
	{
		if (_instance != null) return;

        System.IO.StreamReader sr = new System.IO.StreamReader(path);
		string text = sr.ReadToEnd();
		sr.Close ();

		Create(text);
	}
	public static void Save()
	{
	}
	
	/// <summary>
	/// Replaces the shared instance with one parsed from the JSON text, discarding any earlier
	/// state.
	/// </summary>
	public static void Create(string text)
	{	
		_instance = MomoJson.ParseJSONObject<MyGameInfo>(MiniJSON.Json.Deserialize(text));
	}

	/// <summary>
	/// Serialises whatever instance is current, without creating one.
	/// </summary>
	public static string GetInfo()
	{
		return MomoJson.Stringify(_instance);
	}

    public static MyGameInfo Instance
	{
		get 
		{
			if (_instance == null)
				_instance = new MyGameInfo();
			return _instance;
		}
	}
	
	public static MyGameInfo I
	{
		get {
			if (_instance == null)
				_instance = new MyGameInfo();
			return _instance;
		}
	}
	
	/// <summary>
	/// Zero is treated as unset: speed becomes 2 and cardSort becomes 1, while other values are
	/// kept.
	/// </summary>
	public void CheckInfo()
	{
		if (speed == 0) speed = 2;
		if (cardSort == 0) cardSort = 1;
	}
	
	/// <summary>
	/// A comma goes after the digit four places or seven places from the end. For example, 1234567
	/// gives "1,234,567" and 12345 gives "12,345". At most two commas are added, so grouping is
	/// complete up to 999,999,999. Values below 1000, including negatives, are returned unchanged.
	/// </summary>
	public string GetCommaNum(int score)
	{
		string str = (string.Empty + score);
		if (score >= 1000)
		{
			char[] c = str.ToCharArray();
			
			string newStr = string.Empty;
			for (int i = 0; i < c.Length; i++)
			{
				newStr	+= c[i];
				if (i == c.Length-4)newStr += ",";
				else if (i == c.Length-7) newStr += ",";
			}
			return newStr;
		}
		return str;
	}
	
	/// <summary>
	/// Converts degrees to radians; for example, 180 gives PI.
	/// </summary>
	public float GetRandian(float angle)
	{
		return angle * Mathf.PI / 180f;
	}
}
