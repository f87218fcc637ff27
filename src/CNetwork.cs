using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CNetwork : MonoBehaviour
{
	/// <summary>
	/// Callback signature that SendPacket invokes with the wrapped reply text once a request
	/// completes without a transport error.
	/// </summary>
	public delegate void DelegatePacket(ResPacket packet);

	/// <summary>
	/// GetURL_SERVER and GetURL_CDN choose between this pair and the test pair below according to
	/// _bTestServer. Each request packet appends its own path to the server base.
	/// </summary>
	public const string BASE_URL_SERVER = "https://api.rhythm-server.example";

	public const string BASE_URL_CDN = "http://cdn.rhythm-server.example";

	public const string BASE_URL_SERVER_TEST = "http://203.0.113.10";

	public const string BASE_URL_CDN_TEST = "http://cdn-test.rhythm-server.example";

	/// <summary>
	/// Read on every URL call, and packets call GetURL_SERVER inside Invoke. Changing it therefore
	/// redirects only requests built after the change, not ones already in flight.
	/// </summary>
	public bool _bTestServer;

	/// <summary>
	/// Only read and written through IsOnline and SetOnline; no request or reply handler in this
	/// class changes it.
	/// </summary>
	private bool _bOnline;

	[HideInInspector]
	public int _iItemID;

	[HideInInspector]
	public bool _bReqConnect;

	public DateTime _dtReqConnect;

	/// <summary>
	/// Only touched through setIsConnecting and getIsConnecting; no request in this class sets it.
	/// </summary>
	private bool isConnecting;

	/// <summary>
	/// Guards ReqCheckPackage so that only one package check runs at a time. ResCheckPackage clears
	/// it on any reply, and SendPacket clears it on a transport error.
	/// </summary>
	private bool _isChecking;

	/// <summary>
	/// Set in Awake to the component being woken, so if two are woken, the later one replaces the
	/// earlier.
	/// </summary>
	private static CNetwork _instance = null;

	/// <summary>
	/// OS type sent in the requests; it stays empty until Awake sets it.
	/// </summary>
	private string _strOSType = string.Empty;

	[HideInInspector]
	public string _strPlayerID = string.Empty;

	[HideInInspector]
	public string _strNickName = string.Empty;

	/// <summary>
	/// Store page URL. It starts as the value set in Awake and is replaced by the url field of each
	/// version reply whose res is 0.
	/// </summary>
	private string _strURLNewestApp = string.Empty;

	public static CNetwork Instance =>
		_instance;

	public static CNetwork I =>
		_instance;

	public bool IsOnline()
	{
		return _bOnline;
	}

	public void SetOnline(bool bOnline)
	{
		_bOnline = bOnline;
	}

	public string GetURLNewestApp()
	{
		return _strURLNewestApp;
	}

	public void setIsConnecting(bool state)
	{
		isConnecting = state;
	}

	public bool getIsConnecting()
	{
		return isConnecting;
	}

	private void Awake()
	{
		DEBUG.Log("[CNetwork.Awake]");
		// Registered first so that packets built later can reach this component through CNetwork.I
		// when they build their URLs.
		_instance = this;
		// The OS type is a constant, so every request reports the same value whatever the device.
		_strOSType = "google";
		_strURLNewestApp = "https://play.google.com/store/apps/details?id=com.example.rhythmgame";
	}

	public string GetURL_SERVER()
	{
		if (_bTestServer)
		{
			return BASE_URL_SERVER_TEST;
		}
		return BASE_URL_SERVER;
	}

	public string GetURL_CDN()
	{
		if (_bTestServer)
		{
			return BASE_URL_CDN_TEST;
		}
		return BASE_URL_CDN;
	}

	/// <summary>
	/// Runs one request per coroutine; several can be in flight at once, each with its own packet
	/// and callback.
	/// </summary>
	public IEnumerator SendPacket(Packet packet, DelegatePacket delegatePacket)
	{
		Dictionary<string, object> dicPacket;
		// Invoke both builds the form data and sets packet._strURL, so it has to run before the
		// WWW is created below.
		dicPacket = packet.Invoke();
		if (dicPacket.Count <= 0)
		{
			DEBUG.LogError("[SendPacket][Packet data is failed]");
			yield return null;
		}
		// Each value is posted as its ToString form, so an int such as account_uid 42 is sent as
		// the text 42.
		WWWForm wwwform = new WWWForm();
		foreach (KeyValuePair<string, object> item in dicPacket)
		{
			wwwform.AddField(item.Key, item.Value.ToString());
		}
		// Passing a form makes WWW send a POST to the URL that Invoke just set.
		WWW reqPacket = new WWW(packet._strURL, wwwform);
		// Polls once per frame until the request completes; the loop itself has no time limit.
		do
		{
			yield return null;
		}
		while (!reqPacket.isDone);
		// On a transport error the callback is never invoked, so the caller's indicator and the
		// package check's flag are released here; the login's connect flag is left to Load's
		// 20-second check, which reports the failure.
		if (reqPacket.error != null)
		{
			DEBUG.LogError($"[Packet is not received:{packet.ToString()}][error : {reqPacket.error}]");
			Indicator.I.Hide();
			_isChecking = false;
			yield return null;
		}
		else
		{
			// The callback receives only the raw reply text, and each Res method deserializes it
			// into its own reply type.
			ResPacket res_packet = new ResPacket();
			res_packet.strPacket = reqPacket.text;
			delegatePacket(res_packet);
		}
		yield return null;
	}

	/// <summary>
	/// Returns 0 whenever the native version is missing or does not parse once its dots are
	/// removed, so 0 means unknown. For example, "1.2.a" becomes "12a", which fails to parse.
	/// </summary>
	public int GetCurrVersion()
	{
		int iVersion = 0;
		string version = NativeCall_System.Instance.getVersion();
		if (version == null)
		{
			return 0;
		}
		// Dots are stripped into one integer, so "1.2.3" becomes 123. ResAppVersion compares the
		// versions part by part and uses this number only to see that the version reads.
		if (!int.TryParse(version.Replace(".", string.Empty), out iVersion))
		{
			DEBUG.LogError("[GetCurrVersion][Version is failed.]");
			return 0;
		}
		return iVersion;
	}

	/// <summary>
	/// Starts the login chain from this class. Only the OS type is sent with this request.
	/// </summary>
	public void ReqAppVersion()
	{
		DEBUG.Log("[LoginStep #3][ReqAppVersion]");
		Packet_ReqAppVersion packet_ReqAppVersion = new Packet_ReqAppVersion();
		packet_ReqAppVersion.os_type = _strOSType;
		// The pending flag and its start time are set together, just before the coroutine starts.
		I._bReqConnect = true;
		I._dtReqConnect = DateTime.Now;
		StartCoroutine(SendPacket(packet_ReqAppVersion, ResAppVersion));
	}

	public void ResAppVersion(ResPacket res_packet)
	{
		DEBUG.Log("[LoginStep #4][ResAppVersion]");
		Packet_ResAppVersion packet_ResAppVersion = MomoJson.Deserialize<Packet_ResAppVersion>(res_packet.strPacket);
		// Cleared before the res check, so a server-side failure also ends the pending connect.
		I._bReqConnect = false;
		// On a non-zero res, the chain stops here, the indicator is hidden, and no account request
		// is sent.
		if (packet_ResAppVersion.res != 0)
		{
			DEBUG.Log("[Packet is failed] : ");
			Indicator.I.Hide();
			return;
		}
		int iStoreVersion = 0;
		// Stored before the comparison, so the URL from the reply is kept whichever way the check
		// goes.
		_strURLNewestApp = packet_ResAppVersion.url;
		// If the store version does not parse as an integer once its dots are dropped, the
		// comparison is skipped and login continues. For example, store "1.2.3" against app
		// "1.2.10" compares 3 with 10, so no popup opens.
		if (int.TryParse(packet_ResAppVersion.ver.Replace(".", string.Empty), out iStoreVersion))
		{
			int currVersion = I.GetCurrVersion();
			// A current version of 0 means it could not be read, and then the update popup is
			// skipped so login can go on. The versions are compared part by part ("1.10" > "1.2.3").
			if (currVersion > 0 && Version.TryParse(packet_ResAppVersion.ver, out Version storeVersion)
				&& Version.TryParse(NativeCall_System.Instance.getVersion(), out Version appVersion) && storeVersion > appVersion)
			{
				DEBUG.Log($"[StoreVersion:{iStoreVersion}][CurrVersion{I.GetCurrVersion()}][URL:{_strURLNewestApp}]");
				// Opening this popup ends the chain; ReqAccountID is not sent.
				PopupManager.I.OpenPopup(94);
				return;
			}
		}
		// Reached when the versions match, the store version is older, or either version fails to
		// parse.
		I.ReqAccountID(BRIVONOR.Singleton<UserInfo>.I.GetNickName());
	}

	/// <summary>
	/// The nickname argument is not put into the packet; only the OS type and the player ID are
	/// sent.
	/// </summary>
	public void ReqAccountID(string strNickname)
	{
		DEBUG.Log("[LoginStep #5][ReqAccountID]");
		Packet_ReqAccountID packet_ReqAccountID = new Packet_ReqAccountID();
		packet_ReqAccountID.os_type = _strOSType;
		packet_ReqAccountID.player_id = _strPlayerID;
		StartCoroutine(SendPacket(packet_ReqAccountID, ResAccountID));
		// Product info is requested from the billing side alongside the account request, without
		// waiting for its reply.
		NativeCall_Billing.Instance.RequestProductInfo();
	}

	public void ResAccountID(ResPacket res_packet)
	{
		DEBUG.Log("[LoginStep #6][ResAccountID]");
		Packet_ResAccountID packet_ResAccountID = MomoJson.Deserialize<Packet_ResAccountID>(res_packet.strPacket);
		// On failure the chain stops and the indicator is hidden; no account ID is stored.
		if (packet_ResAccountID.res != 0)
		{
			DEBUG.Log("[Packet is failed]");
			Indicator.I.Hide();
		}
		else
		{
			// The stored account ID is read back for the next request, so later steps use the
			// account_uid from this reply.
			BRIVONOR.Singleton<UserInfo>.I.SetAccountID(packet_ResAccountID.account_uid);
			ReqAccountDiamond(BRIVONOR.Singleton<UserInfo>.I.GetNickName(), BRIVONOR.Singleton<UserInfo>.I.GetAccountID());
		}
	}

	public void ReqAccountDiamond(string strNickname, int iAccountID)
	{
		DEBUG.Log("[LoginStep #7][ReqAccountDiamond]");
		Packet_ReqAccountDiamond packet_ReqAccountDiamond = new Packet_ReqAccountDiamond();
		packet_ReqAccountDiamond.os_type = _strOSType;
		packet_ReqAccountDiamond.player_id = _strPlayerID;
		packet_ReqAccountDiamond.account_uid = iAccountID;
		StartCoroutine(SendPacket(packet_ReqAccountDiamond, ResAccountDiamond));
	}

	public void ResAccountDiamond(ResPacket res_packet)
	{
		DEBUG.Log("[LoginStep #8][ResAccountDiamond]");
		Packet_ResAccountDiamond packet_ResAccountDiamond = MomoJson.Deserialize<Packet_ResAccountDiamond>(res_packet.strPacket);
		// A failed diamond reply stops the chain here, so no music or skin request follows and
		// login does not finish.
		if (packet_ResAccountDiamond.res != 0)
		{
			DEBUG.Log("[Packet is failed]");
			return;
		}
		BRIVONOR.Singleton<UserInfo>.I.SetDiamond(packet_ResAccountDiamond.dia);
		// The music request starts before MainInfo is refreshed, and the refresh does not wait for
		// the music reply.
		ReqAccountMusics(BRIVONOR.Singleton<UserInfo>.I.GetNickName(), BRIVONOR.Singleton<UserInfo>.I.GetAccountID());
		// Found by name, so the refresh happens only when a MainInfo clone is present in the
		// scene.
		GameObject goMainInfo = GameObject.Find("MainInfo(Clone)");
		if (goMainInfo != null)
		{
			MainInfo mainInfo = goMainInfo.GetComponent<MainInfo>();
			mainInfo.Refresh();
		}
	}

	public void ReqAccountMusics(string strNickname, int iAccountID)
	{
		DEBUG.Log("[LoginStep #9][ReqAccountMusics]");
		Packet_ReqAccountMusics packet_ReqAccountMusics = new Packet_ReqAccountMusics();
		packet_ReqAccountMusics.os_type = _strOSType;
		packet_ReqAccountMusics.player_id = _strPlayerID;
		packet_ReqAccountMusics.account_uid = iAccountID;
		StartCoroutine(SendPacket(packet_ReqAccountMusics, ResAccountMusics));
	}

	public void ResAccountMusics(ResPacket res_packet)
	{
		DEBUG.Log("[LoginSetp #10][ResAccountMusics]");
		Packet_ResAccountMusics packet_ResAccountMusics = MomoJson.Deserialize<Packet_ResAccountMusics>(res_packet.strPacket);
		// A failed reply stops the chain here, so skins are not requested and login does not
		// finish.
		if (packet_ResAccountMusics.res != 0)
		{
			DEBUG.Log("[Packet is failed]");
		}
		else
		{
			BRIVONOR.Singleton<UserInfo>.I.SetBuyedMusic(packet_ResAccountMusics.musics);
			ReqAccountSkins(BRIVONOR.Singleton<UserInfo>.I.GetNickName(), BRIVONOR.Singleton<UserInfo>.I.GetAccountID());
		}
	}

	public void ReqAccountSkins(string strNickname, int iAccountID)
	{
		DEBUG.Log("[LoginStep #11][ReqAccountSkins]");
		Packet_ReqAccountSkins packet_ReqAccountSkins = new Packet_ReqAccountSkins();
		packet_ReqAccountSkins.os_type = _strOSType;
		packet_ReqAccountSkins.player_id = _strPlayerID;
		packet_ReqAccountSkins.account_uid = iAccountID;
		StartCoroutine(SendPacket(packet_ReqAccountSkins, ResAccountSkins));
	}

	public void ResAccountSkins(ResPacket res_packet)
	{
		DEBUG.Log("[LoginSetp #12][ResAccountSkins]");
		Packet_ResAccountSkins packet_ResAccountSkins = MomoJson.Deserialize<Packet_ResAccountSkins>(res_packet.strPacket);
		if (packet_ResAccountSkins.res != 0)
		{
			DEBUG.Log("[Packet is failed]");
		}
		else
		{
			BRIVONOR.Singleton<UserInfo>.I.SetBuyedSkin(packet_ResAccountSkins.skins);
			// Login finishes only after the version, account, diamond, music and skin replies have
			// each succeeded, in that order.
			MainSystemManager.I.LoginFinish();
		}
	}

	/// <summary>
	/// use_items is passed on as the given string, and the indicator does not block touches during
	/// this request.
	/// </summary>
	public void ReqConsumableItem(int iAccountID, string id)
	{
		DEBUG.Log("[ReqConsumableItem]");
		Indicator.I.Show(isTouchBlock: false);
		Packet_ReqUseItem packet_ReqUseItem = new Packet_ReqUseItem();
		packet_ReqUseItem.os_type = _strOSType;
		packet_ReqUseItem.player_id = _strPlayerID;
		packet_ReqUseItem.account_uid = iAccountID;
		packet_ReqUseItem.use_items = id;
		StartCoroutine(SendPacket(packet_ReqUseItem, ResConsumableItem));
	}

	public void ResConsumableItem(ResPacket res_packet)
	{
		Packet_ResUseItem packet_ResUseItem = MomoJson.Deserialize<Packet_ResUseItem>(res_packet.strPacket);
		// Hidden before the res check, so it is cleared on both success and failure.
		Indicator.I.Hide();
		if (packet_ResUseItem.res != 0)
		{
			DEBUG.Log("[Packet is failed]");
			return;
		}
		// The diamond count is updated first. The ready screen's start process runs only if
		// Ready_Album(Clone) is in the scene; otherwise only the count changes.
		BRIVONOR.Singleton<UserInfo>.I.SetDiamond(packet_ResUseItem.dia);
		GameObject goReady = GameObject.Find("Ready_Album(Clone)");
		if (goReady != null)
		{
			Ready ready = goReady.GetComponent<Ready>();
			ready.OnStartProcess();
		}
	}

	public void ReqMultiPlay(int iAccountID)
	{
		DEBUG.Log("[ReqMultiPlay]");
		Indicator.I.Show(isTouchBlock: false);
		Packet_ReqCashMulti packet_ReqCashMulti = new Packet_ReqCashMulti();
		packet_ReqCashMulti.account_uid = iAccountID;
		packet_ReqCashMulti.os_type = _strOSType;
		packet_ReqCashMulti.player_id = _strPlayerID;
		StartCoroutine(SendPacket(packet_ReqCashMulti, ResMultiPlay));
	}

	public void ResMultiPlay(ResPacket res_packet)
	{
		DEBUG.Log("[ResMultiPlay]");
		Packet_ResCashMulti packet_ResCashMulti = MomoJson.Deserialize<Packet_ResCashMulti>(res_packet.strPacket);
		if (packet_ResCashMulti.res != 0)
		{
			DEBUG.Log("[Packet is failed]");
		}
		else
		{
			BRIVONOR.Singleton<UserInfo>.I.SetDiamond(packet_ResCashMulti.dia);
			// A successful reply switches to the game-load prefab after the diamonds are stored.
			MainSystemManager.ChangePrefab(MainSystemManager.PREFAB_INDEX.GAMELOAD);
		}
		// Reached on both paths, after the prefab change on success and after the log on failure.
		Indicator.I.Hide();
	}

	/// <summary>
	/// This request shows no indicator, although ResFreeDia hides it.
	/// </summary>
	public void ReqFreeDia(int iAccountID)
	{
		Packet_ReqAdReward packet_ReqAdReward = new Packet_ReqAdReward();
		packet_ReqAdReward.account_uid = iAccountID;
		packet_ReqAdReward.os_type = _strOSType;
		packet_ReqAdReward.player_id = _strPlayerID;
		StartCoroutine(SendPacket(packet_ReqAdReward, ResFreeDia));
	}

	public void ResFreeDia(ResPacket res_packet)
	{
		DEBUG.Log("[ResFreeDia]");
		Packet_ResAdReward packet_ResAdReward = MomoJson.Deserialize<Packet_ResAdReward>(res_packet.strPacket);
		Indicator.I.Hide();
		if (packet_ResAdReward.res != 0)
		{
			DEBUG.Log("[Packet is failed]");
			return;
		}
		// The ad-finished event is reported only after the server has accepted the reward.
		NativeCall_GoogleAnalytics.Instance.SetEventShowADFinished();
		// total_dia replaces the stored balance, and get_dia is only passed to the popup together
		// with it.
		BRIVONOR.Singleton<UserInfo>.I.SetDiamond(packet_ResAdReward.total_dia);
		GameObject goFreeDiaPopup = GameObject.Find("FreeDiaPopup");
		// The popup may have been closed before the reply arrived; the diamonds are kept all the same.
		if (goFreeDiaPopup == null)
			return;
		FreeDiaPopup freeDiaPopup = goFreeDiaPopup.GetComponent<FreeDiaPopup>();
		freeDiaPopup.SetGiftBox(packet_ResAdReward.get_dia, packet_ResAdReward.total_dia);
	}

	public void ReqBuyMusic(string strNickname, int iAccountID, int iMusicID)
	{
		DEBUG.Log("[ReqBuyMusic]");
		// Touches are blocked until ResBuyMusic hides the indicator, or until SendPacket does so
		// on a transport error.
		Indicator.I.Show(isTouchBlock: true);
		Packet_ReqBuyMusic packet_ReqBuyMusic = new Packet_ReqBuyMusic();
		packet_ReqBuyMusic.os_type = _strOSType;
		packet_ReqBuyMusic.player_id = _strPlayerID;
		packet_ReqBuyMusic.account_uid = iAccountID;
		packet_ReqBuyMusic.music_id = iMusicID;
		StartCoroutine(SendPacket(packet_ReqBuyMusic, ResBuyMusic));
	}

	public void ResBuyMusic(ResPacket res_packet)
	{
		DEBUG.Log("[ResBuyMusic]");
		Packet_ResBuyMusic packet_ResBuyMusic = MomoJson.Deserialize<Packet_ResBuyMusic>(res_packet.strPacket);
		Indicator.I.Hide();
		if (packet_ResBuyMusic.res != 0)
		{
			DEBUG.Log("[Packet is failed]");
			return;
		}
		// The music is added locally before the diamonds are set, so both are in place when
		// MainInfo refreshes.
		BRIVONOR.Singleton<UserInfo>.I.AddBuyedMusic(packet_ResBuyMusic.music_id);
		BRIVONOR.Singleton<UserInfo>.I.SetDiamond(packet_ResBuyMusic.dia);
		GameObject gameObject = GameObject.Find("MainInfo(Clone)");
		if (gameObject != null)
		{
			MainInfo component = gameObject.GetComponent<MainInfo>();
			component.Refresh();
		}
		// Set before Album.Refresh runs, so that refresh can see which music was just bought.
		BRIVONOR.Singleton<UserInfo>.I._bUnlockEffect = true;
		BRIVONOR.Singleton<UserInfo>.I._iBuyedMusicID = packet_ResBuyMusic.music_id;
		GameObject gameObject2 = GameObject.Find("Album(Clone)");
		if (gameObject2 != null)
		{
			Album component2 = gameObject2.GetComponent<Album>();
			component2.Refresh();
		}
	}

	public void ReqBuyItem(string strNickname, int iAccountID, int iItemID)
	{
		DEBUG.Log("[ReqBuyItem]");
		Indicator.I.Show(isTouchBlock: true);
		Packet_ReqBuyItem packet_ReqBuyItem = new Packet_ReqBuyItem();
		packet_ReqBuyItem.os_type = _strOSType;
		packet_ReqBuyItem.player_id = _strPlayerID;
		packet_ReqBuyItem.account_uid = iAccountID;
		packet_ReqBuyItem.item_id = iItemID;
		StartCoroutine(SendPacket(packet_ReqBuyItem, ResBuyItem));
	}

	public void ResBuyItem(ResPacket res_packet)
	{
		DEBUG.Log("[ResBuyItem]");
		Indicator.I.Hide();
		Packet_ResBuyItem packet_ResBuyItem = MomoJson.Deserialize<Packet_ResBuyItem>(res_packet.strPacket);
		if (packet_ResBuyItem.res != 0)
		{
			DEBUG.Log("[Packet is failed]");
			return;
		}
		// The item type comes from local shop data, not from the reply. An unknown ID skips the
		// switch, but the diamonds below are still updated.
		ShopItemData shopItemData = MyGameInfo.I.GetShopItemData(packet_ResBuyItem.item_id);
		if (shopItemData != null)
		{
			switch ((SHOP_ITEM_TYPE)shopItemData.item_type)
			{
			case SHOP_ITEM_TYPE.SKIN:
			// Both skin types record only the shop item's own id as a bought skin.
			case SHOP_ITEM_TYPE.SKIN_PACKAGE:
			{
				BRIVONOR.Singleton<UserInfo>.I.AddBuyedSkin(shopItemData.id);
				GameObject gameObject2 = GameObject.Find("ChargePopup");
				if ((bool)gameObject2)
				{
					ChargePopup component2 = gameObject2.GetComponent<ChargePopup>();
					component2.Refresh();
				}
				break;
			}
			case SHOP_ITEM_TYPE.DISC:
			{
				// Granted discs are item_count plus bonus_count: 10 with a bonus of 2 adds 12 to
				// the current count, while analytics receives only the 10.
				int num = shopItemData.item_count + shopItemData.bonus_count;
				BRIVONOR.Singleton<UserInfo>.I.SetDisc(BRIVONOR.Singleton<UserInfo>.I.GetDisc() + num);
				NativeCall_GoogleAnalytics.Instance.SetEventPurchaseDisc(shopItemData.item_count);
				break;
			}
			}
		}
		BRIVONOR.Singleton<UserInfo>.I.SetDiamond(packet_ResBuyItem.dia);
		GameObject gameObject3 = GameObject.Find("MainInfo(Clone)");
		if (gameObject3 != null)
		{
			MainInfo component3 = gameObject3.GetComponent<MainInfo>();
			component3.Refresh();
		}
	}

	public void ReqPurchasePayload(string strNickname, int iAccountID, int iItemID)
	{
		DEBUG.Log("[ReqPayload]");
		Indicator.I.Show(isTouchBlock: true);
		Packet_ReqPurchasePayload packet_ReqPurchasePayload = new Packet_ReqPurchasePayload();
		packet_ReqPurchasePayload.os_type = _strOSType;
		packet_ReqPurchasePayload.player_id = _strPlayerID;
		packet_ReqPurchasePayload.account_uid = iAccountID;
		packet_ReqPurchasePayload.item_id = iItemID;
		// Kept so that the payload reply, which carries no item ID that this code reads, can find
		// the product to buy.
		_iItemID = iItemID;
		StartCoroutine(SendPacket(packet_ReqPurchasePayload, ResPurchasePayload));
	}

	public void ResPurchasePayload(ResPacket res_packet)
	{
		DEBUG.Log("[ResPayload]");
		Packet_ResPurchasePayload packet_ResPurchasePayload = MomoJson.Deserialize<Packet_ResPurchasePayload>(res_packet.strPacket);
		// On success the indicator stays shown, and the store purchase starts with the payload
		// from the server.
		if (packet_ResPurchasePayload.res != 0)
		{
			DEBUG.Log("[Packet is failed]");
			Indicator.I.Hide();
			return;
		}
		ShopItemData shopItemData = MyGameInfo.I.GetShopItemData(_iItemID);
		if (shopItemData != null)
		{
			string product_id = shopItemData.product_id;
			NativeCall_Billing.Instance.Buy(product_id, packet_ResPurchasePayload.payload);
		}
	}

	/// <summary>
	/// The receipt and signature are sent as given. This request does not show the indicator
	/// itself, but ResPurchaseVerify_AOS hides it.
	/// </summary>
	public void ReqPurchaseVerify_AOS(string strNickname, int iAccountID, int iShopItemID, string strReceiptData, string strSignature)
	{
		DEBUG.Log("[ReqPurchaseVerify_AOS_START]");
		Packet_ReqPurchaseVerify_AOS packet_ReqPurchaseVerify_AOS = new Packet_ReqPurchaseVerify_AOS();
		packet_ReqPurchaseVerify_AOS.os_type = _strOSType;
		packet_ReqPurchaseVerify_AOS.player_id = _strPlayerID;
		packet_ReqPurchaseVerify_AOS.account_uid = iAccountID;
		packet_ReqPurchaseVerify_AOS.item_id = iShopItemID;
		packet_ReqPurchaseVerify_AOS.receipt_data = strReceiptData;
		packet_ReqPurchaseVerify_AOS.signature = strSignature;
		StartCoroutine(SendPacket(packet_ReqPurchaseVerify_AOS, ResPurchaseVerify_AOS));
		DEBUG.Log("[ReqPurchaseVerify_AOS_END]");
	}

	public void ResPurchaseVerify_AOS(ResPacket res_packet)
	{
		DEBUG.Log("[ResPurchaseVerify_AOS]");
		Indicator.I.Hide();
		Packet_ResPurchaseVerify_AOS packet_ResPurchaseVerify_AOS = MomoJson.Deserialize<Packet_ResPurchaseVerify_AOS>(res_packet.strPacket);
		if (packet_ResPurchaseVerify_AOS.res != 0)
		{
			DEBUG.Log("[Packet is failed]");
			return;
		}
		// The reported amount is the gain, computed before the balance is overwritten: a reply of
		// 150 over a stored 100 reports 50.
		NativeCall_GoogleAnalytics.Instance.SetEventPurchaseDia(packet_ResPurchaseVerify_AOS.dia - BRIVONOR.Singleton<UserInfo>.I.GetDiamond());
		BRIVONOR.Singleton<UserInfo>.I.SetDiamond(packet_ResPurchaseVerify_AOS.dia);
		// Package contents are stored, and the package's entry is locked, only when the reply
		// lists items.
		if (packet_ResPurchaseVerify_AOS.get_items != null && packet_ResPurchaseVerify_AOS.get_items.Count != 0)
		{
			DEBUG.LogWarning("Have Package. get_items count:{0}", packet_ResPurchaseVerify_AOS.get_items.Count);
			BRIVONOR.Singleton<UserInfo>.I.SetItems(packet_ResPurchaseVerify_AOS.get_items);
			BuyFinishLockToPackage();
		}
		else
		{
			DEBUG.LogWarning("No Package");
		}
		GameObject gameObject = GameObject.Find("MainInfo(Clone)");
		if (gameObject != null)
		{
			MainInfo component = gameObject.GetComponent<MainInfo>();
			component.Refresh();
		}
		// _iItemID is the item from the last payload request. The ecommerce event and the popup
		// happen only when that item is found in the shop data.
		ShopItemData shopItemData = MyGameInfo.I.GetShopItemData(_iItemID);
		if (shopItemData == null)
		{
			return;
		}
		NativeCall_GoogleAnalytics.Instance.SetEcommerce(shopItemData.product_id, MyGameInfo.I.GetText(shopItemData.name_text_id), shopItemData.pay_cost);
		PopupManager.I.OpenPopup(97);
	}

	public void ReqVerifyPromotion(string receipt_data, string signature, int iAccount, int itemID)
	{
		Indicator.I.Show(isTouchBlock: true);
		Packet_ReqPurchaseVerify_Promotion packet_ReqPurchaseVerify_Promotion = new Packet_ReqPurchaseVerify_Promotion();
		packet_ReqPurchaseVerify_Promotion.os_type = _strOSType;
		packet_ReqPurchaseVerify_Promotion.player_id = _strPlayerID;
		packet_ReqPurchaseVerify_Promotion.account_uid = iAccount;
		packet_ReqPurchaseVerify_Promotion.item_id = itemID;
		packet_ReqPurchaseVerify_Promotion.receipt_data = receipt_data;
		packet_ReqPurchaseVerify_Promotion.signature = signature;
		StartCoroutine(SendPacket(packet_ReqPurchaseVerify_Promotion, ResVerifyPromotion));
		Debug.LogError("packet call!!!");
	}

	public void ResVerifyPromotion(ResPacket res_packet)
	{
		Packet_ResPurchaseVerify_Promotion packet_ResPurchaseVerify_Promotion = MomoJson.Deserialize<Packet_ResPurchaseVerify_Promotion>(res_packet.strPacket);
		if (packet_ResPurchaseVerify_Promotion.res != 0)
		{
			DEBUG.Log("[Packet is failed]");
			return;
		}
		BRIVONOR.Singleton<UserInfo>.I.SetDiamond(packet_ResPurchaseVerify_Promotion.dia);
		// Unlike the other two verify replies, this one stores package items without locking the
		// package entry.
		if (packet_ResPurchaseVerify_Promotion.get_items != null && packet_ResPurchaseVerify_Promotion.get_items.Count != 0)
		{
			DEBUG.LogWarning("Have Package. get_items count:{0}", packet_ResPurchaseVerify_Promotion.get_items.Count);
			BRIVONOR.Singleton<UserInfo>.I.SetItems(packet_ResPurchaseVerify_Promotion.get_items);
		}
		else
		{
			DEBUG.LogWarning("No Package");
		}
		GameObject gameObject = GameObject.Find("MainInfo(Clone)");
		if (gameObject != null)
		{
			MainInfo component = gameObject.GetComponent<MainInfo>();
			component.Refresh();
		}
		Indicator.I.Hide();
		PopupManager.I.OpenPopup(97);
	}

	public void ReqPurchaseVerify_IOS(string strNickname, int iAccountID, int iShopItemID, string strTransactionID, string strReceiptData)
	{
		DEBUG.Log("[ReqPurchaseVerify_IOS]");
		Indicator.I.Show(isTouchBlock: true);
		Packet_ReqPurchaseVerify_IOS packet_ReqPurchaseVerify_IOS = new Packet_ReqPurchaseVerify_IOS();
		packet_ReqPurchaseVerify_IOS.os_type = _strOSType;
		packet_ReqPurchaseVerify_IOS.player_id = _strPlayerID;
		packet_ReqPurchaseVerify_IOS.account_uid = iAccountID;
		packet_ReqPurchaseVerify_IOS.item_id = iShopItemID;
		packet_ReqPurchaseVerify_IOS.transaction_id = strTransactionID;
		packet_ReqPurchaseVerify_IOS.receipt_data = strReceiptData;
		StartCoroutine(SendPacket(packet_ReqPurchaseVerify_IOS, ResPurchaseVerify_IOS));
	}

	public void ResPurchaseVerify_IOS(ResPacket res_packet)
	{
		DEBUG.Log("[ResPurchaseVerify_IOS]");
		Indicator.I.Hide();
		Packet_ResPurchaseVerify_IOS packet_ResPurchaseVerify_IOS = MomoJson.Deserialize<Packet_ResPurchaseVerify_IOS>(res_packet.strPacket);
		if (packet_ResPurchaseVerify_IOS.res != 0)
		{
			DEBUG.Log("[Packet is failed]");
			return;
		}
		// Uses the same gain calculation as the other verify reply, but opens no popup afterwards.
		NativeCall_GoogleAnalytics.Instance.SetEventPurchaseDia(packet_ResPurchaseVerify_IOS.dia - BRIVONOR.Singleton<UserInfo>.I.GetDiamond());
		BRIVONOR.Singleton<UserInfo>.I.SetDiamond(packet_ResPurchaseVerify_IOS.dia);
		if (packet_ResPurchaseVerify_IOS.get_items != null && packet_ResPurchaseVerify_IOS.get_items.Count != 0)
		{
			BRIVONOR.Singleton<UserInfo>.I.SetItems(packet_ResPurchaseVerify_IOS.get_items);
			BuyFinishLockToPackage();
		}
		GameObject gameObject = GameObject.Find("MainInfo(Clone)");
		if (gameObject != null)
		{
			MainInfo component = gameObject.GetComponent<MainInfo>();
			component.Refresh();
		}
	}

	/// <summary>
	/// No indicator is shown and the reply changes no state, so a failed update is only logged.
	/// </summary>
	public void ReqScoreUpdate(string strNickname, int iAccountID, int iMusicNoteID, int iScore, string strCountry)
	{
		DEBUG.Log("[ReqScoreUpdate]");
		Packet_ReqScoreUpdate packet_ReqScoreUpdate = new Packet_ReqScoreUpdate();
		packet_ReqScoreUpdate.os_type = _strOSType;
		packet_ReqScoreUpdate.player_id = _strPlayerID;
		packet_ReqScoreUpdate.account_uid = iAccountID;
		packet_ReqScoreUpdate.music_note_id = iMusicNoteID;
		packet_ReqScoreUpdate.score = iScore;
		packet_ReqScoreUpdate.nick_name = strNickname;
		packet_ReqScoreUpdate.country = strCountry;
		StartCoroutine(SendPacket(packet_ReqScoreUpdate, ResScoreUpdate));
	}

	public void ResScoreUpdate(ResPacket res_packet)
	{
		DEBUG.Log("[ResScoreUpdate]");
		Packet_ResScoreUpdate packet_ResScoreUpdate = MomoJson.Deserialize<Packet_ResScoreUpdate>(res_packet.strPacket);
		if (packet_ResScoreUpdate.res != 0)
		{
			DEBUG.Log("[Packet is failed]");
		}
	}

	public void ReqScoreTops(string strNickname, int iAccountID, int iMusicNoteID)
	{
		DEBUG.Log("[ReqScoreTops]");
		Indicator.I.Show(isTouchBlock: true);
		Packet_ReqScoreTops packet_ReqScoreTops = new Packet_ReqScoreTops();
		packet_ReqScoreTops.os_type = _strOSType;
		packet_ReqScoreTops.player_id = _strPlayerID;
		packet_ReqScoreTops.account_uid = iAccountID;
		packet_ReqScoreTops.music_note_id = iMusicNoteID;
		StartCoroutine(SendPacket(packet_ReqScoreTops, ResScoreTops));
	}

	public void ResScoreTops(ResPacket res_packet)
	{
		DEBUG.Log("[ResScoreTops]");
		Indicator.I.Hide();
		Packet_ResScoreTops packet_ResScoreTops = MomoJson.Deserialize<Packet_ResScoreTops>(res_packet.strPacket);
		if (packet_ResScoreTops.res != 0)
		{
			DEBUG.Log("[Packet is failed]");
			return;
		}
		// The rank UI is looked up by its full path under the ready screen; if that screen is
		// gone, the scores are not shown.
		GameObject goRank = GameObject.Find("Ready_Album(Clone)/ReadyAnimation/Rank");
		if (goRank)
		{
			RankUI rankUI = goRank.GetComponent<RankUI>();
			if (rankUI)
			{
				rankUI.SettingRankUI(packet_ResScoreTops.scores);
			}
		}
	}

	public void ReqCheckPackage(string strNickname, int iAccountID, int iPackageID)
	{
		// Only one package check can be in progress at a time.
		if (!_isChecking)
		{
			DEBUG.Log("[ReqCheckPackage]");
			Indicator.I.Show(isTouchBlock: true);
			Packet_ReqCheckPackage packet_ReqCheckPackage = new Packet_ReqCheckPackage();
			packet_ReqCheckPackage.os_type = _strOSType;
			packet_ReqCheckPackage.player_id = strNickname;
			packet_ReqCheckPackage.account_uid = iAccountID;
			packet_ReqCheckPackage.package_id = iPackageID;
			// Set just before sending, once the packet is built.
			_isChecking = true;
			StartCoroutine(SendPacket(packet_ReqCheckPackage, ResCheckPackage));
		}
	}

	public void ResCheckPackage(ResPacket res_packet)
	{
		// Cleared first, so that a new ReqCheckPackage made while this reply is being handled is
		// not turned away by the guard.
		_isChecking = false;
		DEBUG.Log("[ResCheckPackage]");
		Indicator.I.Hide();
		Packet_ResCheckPackage packet_ResCheckPackage = MomoJson.Deserialize<Packet_ResCheckPackage>(res_packet.strPacket);
		DEBUG.Log("[Packet.Res: {0}]", packet_ResCheckPackage.res);
		// A non-zero res is not treated as a failure here; it marks the package as already bought,
		// and the entry gets locked. A res of 0 moves on to checking the next package.
		if (packet_ResCheckPackage.res != 0)
		{
			DEBUG.LogWarning("purchased package.");
			PackageItemToLock();
		}
		else
		{
			DEBUG.LogWarning("was not purchased package.");
			CheckNextPackage();
		}
	}

	/// <summary>
	/// Locks the event-popup entry whose address matches _iItemID, the item from the last payload
	/// request.
	/// </summary>
	private void BuyFinishLockToPackage()
	{
		GameObject gameObject = GameObject.Find("MainInfo(Clone)");
		MainInfo component = gameObject.GetComponent<MainInfo>();
		if (component == null)
		{
			DEBUG.LogError("eventpopup don't found");
		}
		else
		{
			component.chargePopup.eventPopup.SetLock(component.chargePopup.eventPopup.GetAddress(_iItemID));
		}
	}

	/// <summary>
	/// This helper and CheckNextPackage reach the event popup through MainInfo's charge popup and
	/// differ only in the call they make on it.
	/// </summary>
	private void PackageItemToLock()
	{
		GameObject gameObject = GameObject.Find("MainInfo(Clone)");
		MainInfo component = gameObject.GetComponent<MainInfo>();
		if (component == null)
		{
			DEBUG.LogError("eventpopup don't found");
		}
		else
		{
			component.chargePopup.eventPopup.LockAndCheckNextPackage();
		}
	}

	private void CheckNextPackage()
	{
		GameObject gameObject = GameObject.Find("MainInfo(Clone)");
		MainInfo component = gameObject.GetComponent<MainInfo>();
		if (component == null)
		{
			DEBUG.LogError("eventpopup don't found");
		}
		else
		{
			component.chargePopup.eventPopup.CheckPackage();
		}
	}
}
