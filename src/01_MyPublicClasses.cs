using UnityEngine;
using System.Collections.Generic;
using System.Net.Sockets;
	/// <summary>
/// Set select info.
/// </summary>
public class SetSelectInfo
{
	public int		_iSetID					= 0;
	public string	_strSetName				= string.Empty;
	public bool		_bOpened				= false;
	public int		_iCompleteGuage			= 0;
	public bool		_bCurr					= false;
}

/// <summary>
/// URL path info.
/// </summary>
public class URLPathInfo {
	public string	os;
	public string	base_url;
}

/// <summary>
/// Music Info.
/// </summary>
public class MusicInfo
{	
	#region - User Data -

	/// <summary>
	/// The ID.
	/// </summary>
	int	_lID	= 0;
	/// <summary>
	/// The music data.
	/// </summary>
	public MusicData	_music_data	= null;
	/// <summary>
	/// The current play music note ID.
	/// </summary>
	public long	_lCurrPlayMusicNoteID	= 0L;

	/// <summary>
	/// The list play info.
	/// </summary>
	public List<MusicPlayInfo>	_listPlayInfo	= new List<MusicPlayInfo>();

	#endregion

	#region - Get Data -

	/// <summary>
	/// Find Music ID.
	/// </summary>
	/// <returns>The music I.</returns>
	public int	GetMusicID() {
		// _lID is set only by SettingInfo, so this is 0 until that runs.
		return	_lID;
	}

	/// <summary>
	/// Gets the file name.
	/// </summary>
	/// <returns>The file name.</returns>
	public string	GetFileName() {
		// Every getter that reads _music_data needs SettingInfo to have run first. Before that,
		// _music_data is null and the call throws.
		return _music_data.file_name;
	}

	/// <summary>
	/// Gets the title.
	/// </summary>
	/// <returns>The title.</returns>
	public string	GetTitle() {
		// Title and artist are stored as text IDs and resolved through MyGameInfo on each call, so
		// the strings follow its current text table.
		return	MyGameInfo.I.GetText(_music_data.title_text_id);
	}
	/// <summary>
	/// Gets the artist.
	/// </summary>
	/// <returns>The artist.</returns>
	public string	GetArtist() {
		return	MyGameInfo.I.GetText(_music_data.maker_text_id);
	}
	/// <summary>
	/// Gets the B.
	/// </summary>
	/// <returns>The bp.</returns>
	public int		GetBPM() {
		return	_music_data.bbppmm;
	}

	/// <summary>
	/// 노래 지불 비용.
	/// </summary>
	/// <returns><c>true</c>, if pay cost was ised, <c>false</c> otherwise.</returns>
	public bool		IsPayCost() {
		// Only a positive pay_cost counts as paid. Zero and negatives count as free.
		if(_music_data.pay_cost > 0) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// Settings the info.
	/// </summary>
	/// <param name="music_data">The music data.</param>
	public void SettingInfo(MusicData music_data) {
		// The id is an int and is copied here, so GetMusicID keeps the value from this call even
		// if music_data.id changes later.
		_lID		= music_data.id;
		_music_data	= music_data;
	}

	/// <summary>
	/// Whether or not you have Key.
	/// </summary>
	/// <returns><c>true</c>, if using key was ised, <c>false</c> otherwise.</returns>
	/// <param name="eKeyType">E key type.</param>
	public	bool IsUsingKey(KEY_TYPE eKeyType) {
		return MyGameInfo.I.IsUsingKey(_music_data.id, eKeyType);
	}

	/// <summary>
	/// Determines whether this instance is new.
	/// </summary>
	/// <returns><c>true</c> if this instance is new; otherwise, <c>false</c>.</returns>
	public bool IsNew() {
		return _music_data.IsNew();
	}

	#endregion
	
	#region - Play info -

	/// <summary>
	/// Settings the play info.
	/// </summary>
	/// <param name="play_info">Play info.</param>
	public void SettingPlayInfo(MusicPlayInfo play_info) {
		// Keeps at most one entry per musicNoteID. An existing entry is removed and the new one is
		// appended, so a replaced entry moves to the end of the list.
		if(IsExistPlayInfo(play_info)) {
			DeletePlayInfo(play_info.musicNoteID);
		}

		_listPlayInfo.Add(play_info);
	}
	/// <summary>
	/// Determines whether this instance is exist play info the specified play_info.
	/// </summary>
	/// <returns><c>true</c> if this instance is exist play info the specified play_info; otherwise, <c>false</c>.</returns>
	/// <param name="play_info">Play info.</param>
	public bool IsExistPlayInfo(MusicPlayInfo play_info) {
		foreach(MusicPlayInfo info in _listPlayInfo) {
			if(info.musicNoteID == play_info.musicNoteID) {
				return true;
			}
		}

		return false;
	}
	/// <summary>
	/// Deletes the play info.
	/// </summary>
	/// <param name="iMusicNoteID">Music note ID.</param>
	public void DeletePlayInfo(int iMusicNoteID) {
		// Only the first entry with this ID is removed. An ID with no entry leaves the list
		// unchanged.
		foreach(MusicPlayInfo info in _listPlayInfo) {
			if(info.musicNoteID == iMusicNoteID) {
				// The break right after Remove is required: continuing the foreach after changing
				// the list would throw InvalidOperationException.
				_listPlayInfo.Remove(info);
				break;
			}
		}
	}

	/// <summary>
	/// Gets the play count.
	/// </summary>
	/// <returns>The play count.</returns>
	public int GetPlayCount(KEY_TYPE eKeyType, DIFFICULTY_TYPE eDifficultyType) {
		// Entries whose note data lookup returns null are skipped. The first entry matching both
		// key and difficulty wins, and no match gives 0.
		foreach(MusicPlayInfo info in _listPlayInfo) {
			MusicNoteData noteData = MyGameInfo.I.GetMusicNoteData(info.musicNoteID);
			if(noteData == null) {
				continue;
			}
		     
			if(noteData.key_type == (int)eKeyType && noteData.diff_type == (int)eDifficultyType) {
				return		info.playCount;
			}
		}

		return 0;
	}

	#endregion

	/// <summary>
	/// Gets the music level.
	/// </summary>
	/// <returns>The music level.</returns>
	/// <param name="eKeyType">E key type.</param>
	/// <param name="eDiffType">E diff type.</param>
	public int GetMusicLevel(KEY_TYPE eKeyType, DIFFICULTY_TYPE eDiffType) {
		int iLv			= 0;
		// 0 stands both for missing note data and for a stored level of 0.
		MusicNoteData noteData = GetMusicNoteData(eKeyType, eDiffType);
		if(noteData == null) {
			return 0;
		}
		iLv = noteData.note_level;
		return	iLv;
	}

	/// <summary>
	/// Gets the music note data.
	/// </summary>
	/// <returns>The music note data.</returns>
	/// <param name="eKeyType">E key type.</param>
	/// <param name="eDiffType">E diff type.</param>
	public MusicNoteData GetMusicNoteData(KEY_TYPE eKeyType, DIFFICULTY_TYPE eDiffType) {
		return	MyGameInfo.I.GetMusicNoteData(_music_data.id, eKeyType, eDiffType);
	}

	/// <summary>
	/// Gets the price.
	/// </summary>
	/// <returns>The price.</returns>
	public int GetPrice() {
		return	_music_data.pay_cost;
	}

	/// <summary>
	/// Gets the mission music note data.
	/// </summary>
	/// <returns>The mission music note data.</returns>
	/// <param name="eKeyType">E key type.</param>
	/// <param name="eDiffType">E diff type.</param>
	public MusicNoteData GetMissionMusicNoteData(KEY_TYPE eKeyType, DIFFICULTY_TYPE eDiffType) {
		MusicNoteData noteData = GetMusicNoteData(eKeyType, eDiffType);
		if(noteData == null) {
			return null;
		}

		// Looks up the note data for the turn before this one: unlock_turn 5 asks for turn 4, and
		// unlock_turn 1 asks for turn 0. Whatever the lookup returns, null included, is passed
		// back.
		int iMissionTurn = noteData.unlock_turn - 1;
		MusicNoteData retNoteData = MyGameInfo.I.GetMusicNoteDataFromUnlockTurn(iMissionTurn);

		return retNoteData;
	}
}

public class CustomInfo {
	public string				account_id	= string.Empty;
	public int					diamond		= 0;
	public int					disc		= 0;
	public string				nickname	= string.Empty;
	public long					time_disc_regen = 0L;
	public int					unlock_turn	= 1;

	public List<int>			list_skin			= new List<int>();

	public List<int>			list_buyed_music	= new List<int>();
	public List<int>			list_buyed_skin		= new List<int>();

	public List<int>			list_played_music	= new List<int>();

	public List<Record>			records				= new List<Record>();
	public List<BestScore>		list_best_score		= new List<BestScore>();

	public List<int>			list_achievement	= new List<int>();
}

public class MusicPlayInfo {
	public int					musicNoteID		= 0;
	public int					playCount		= 0;
	public int					bestScore		= 0;
	public GAME_SCORE_GRADE		bestGrade;
}

public class GameNoteInfo {
	public KEY_INDEX	keyIndex;
	public JUDGE_GRADE	judgeGrade;
}

public class Musician {
	public int	id;
	public bool	inUse;
}

/// <summary>
/// Packet.
/// </summary>
public class Packet {
	/// <summary>
	/// Each request subclass sets this inside Invoke, so it stays empty until Invoke has run. Read
	/// it only afterwards.
	/// </summary>
	public string _strURL = string.Empty;

	/// <summary>
	/// Invoke this instance.
	/// </summary>
	public virtual Dictionary<string, object> Invoke() {
		// The base returns an empty body and sets no URL. Response classes derive from Packet
		// without overriding Invoke.
		Dictionary<string, object>	dicRet = new Dictionary<string, object>();
		dicRet.Clear();
		return dicRet;
	}
}
/// <summary>
/// Res packet.
/// </summary>
public class ResPacket : Packet {
	public string strPacket = string.Empty;
}

/// <summary>
/// REQ app version.
/// </summary>
public class Packet_ReqAppVersion : Packet {
	public	string		os_type		= string.Empty;
	
	public override Dictionary<string, object> Invoke() {
		// The path is appended directly to GetURL_SERVER's value, so a trailing '/' there would
		// produce "//". Every request below builds its URL the same way.
		_strURL = string.Format("{0}{1}", CNetwork.I.GetURL_SERVER(), "/obrorel/api/app/version");
		
		Dictionary<string, object>	dicRet = new Dictionary<string, object>();
		dicRet.Clear();
		
		// Dictionary keys are the server's parameter names, so renaming one changes the request.
		// Add throws on a repeated key, so each key may appear only once.
		dicRet.Add("os_type",		os_type);
		return dicRet;
	}
}
/// <summary>
/// RES app version.
/// </summary>
public class Packet_ResAppVersion {
	public int		res;
	public string	ver;
	public string	url;
}

/// <summary>
/// Packet REQ account UID.
/// </summary>
public class Packet_ReqAccountID : Packet {
	public	string		os_type		= string.Empty;
	public	string		player_id;
	
	public override Dictionary<string, object> Invoke() {
		// The body carries no account_uid; Packet_ResAccountID returns one.
		_strURL = string.Format("{0}{1}", CNetwork.I.GetURL_SERVER(), "/obrorel/api/account/uid");
		
		Dictionary<string, object>	dicRet = new Dictionary<string, object>();
		dicRet.Clear();
		
		dicRet.Add("os_type",		os_type);
		dicRet.Add("player_id",		player_id);
		return dicRet;
	}
}

/// <summary>
/// Packet RES account UID.
/// </summary>
public class Packet_ResAccountID {
	public int		res;
	public int		account_uid;
}

/// <summary>
/// Packet REQ account diamond.
/// </summary>
public class Packet_ReqAccountDiamond : Packet {
	public	string		os_type		= string.Empty;
	public	string		player_id	= string.Empty;
	public	int			account_uid;
	
	public override Dictionary<string, object> Invoke() {
		// account_uid has no initializer, so an unset value goes out as 0. player_id in
		// Packet_ReqAccountID has none either and goes out as null.
		_strURL = string.Format("{0}{1}", CNetwork.I.GetURL_SERVER(), "/obrorel/api/game/account/diamond");
		
		Dictionary<string, object>	dicRet = new Dictionary<string, object>();
		dicRet.Clear();
		
		dicRet.Add("os_type",		os_type);
		dicRet.Add("player_id",		player_id);
		dicRet.Add("account_uid",	account_uid);
		return dicRet;
	}	
}

/// <summary>
/// Packet RES account diamond.
/// </summary>
public class Packet_ResAccountDiamond : Packet {
	public int		res;
	public int		dia;
}

/// <summary>
/// REQ account musics.
/// </summary>
public class Packet_ReqAccountMusics : Packet {
	public	string		os_type		= string.Empty;
	public	string		player_id	= string.Empty;
	public	int			account_uid;
	
	public override Dictionary<string, object> Invoke() {
		_strURL = string.Format("{0}{1}", CNetwork.I.GetURL_SERVER(), "/obrorel/api/game/account/musics");
		
		Dictionary<string, object>	dicRet = new Dictionary<string, object>();
		dicRet.Clear();
		
		dicRet.Add("os_type",		os_type);
		dicRet.Add("player_id",		player_id);
		dicRet.Add("account_uid",	account_uid);
		return dicRet;
	}
}

/// <summary>
/// RES account musics.
/// </summary>
public class Packet_ResAccountMusics : Packet {
	public int		res;
	public List<int> musics;
}

/// <summary>
/// REQ account skins.
/// </summary>
public class Packet_ReqAccountSkins : Packet {
	public	string		os_type		= string.Empty;
	public	string		player_id	= string.Empty;
	public	int			account_uid;
	
	public override Dictionary<string, object> Invoke() {
		// Same body as the diamond and musics requests; only the path differs.
		_strURL = string.Format("{0}{1}", CNetwork.I.GetURL_SERVER(), "/obrorel/api/game/account/skins");
		
		Dictionary<string, object>	dicRet = new Dictionary<string, object>();
		dicRet.Clear();
		
		dicRet.Add("os_type",		os_type);
		dicRet.Add("player_id",		player_id);
		dicRet.Add("account_uid",	account_uid);
		return dicRet;
	}
}

/// <summary>
/// RES account skins.
/// </summary>
public class Packet_ResAccountSkins : Packet {
	public int			res;
	public List<int>	skins;
}

/// <summary>
/// REQ purchase verify IOS.
/// </summary>
public class Packet_ReqPurchaseVerify_IOS : Packet {
	public	string		os_type			= string.Empty;
	public	string		player_id		= string.Empty;
	public	int			account_uid;
	public	int			item_id;
	public	string		transaction_id	= string.Empty;
	public	string		receipt_data	= string.Empty;
	
	public override Dictionary<string, object> Invoke() {
		// Sends transaction_id together with receipt_data. The Google verify requests send
		// signature instead.
		_strURL = string.Format("{0}{1}", CNetwork.I.GetURL_SERVER(), "/obrorel/api/purchase/apple/verify");
		
		Dictionary<string, object>	dicRet = new Dictionary<string, object>();
		dicRet.Clear();
		
		dicRet.Add("os_type",			os_type);
		dicRet.Add("player_id",			player_id);
		dicRet.Add("account_uid",		account_uid);
		dicRet.Add("item_id",			item_id);
		dicRet.Add("transaction_id",	transaction_id);
		dicRet.Add("receipt_data",		receipt_data);
		return dicRet;
	}
}

/// <summary>
/// RES purchase verify IOS.
/// </summary>
public class Packet_ResPurchaseVerify_IOS : Packet {
	public	int				res;
	public	int				dia;
	public	List<int>		get_items;
}

/// <summary>
/// REQ purchase payload.
/// </summary>
public class Packet_ReqPurchasePayload : Packet {
	public	string		os_type			= string.Empty;
	public	string		player_id		= string.Empty;
	public	int			account_uid;
	public	int			item_id;
	
	public override Dictionary<string, object> Invoke() {
		// The body has no receipt. Packet_ResPurchasePayload returns a payload string.
		_strURL = string.Format("{0}{1}", CNetwork.I.GetURL_SERVER(), "/obrorel/api/purchase/google/payload");
		
		Dictionary<string, object>	dicRet = new Dictionary<string, object>();
		dicRet.Clear();
		
		dicRet.Add("os_type",		os_type);
		dicRet.Add("player_id",		player_id);
		dicRet.Add("account_uid",	account_uid);
		dicRet.Add("item_id",		item_id);
		return dicRet;
	}
}

/// <summary>
/// Packet RES purchase payload.
/// </summary>
public class Packet_ResPurchasePayload : Packet {
	public int			res;
	public string		payload;
}

/// <summary>
/// REQ purchase verify AOS.
/// </summary>
public class Packet_ReqPurchaseVerify_AOS : Packet {
	public	string		os_type			= string.Empty;
	public	string		player_id		= string.Empty;
	public	int			account_uid;
	public	int			item_id;
	public	string		receipt_data	= string.Empty;
	public	string		signature		= string.Empty;
	
	public override Dictionary<string, object> Invoke() {
		// Sends the same six keys as the promotion request; only the path differs.
		_strURL = string.Format("{0}{1}", CNetwork.I.GetURL_SERVER(), "/obrorel/api/purchase/google/verify");
		
		Dictionary<string, object>	dicRet = new Dictionary<string, object>();
		dicRet.Clear();
		
		dicRet.Add("os_type",			os_type);
		dicRet.Add("player_id",			player_id);
		dicRet.Add("account_uid",		account_uid);
		dicRet.Add("item_id",			item_id);
		dicRet.Add("receipt_data",		receipt_data);
		dicRet.Add("signature",			signature);
		return dicRet;
	}
}

/// <summary>
/// Packet RES purchase verify AOS.
/// </summary>
public class Packet_ResPurchaseVerify_AOS : Packet {
	public	int				res;
	public	int				dia;
	public	List<int>		get_items;
}

/// <summary>
/// REQ purchase verify promotion.
/// </summary>
public class Packet_ReqPurchaseVerify_Promotion : Packet {
	public	string		os_type			= string.Empty;
	public	string		player_id		= string.Empty;
	public	int			account_uid;
	public	int			item_id;
	public	string		receipt_data	= string.Empty;
	public	string		signature		= string.Empty;
	
	public override Dictionary<string, object> Invoke() {
		_strURL = string.Format("{0}{1}", CNetwork.I.GetURL_SERVER(), "/obrorel/api/purchase/google/verifypromotion");
		
		Dictionary<string, object>	dicRet = new Dictionary<string, object>();
		dicRet.Clear();
		
		dicRet.Add("os_type",			os_type);
		dicRet.Add("player_id",			player_id);
		dicRet.Add("account_uid",		account_uid);
		dicRet.Add("item_id",			item_id);
		dicRet.Add("receipt_data",		receipt_data);
		dicRet.Add("signature",			signature);
		return dicRet;
	}
}

/// <summary>
/// Packet RES purchase verify promotion.
/// </summary>
public class Packet_ResPurchaseVerify_Promotion : Packet {
	public	int				res;
	public	int				dia;
	public	List<int>		get_items;
}

/// <summary>
/// REQ buy music.
/// </summary>
public class Packet_ReqBuyMusic : Packet {
	public	string		os_type			= string.Empty;
	public	string		player_id		= string.Empty;
	public	int			account_uid;
	public	int			music_id;

	
	public override Dictionary<string, object> Invoke() {
		// Packet_ResBuyMusic carries music_id and dia back.
		_strURL = string.Format("{0}{1}", CNetwork.I.GetURL_SERVER(), "/obrorel/api/game/buy/music");
		
		Dictionary<string, object>	dicRet = new Dictionary<string, object>();
		dicRet.Clear();
		
		dicRet.Add("os_type",			os_type);
		dicRet.Add("player_id",			player_id);
		dicRet.Add("account_uid",		account_uid);
		dicRet.Add("music_id",			music_id);
		return dicRet;
	}
}

/// <summary>
/// Packet RES buy music.
/// </summary>
public class Packet_ResBuyMusic : Packet {
	public	int				res;
	public	int				music_id;
	public	int				dia;
}

/// <summary>
/// Packet REQ buy item.
/// </summary>
public class Packet_ReqBuyItem : Packet {
	public	string		os_type			= string.Empty;
	public	string		player_id		= string.Empty;
	public	int			account_uid;
	public	int			item_id;
	
	public override Dictionary<string, object> Invoke() {
		// Same shape as the buy music request, with item_id in place of music_id.
		_strURL = string.Format("{0}{1}", CNetwork.I.GetURL_SERVER(), "/obrorel/api/game/buy/item");
		
		Dictionary<string, object>	dicRet = new Dictionary<string, object>();
		dicRet.Clear();
		
		dicRet.Add("os_type",			os_type);
		dicRet.Add("player_id",			player_id);
		dicRet.Add("account_uid",		account_uid);
		dicRet.Add("item_id",			item_id);
		return dicRet;
	}
}

/// <summary>
/// Packet RES buy item.
/// </summary>
public class Packet_ResBuyItem : Packet {
	public	int				res;
	public	int				item_id;
	public	int				dia;
}

/// <summary>
/// Packet REQ score update.
/// </summary>
public class Packet_ReqScoreUpdate : Packet {
	public	string		os_type			= string.Empty;
	public	string		player_id		= string.Empty;
	public	int			account_uid;
	public	int			music_note_id;
	public	int			score;
	public	string		nick_name		= string.Empty;
	public	string		country			= string.Empty;
	
	public override Dictionary<string, object> Invoke() {
		// nick_name and country are sent along with the score. The reply holds a RankInfo list.
		_strURL = string.Format("{0}{1}", CNetwork.I.GetURL_SERVER(), "/obrorel/api/game/play/score/update");
		
		Dictionary<string, object>	dicRet = new Dictionary<string, object>();
		dicRet.Clear();
		
		dicRet.Add("os_type",			os_type);
		dicRet.Add("player_id",			player_id);
		dicRet.Add("account_uid",		account_uid);
		dicRet.Add("music_note_id",		music_note_id);
		dicRet.Add("score",				score);
		dicRet.Add("nick_name",			nick_name);
		dicRet.Add("country",			country);
		return dicRet;
	}
}

/// <summary>
/// Packet RES score update.
/// </summary>
public class Packet_ResScoreUpdate : Packet {
	public	int				res;
	public	List<RankInfo>	scores;
}

/// <summary>
/// Packet REQ score tops.
/// </summary>
public class Packet_ReqScoreTops : Packet {
	public	string		os_type			= string.Empty;
	public	string		player_id		= string.Empty;
	public	int			account_uid;
	public	int			music_note_id;
	public	string		country			= string.Empty;
	
	public override Dictionary<string, object> Invoke() {
		_strURL = string.Format("{0}{1}", CNetwork.I.GetURL_SERVER(), "/obrorel/api/game/play/score/tops");
		
		Dictionary<string, object>	dicRet = new Dictionary<string, object>();
		dicRet.Clear();
		
		dicRet.Add("os_type",			os_type);
		dicRet.Add("player_id",			player_id);
		dicRet.Add("account_uid",		account_uid);
		dicRet.Add("music_note_id",		music_note_id);
		dicRet.Add("country",			country);
		return dicRet;
	}
}

/// <summary>
/// Packet RES score tops.
/// </summary>
public class Packet_ResScoreTops : Packet {
	public	int				res;
	public	List<RankInfo>	scores;
}
