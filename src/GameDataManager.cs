/*
 * Loads the game's data tables from text assets under GameData in a Resources folder and answers
 * lookups on them. Each file's text goes through O2Util.Decrypt, and MomoJson turns it into a list
 * held in a field of this singleton. LoadGameData runs every loader in a fixed order. Disc music
 * loading walks the disc list, so it must follow disc loading. Popup and text files are chosen by
 * the user's language. Lookups either scan for the first matching id or index the list by
 * position, and return null when nothing is found.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

// 각 종 데이터 관리하는 클래스
public class GameDataManager : BRIVONOR.Singleton<GameDataManager> 
{
	// 팝업 데이터 리스트
	public List<PopupData>		_listPopupData		= new List<PopupData>();
	/// <summary>
	/// Each loader assigns a fresh list to its field, so these initializers only hold until the
	/// first successful load; loaders that return early on an empty read keep whatever list was
	/// there.
	/// </summary>
	public List<TextData>		_listTextData		= new List<TextData>();
	public List<MusicData>		_listMusicData		= new List<MusicData>();
	public List<MusicNoteData>	_listMusicNoteData	= new List<MusicNoteData>();
	public List<DiscData>		_listDiscData		= new List<DiscData>();
	public List<ShopData>		_listShopData		= new List<ShopData>();
	public List<ShopItemData>	_listShopItemData	= new List<ShopItemData>();
	public List<CommonData>		_listCommonData		= new List<CommonData>();
	public List<FeverData>		_listFeverData		= new List<FeverData>();
	public List<JudgeData>		_listJudgeData		= new List<JudgeData>();
	public List<RankData>		_listRankData		= new List<RankData>();
	public List<ScoreData>		_listScoreData		= new List<ScoreData>();
	public List<AchievementData> _listAchievementData = new List<AchievementData>();
	public List<MusicianData>	_listMusicianData	= new List<MusicianData>();
	public List<VipData>		_listVipData		= new List<VipData>();


	void Init() 
	{
	}	
	// 게임 데이터 로딩
	public void LoadGameData() 
	{
		LoadJSON_CommonData();			//	OK	게임 내 공통으로 쓰이는 데이터
		// Popup and text are the only tables that depend on the user's language; their loaders are
		// public and clear their list first, so either can be called again on its own.
		LoadJSON_PopupData();			//	OK	팝업 데이터
		LoadJSON_TextData();			//	OK	텍스트 데이터
		LoadJSON_MusicData();			//	OK	곡 데이터
		LoadJSON_MusicNoteData();		//	OK	음표 데이터
		LoadJSON_DiscData();			//	OK	곡 리스트 데이터
		// Must stay after LoadJSON_DiscData, because it reads _listDiscData and writes music ids
		// into those disc objects.
		LoadJSON_DiscMusicData();		//	OK	곡 리스트에 포함된 곡 데이터
		LoadJSON_ShopData();			//	OK	상점 페이지 데이터
		LoadJSON_ShopItemData();		//	OK	아이템 데이터
		LoadJSON_FeverData();			//  OK	피버 스코어 데이터
		LoadJSON_JudgeData();			//  OK	판정 스코어 데이터
		LoadJSON_RankData();			//  OK	랭크 스코어 데이터
		LoadJSON_ScoreData();			//  OK	score base&max 데이터
		LoadJSON_AchievementData();		//  OK	업적 데이터
		LoadJSON_VipData();
	}
	// 파일 읽어오기
	string GetStringFromJSON(string strPath)
	{
		string strText = string.Empty;
		try
		{
			// The path is relative to a Resources folder; a missing asset makes the cast give
			// null, and reading .text then throws into the catch below.
			TextAsset textJson = Resources.Load(strPath, typeof(TextAsset)) as TextAsset;
			// Any exception thrown while decrypting is caught below as well.
			strText = O2Util.Decrypt(textJson.text);
		}
		catch (System.Exception exception)
		{			
			DEBUG.LogError("[Exception:{0}]", exception.ToString());
			// Callers get null for any failure; the music, note, disc, shop, fever, judge, rank,
			// score and achievement loaders test for it, while the popup, text, vip and common
			// loaders pass it straight to the deserializer.
			return null;
		}
		return strText;
	}
	// popup data
	public void LoadJSON_PopupData()
	{
		_listPopupData.Clear();
		// The enum-like language value is lowercased into the file name, so a value whose name is
		// Korean gives GameData/popup_korean.json.
		string language = BRIVONOR.Singleton<UserInfo>.I.GetLanguage().ToString().ToLower();
		string strPath	= string.Format("GameData/popup_{0}.json", language);
		string strText = GetStringFromJSON(strPath);
		// Replaces the list just cleared, so the Clear only shows when deserialization throws and
		// leaves the field empty.
		_listPopupData = MomoJson.DeserializeList<PopupData>(strText);
	}
	public PopupData GetPopupData(int iIndex)
	{
		// Returns the first popup whose id matches; duplicates after it are never reached, and an
		// empty list gives null.
		foreach(PopupData popup in _listPopupData)
		{
			if(popup.id == iIndex) return popup;
		}
		
		return null;
	}
	// text data
	public void LoadJSON_TextData()
	{
		_listTextData.Clear();
		string language = BRIVONOR.Singleton<UserInfo>.I.GetLanguage().ToString().ToLower();       
		string strPath	= string.Format("GameData/text_{0}.json", language);
		string strText = GetStringFromJSON(strPath);
		
		_listTextData =  MomoJson.DeserializeList<TextData>(strText);
	}
	/// <summary>
	/// The long argument is compared with an int id after widening, so a value outside int range
	/// never matches.
	/// </summary>
	public TextData GetTextData(long iIndex)
	{
		foreach(TextData text in _listTextData)
		{
			if(text.id == iIndex) return text;
		}
		
		return null;
	}
	// Vip data		
	void LoadJSON_VipData()
	{
		// The read result is passed on without the empty check the music-style loaders use.
		_listVipData = MomoJson.DeserializeList<VipData>(GetStringFromJSON("GameData/vip.json"));
	}
	public VipData GetVipData(int iIndex)
	{
		foreach(VipData vip in _listVipData)
		{
			// Matches on index, where most other lookups here match on id.
			if(vip.index == iIndex) return vip;			
		}
		
		return null;
	}
	// Musician data
	void LoadJSON_MusicianData()
	{
	}
	public MusicianData GetMusicianData(int iIndex)
	{
		foreach(MusicianData musician in _listMusicianData)
		{
			if(musician.id == iIndex)
				return musician;
		}
		
		return null;
	}
	// music data
	void LoadJSON_MusicData()
	{
		string strPath  = string.Format("GameData/music.json");
		string strText	= GetStringFromJSON(strPath);
		// On a failed or empty read this logs the path and returns, keeping the previous music
		// list.
		if(string.IsNullOrEmpty(strText))
		{
			DEBUG.LogError("[GameData is failed:{0}]", strPath);
			return;
		}
		_listMusicData =  MomoJson.DeserializeList<MusicData>(strText);
	}
	/// <summary>
	/// Like GetTextData, a long key against an int id, so values beyond int range return null.
	/// </summary>
	public MusicData GetMusicData(long lIndex)
	{
		foreach(MusicData data in _listMusicData)
		{
			if(data.id == lIndex)
				return data;
		}
		
		return null;
	}
	// music note data
	void LoadJSON_MusicNoteData()
	{
		string strPath  = string.Format("GameData/music_note.json");
		string strText	= GetStringFromJSON(strPath);
		if (string.IsNullOrEmpty(strText))
		{
			DEBUG.LogError("[GameData is failed:{0}]", strPath);
			return;
		}
		_listMusicNoteData  =  MomoJson.DeserializeList<MusicNoteData>(strText);	
	}
	public MusicNoteData GetMusicNoteData(long lMusicNoteID)
	{
		foreach(MusicNoteData data in _listMusicNoteData)
		{
			if(data.id == lMusicNoteID)
				return data;
		}
		
		return null;
	}
	public MusicFilterData GetMusicFilterData(long lID)
	{
		return null;
	}
	// disc data
	void LoadJSON_DiscData()
	{
		string strPath  = string.Format("GameData/disk.json");
		string strText	= GetStringFromJSON(strPath);
		if (string.IsNullOrEmpty(strText))
		{
			DEBUG.LogError("[GameData is failed:{0}]", strPath);
			return;
		}
		_listDiscData  =  MomoJson.DeserializeList<DiscData>(strText);
	}
	public DiscData GetDiscData(long lID)
	{
		foreach(DiscData discData in _listDiscData)
		{
			if(discData.id == lID)
				return discData;
		}
		
		return null;
	}
	// shop data
	void LoadJSON_ShopData()
	{
		string strPath  = string.Format("GameData/shop.json");
		string strText	= GetStringFromJSON(strPath);
		if (string.IsNullOrEmpty(strText))
		{
			DEBUG.LogError("[GameData is failed:{0}]", strPath);
			return;
		}
		_listShopData  =  MomoJson.DeserializeList<ShopData>(strText);		
	}
	/// <summary>
	/// Looks up by position in the file, not by id: with three shop rows, 2 returns the third row,
	/// while 3 and any negative value return null.
	/// </summary>
	public ShopData GetShopData(int iIndex)
	{
		if(iIndex >= 0  && iIndex < _listShopData.Count)
			return _listShopData[iIndex];
		
		return null;
	}

	void LoadJSON_ShopItemData()
	{
		string strPath  = string.Format("GameData/shop_item.json");
		string strText	= GetStringFromJSON(strPath);
		if (string.IsNullOrEmpty(strText))
		{
			DEBUG.LogError("[GameData is failed:{0}]", strPath);
			return;
		}
		_listShopItemData  =  MomoJson.DeserializeList<ShopItemData>(strText);
	}
	public ShopItemData GetShopItemData(int iID)
	{
		foreach(ShopItemData data in _listShopItemData)
		{
			if(data.id == iID)
				return data;
		}
		
		return null;
	}
	/// <summary>
	/// Only rows with os_type 2 qualify, and product_id must match exactly, case included; the
	/// first such row wins.
	/// </summary>
	public ShopItemData GetShopItemData_FromProductID(string strProductID)
	{
		foreach(ShopItemData data in _listShopItemData)
		{
			if(data.os_type == 2 && data.product_id == strProductID)
				return data;
		}
		return null;
	}
	/// <summary>
	/// Exact string match against list_file_name; the first disc with that name is returned.
	/// </summary>
	public DiscData GetDiskDataFromListFileName(string strFileName)
	{
		foreach(DiscData data in _listDiscData)
		{
			if(data.list_file_name == strFileName)
				return data;
		}
		return null;
	}
	// disc에 포함된 곡 리스트
	void LoadJSON_DiscMusicData()
	{
		// Runs once per loaded disc, using the disc objects created by LoadJSON_DiscData.
		foreach(DiscData disc_data in _listDiscData)
		{
			// Discs with tap_is_use 0 or no list file name get no music ids and keep an empty
			// list.
			if(disc_data.tap_is_use == 0) continue;
			if(string.IsNullOrEmpty(disc_data.list_file_name)) continue;
			
			// A list_file_name of disc_01 reads GameData/disc_01.json.
			string strPath	= string.Format("GameData/{0}.json", disc_data.list_file_name);
			string strText	= GetStringFromJSON(strPath);
			// A missing or empty list file skips only this disc; the loop goes on with the next.
			if(string.IsNullOrEmpty(strText)) continue;

			List<DiscMusicData> _listDiscMusic = MomoJson.DeserializeList<DiscMusicData>(strText);
			
			// add id
			foreach(DiscMusicData data in _listDiscMusic)
			{				
				// Ids are appended in the order the list file gives them, so the disc's music
				// order follows that file.
				disc_data._listDiskMusicID.Add(data.music_id);
			}
		}
	}
	// Common Client data
	public void LoadJSON_CommonData()
	{
		string strPath = string.Format("GameData/common_client.json");
		string strText = GetStringFromJSON(strPath);
		// No empty check here, unlike most other loaders.
		_listCommonData	= MomoJson.DeserializeList<CommonData>(strText);
	}
	public CommonData GetCommonData(int iID)
	{
		foreach(CommonData data in _listCommonData)
		{
			if(data.id == iID)
				return data;
		}
		
		return null;
	}
		
	// fever data
	void LoadJSON_FeverData()
	{
		string strPath  = string.Format("GameData/fever_ser.json");
		string strText	= GetStringFromJSON(strPath);
		if (string.IsNullOrEmpty(strText))
		{
			DEBUG.LogError("[GameData is failed:{0}]", strPath);
			return;
		}
		_listFeverData  =  MomoJson.DeserializeList<FeverData>(strText);			
	}
	/// <summary>
	/// Position-based like the shop lookup; the fever rows are used in file order, not keyed by
	/// diff_type.
	/// </summary>
	public FeverData GetFeverData(int iIndex)
	{
		if(iIndex >= 0  && iIndex < _listFeverData.Count)
			return _listFeverData[iIndex];
		
		return null;
	}
	// judge data
	void LoadJSON_JudgeData()
	{
		string strPath  = string.Format("GameData/judge_ser.json");
		string strText	= GetStringFromJSON(strPath);
		if (string.IsNullOrEmpty(strText))
		{
			DEBUG.LogError("[GameData is failed:{0}]", strPath);
			return;
		}
		_listJudgeData  =  MomoJson.DeserializeList<JudgeData>(strText);				
	}
	/// <summary>
	/// Position-based; index 0 is the first judge row in the file.
	/// </summary>
	public JudgeData GetJudgeData(int iIndex)
	{
		if(iIndex >= 0  && iIndex < _listJudgeData.Count)
			return _listJudgeData[iIndex];
		
		return null;
	}
	// rank data
	void LoadJSON_RankData()
	{
		string strPath  = string.Format("GameData/rank_ser.json");
		string strText	= GetStringFromJSON(strPath);
		if (string.IsNullOrEmpty(strText))
		{
			DEBUG.LogError("[GameData is failed:{0}]", strPath);
			return;
		}
		_listRankData  =  MomoJson.DeserializeList<RankData>(strText);			
	}
	/// <summary>
	/// Position-based; an empty rank list returns null for every index.
	/// </summary>
	public RankData GetRankData(int iIndex)
	{
		if(iIndex >= 0  && iIndex < _listRankData.Count)
			return _listRankData[iIndex];
		
		return null;
	}
	
	// score data
	void LoadJSON_ScoreData()
	{
		string strPath  = string.Format("GameData/score_ser.json");
		string strText	= GetStringFromJSON(strPath);
		if (string.IsNullOrEmpty(strText))
		{
			DEBUG.LogError("[GameData is failed:{0}]", strPath);
			return;
		}
		_listScoreData  =  MomoJson.DeserializeList<ScoreData>(strText);			
	}
	/// <summary>
	/// Position-based, not by music_level: with five score rows, 4 returns the last row and 5
	/// returns null.
	/// </summary>
	public ScoreData GetScoreData(int iIndex)
	{
		if(iIndex >= 0  && iIndex < _listScoreData.Count)
			return _listScoreData[iIndex];
		
		return null;
	}
	
	// achievement data
	void LoadJSON_AchievementData()
	{
		string strPath  = string.Format("GameData/achieve.json");
		string strText	= GetStringFromJSON(strPath);
		if (string.IsNullOrEmpty(strText))
		{
			DEBUG.LogError("[GameData is failed:{0}]", strPath);
			return;
		}
		_listAchievementData  =  MomoJson.DeserializeList<AchievementData>(strText);			
	}
	/// <summary>
	/// Scans for the first achievement whose id matches, or null.
	/// </summary>
	public AchievementData GetAchievementData(int iIndex)
	{
		foreach(AchievementData data in _listAchievementData)
		{
			if(data.id == iIndex)
				return data;
		}
		
		return null;
	}
}
	
public class PopupData
{
	/// <summary>
	/// GetPopupData matches on this id.
	/// </summary>
	public int      id;			/// 팝업타입
	public int      type;		/// 타입
	public string   title;		/// 타이틀
	public string   content;	/// 내용
	public int      img;		/// 썸네일	
	public string	btn01;		/// 버튼1
	public string	btn02;		/// 버튼2
}

/// 장착형 데이터
public class VipData
{
	/// <summary>
	/// GetVipData matches on this field rather than on vip_level.
	/// </summary>
	public int	index;
	public int  vip_level;
	public string	title;
	public string	content;
}

// 연주자 데이터
public class MusicianData
{
	public int		id;
	public int		name_text_id;
	public string	img;
	public int		inst_slot_count;
	public int		skill_id;
	public int		lvup_pay_type;
	public int		lvup_pay_cost;
}

public class MusicNoteData
{
	public int      id;					//악보 ID
	public int      music_id;				//곡 ID
	public int      key_type;			//KEY 327page - NoteMusic.cs
	public int      diff_type;			//난이도
	public int      note_level;			//레벨
	public int      note_count;			//음표 개수
	public int      unlock_turn;
	public string	youtube_link;		
	public int      unlock_grade;		//해금타입	
}
public class MusicData
{
	/// <summary>
	/// GetMusicData matches on this id.
	/// </summary>
	public int		id;								//곡 ID
	public int		title_text_id;					//곡 타이틀
	public int		maker_text_id;					//메이커
	public string	file_name;						//파일 이름
	public long		bpm_grade;						//난이도별 bpm
	public int		new_song;						//신곡 유무
	public List<long>	include_key;				//사용하는 key
	public int		bbppmm;							//배배뿜 곡 여부
	public int		default_type;					//곡 기본 타입
	public int		pay_cost;						//리버보석 가격
	
	/// <summary>
	/// Any nonzero new_song, negatives included, counts as new; only 0 means not new.
	/// </summary>
	public bool IsNew() 
	{ 
		if(new_song == 0) return false;		// not new_song
		return true; 
	}
}

public class TextData
{
	public int	id;
	public string text;
}

/// 음표 탭 필터 데이터
public class MusicFilterData
{
	public int id;			// 필터데이터 ID
	public int home_disc;	// HOME 가운데 disc 사용 유무
	public int filter_tap;	// 필터 탭 사용 유무
	public int music_id;		
}	
// disk
public class DiscData
{
	public	int						id;
	public	int						disk_number;
	public	string					disk_img;
	public	int						name_text_id;			//	Disc이름 TEXT_ID
	public	int						tap_number;
	public	int						tap_is_use;
	public	int						tap_text_id;
	public	int						start_id;
	public	int						end_id;
	public	string					list_file_name;			//	포함된 리스트
	/// <summary>
	/// Filled from the disc's list file by LoadJSON_DiscMusicData; the initializer keeps it
	/// non-null for discs that get no ids.
	/// </summary>
	public	List<int>				_listDiskMusicID = new List<int>();
}
// shop
public class ShopData
{
	public	int				id;
	public	int				os_type;
	public	int				shop_type;
	public	int				package_id;
	public	List<int>		item_id;
	public	int				shop_use;
}

public class ShopItemData
{
	public	int				id;
	public	string			product_id;
	public	int				os_type;
	public	int				item_type;
	public	string			item_img;
	public	int				name_text_id;
	public	int				info_text_id;
	public	int				item_count;
	public	int				pay_type;
	public	float			pay_cost;
	public	int				bonus_count;
	public	int				skin_type;
	public	int				skin_parts;
	public	List<int>		pack_item_id;
	
	/// <summary>
	/// These two start as empty strings rather than null.
	/// </summary>
	public	string			product_price			= string.Empty;
	public	string			price_currency_code		= string.Empty;
}

//	Disc-MusicList
public class DiscMusicData
{
	public	int				id;
	/// <summary>
	/// The only field read, when it is copied into the owning disc's id list.
	/// </summary>
	public	int				music_id;
}
//	Common-Client
public class CommonData
{
	public	int				id;
	public	string			name;
	public	int				value;
	public	int				start_id;
	public	int				end_id;
}
//	Fever-Server
public class FeverData
{
	public	float			diff_type;				//	난이도
	public	float			fever_count;			//	FVR카운트
	public	float			fever_weight;			//	FVR카운트(가중치)
}
//	JudgeData-Server
public class JudgeData
{
	public	float			judge_grade;			//	판정
	public  float			judge_weight;			//	판정(가중치)
}
//	RankData-Server
public class RankData
{
	public	float			rank_grade;				//	랭크
	public	float			rank_weight;			//	랭크(가중치)
}
//	ScoreData-Server
public class ScoreData
{
	/// <summary>
	/// GetScoreData picks rows by position, so this level is not used as the key there.
	/// </summary>
	public	int				music_level;			//	곡 레벨
	public	int				max_score;				//	최고점수
	public	int				base_score;				//	기본점수
	public	int				combo_score;			//	콤보점수
	public	int				fever_score;			//	피버점수
}
//	AchievementData-Server
public class AchievementData
{
	public	int				id;						//	ID
	public	string			achieve_ios_id;			//	achive_id
	public	string			achieve_aos_id;			//	achive_id

}	
