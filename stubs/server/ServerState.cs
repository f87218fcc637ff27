// Stand-in for the game's server and CDN: the accounts, prices and score tables it keeps in memory.
using System.Collections.Generic;
using System.Linq;

namespace ServerStandIn
{
	public class ServerState
	{
		// Reply codes: 0 is success; the game only tests res != 0.
		public const int RES_OK				= 0;
		public const int RES_NO_ACCOUNT		= 1;	// unknown account_uid (or no player_id)
		public const int RES_NO_DIAMOND		= 2;	// too few diamonds
		public const int RES_NO_ITEM		= 3;	// unknown music or item
		public const int RES_OWNED			= 4;	// already owned (packagecheck: the package is bought)
		public const int RES_NO_RECEIPT		= 5;	// purchase verify: no store receipt exists here

		public const int START_DIAMOND		= 100;
		public const int AD_DIAMOND			= 1;
		public const int MULTI_COST			= 2;
		public const int TOPS_COUNT			= 10;

		// Item types as shop_item.item_type (SHOP_ITEM_TYPE); INGAME marks the consumables 4001/4002.
		public const int TYPE_INGAME		= 0;
		public const int TYPE_DISC			= 3;
		public const int TYPE_SKIN			= 11;
		public const int TYPE_SKIN_PACKAGE	= 12;

		public class Account
		{
			public int			_iUid;
			public int			_iDiamond		= START_DIAMOND;
			public List<int>	_listMusic		= new List<int>();
			public List<int>	_listSkin		= new List<int>();
			public List<int>	_listPackage	= new List<int>();
		}

		public class Score
		{
			public int		_iUid;
			public int		_iScore;
			public string	_strNickName;
			public string	_strCountry;
		}

		// music id -> price in diamonds (only paid songs are sold).
		public static readonly Dictionary<int, int> MusicPrice = new Dictionary<int, int>
		{
			{ 1021, 10 },
		};

		// shop item id -> (item_type, price in diamonds) of the items sold for diamonds (store items are paid in the store).
		public static readonly Dictionary<int, (int type, int cost)> ItemPrice = new Dictionary<int, (int, int)>
		{
			{ 3001, (TYPE_DISC, 5) }, { 3002, (TYPE_DISC, 10) }, { 3003, (TYPE_DISC, 20) },
			{ 4001, (TYPE_INGAME, 2) }, { 4002, (TYPE_INGAME, 2) },
			// skins: 5000 + skin_type*100 + skin_parts+1 (DRAGON 1, RAINBOW 2, SNOW 3; parts NOTE..TOUCH)
			{ 5101, (TYPE_SKIN, 5) }, { 5102, (TYPE_SKIN, 5) }, { 5103, (TYPE_SKIN, 5) }, { 5104, (TYPE_SKIN, 5) }, { 5105, (TYPE_SKIN, 5) },
			{ 5201, (TYPE_SKIN, 5) }, { 5202, (TYPE_SKIN, 5) }, { 5203, (TYPE_SKIN, 5) }, { 5204, (TYPE_SKIN, 5) }, { 5205, (TYPE_SKIN, 5) },
			{ 5301, (TYPE_SKIN, 5) }, { 5302, (TYPE_SKIN, 5) }, { 5303, (TYPE_SKIN, 5) }, { 5304, (TYPE_SKIN, 5) }, { 5305, (TYPE_SKIN, 5) },
			// skin sets (all five parts of one type)
			{ 6001, (TYPE_SKIN_PACKAGE, 20) }, { 6002, (TYPE_SKIN_PACKAGE, 20) }, { 6003, (TYPE_SKIN_PACKAGE, 20) },
		};

		private int _iNextUid = 1001;
		private int _iNextPayload = 1;
		private Dictionary<string, Account> _dicByPlayer = new Dictionary<string, Account>();
		private Dictionary<int, Account> _dicByUid = new Dictionary<int, Account>();
		private Dictionary<int, List<Score>> _dicScores = new Dictionary<int, List<Score>>();

		public Account GetOrCreate(string strPlayerID)
		{
			if (_dicByPlayer.TryGetValue(strPlayerID, out Account account))
				return account;
			account = new Account { _iUid = _iNextUid++ };
			_dicByPlayer[strPlayerID] = account;
			_dicByUid[account._iUid] = account;
			return account;
		}

		public Account Find(int iUid)
		{
			_dicByUid.TryGetValue(iUid, out Account account);
			return account;
		}

		public string NewPayload(Account account, int iItemID)
		{
			return string.Format("payload-{0}-{1}-{2}", account._iUid, iItemID, _iNextPayload++);
		}

		// Keeps the best score per account; the newest nick_name and country go with it.
		public void SetScore(Account account, int iMusicNoteID, int iScore, string strNickName, string strCountry)
		{
			if (!_dicScores.TryGetValue(iMusicNoteID, out List<Score> list))
				_dicScores[iMusicNoteID] = list = new List<Score>();
			Score score = list.Find(s => s._iUid == account._iUid);
			if (score == null)
				list.Add(score = new Score { _iUid = account._iUid });
			if (iScore > score._iScore)
				score._iScore = iScore;
			score._strNickName = strNickName;
			score._strCountry = strCountry;
		}

		public List<Score> GetTops(int iMusicNoteID)
		{
			if (!_dicScores.TryGetValue(iMusicNoteID, out List<Score> list))
				return new List<Score>();
			return list.OrderByDescending(s => s._iScore).Take(TOPS_COUNT).ToList();
		}
	}
}
