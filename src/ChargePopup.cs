/*
 * Runs a tabbed shop popup. Init shows it, registers it with PopupManager, rebuilds the diamond,
 * disc and skin item lists from the GameDataManager shop table, then opens the requested tab.
 * Opening a tab highlights its button, resets to the first page and fills the purchase boxes with
 * that page's slice of the tab's list. The event-package and free-diamond tabs instead open the
 * EventPopup and FreeDiaPopup panels. Only the skin tab moves between pages, with blinking arrows.
 * Buying an item id either requests a purchase payload from the network layer or, for
 * diamond-priced items, checks the balance and opens a purchase popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChargePopup : MonoBehaviour, Popup
{
    public EventPopup eventPopup;
	public FreeDiaPopup freeDiaPopup;
    public TextMesh _textTitle;

	public tk2dBaseSprite[]	buttons;
	public TextMesh[]		texts;

	public PurchaseBox[]	purchaseBoxes;
    public TextMesh         _textGauge;
    public TextMesh         _textVIPGuide;
	public tk2dSlicedSprite	_spriteGauge;

    public GameObject _goPrevPage;
    public GameObject _goNextPage;

	private int curIndex;
	public string _strProductID =  string.Empty;
	private int GOLD;
    private int purchaseIndex = 0;
	private int JAM = 1;
	private int O2 = 2;

	public int	_iReqEquipCharacter = 0;
	public int	_iReqBuySkinID = 0;
	public int	_iReqBuySkinPartsID = 0;

	/// <summary>
	/// The tab on screen, whose int value indexes buttons and texts. It starts at the enum's zero
	/// value, so the first OnShopTab switches that tab's button off before lighting the requested
	/// one.
	/// </summary>
	private SHOP_TAB	_eCurrTab;
	/// <summary>
	/// Zero-based page of the current tab's list. OnShopTab resets it to 0, while Refresh keeps it.
	/// </summary>
	private int			_iCurrPage;
    public GameObject contentsBG;

	private void Awake()
	{
		_textTitle.text = MyGameInfo.I.GetText(1036);
	}

    int[] startIndex = { 6, 0, 12 };
	List<ShopItemData> _listShopItemDiamond = new List<ShopItemData>();
	List<ShopItemData> _listShopItemDisc = new List<ShopItemData>();
	List<ShopItemData> _listShopItemSkin = new List<ShopItemData>();
  
	/// <summary>
	/// SettingShopItem must run before OnShopTab, because the tab's SetBox reads the lists it
	/// builds.
	/// </summary>
	public void Init(int iIndex)
	{
        gameObject.SetActive(true);
        PopupManager.I.AddPopup(this);
        SettingShopItem();
      
        OnShopTab(iIndex);
    }

    public void Close()
    {
        OnClose();
    }

	/// <summary>
	/// The lists are cleared first, so a second Init rebuilds them instead of appending duplicates.
	/// Entries with shop_use 0 are skipped and only os_type 0 or 2 is kept. Item ids join their
	/// tab's list in table order, and other shop types are not collected here.
	/// </summary>
	private void SettingShopItem()
	{
		_listShopItemDiamond.Clear();
		_listShopItemDisc.Clear();
		_listShopItemSkin.Clear();

		foreach (ShopData shopData in BRIVONOR.Singleton<GameDataManager>.I._listShopData)
		{
			if (shopData.shop_use == 0)
				continue;

            //OS type check
            if (shopData.os_type != 0 && shopData.os_type != 2)
                continue;
            

			switch ((SHOP_TAB)shopData.shop_type)
			{
				case SHOP_TAB.DIAMOND:
					for (int nIndex = 0; nIndex < shopData.item_id.Count; nIndex++)
					{
						ShopItemData shopItemData = MyGameInfo.I.GetShopItemData(shopData.item_id[nIndex]);						
						_listShopItemDiamond.Add(shopItemData);
					}
					break;
				case SHOP_TAB.DISC:
					for (int nIndex = 0; nIndex < shopData.item_id.Count; nIndex++)
					{
						ShopItemData shopItemData = MyGameInfo.I.GetShopItemData(shopData.item_id[nIndex]);						
						_listShopItemDisc.Add(shopItemData);
					}
					break;
				case SHOP_TAB.SKIN:
					for (int nIndex = 0; nIndex < shopData.item_id.Count; nIndex++)
					{
						ShopItemData shopItemData = MyGameInfo.I.GetShopItemData(shopData.item_id[nIndex]);						
						_listShopItemSkin.Add(shopItemData);
					}
					break;
			}
		}
	}

	/// <summary>
	/// index is a SHOP_TAB value used directly as the index into buttons and texts. The old tab
	/// gets the off sprite and light blue text, and the new one gets the on sprite and white text.
	/// The FREEDIA text color is left unchanged.
	/// </summary>
	public void OnShopTab(int index)
	{
		buttons[(int)_eCurrTab].SetSprite("btn_diagonal_off");
		if (_eCurrTab != SHOP_TAB.FREEDIA)
			texts[(int)_eCurrTab].color = new Color(0.1647f, 0.7333f, 0.9921f, 1);

		buttons[index].SetSprite("btn_diagonal_on");
		if (index != (int)SHOP_TAB.FREEDIA)
			texts[index].color = new Color(1, 1, 1, 1);

		_eCurrTab = (SHOP_TAB)index;
		_iCurrPage = 0;
		SetBox(_eCurrTab);
        SettingPageButton();       
    }

	/// <summary>
	/// Redraws the current tab without resetting the page or the page buttons.
	/// </summary>
	public void Refresh()
    {      
		SetBox(_eCurrTab);
    }

	/// <summary>
	/// Both child panels are closed first, so only the one the chosen tab opens stays visible.
	/// contentsBG stays shown for the list tabs and is hidden for the panel tabs.
	/// </summary>
	private void SetBox(SHOP_TAB eShopTab)
	{
        eventPopup.Close();
		freeDiaPopup.Close();
        contentsBG.SetActive(true);

        switch (eShopTab)
		{
			case SHOP_TAB.DIAMOND:
				List<ShopItemData> _listDiamondList = _listShopItemDiamond;
				// Page slice example: with 4 boxes, page 1 and 6 items, the start is 4. Boxes 0
				// and 1 show items 4 and 5, and boxes 2 and 3 are hidden. The disc and skin tabs
				// page the same way.
				int nStartDiamondIndex = _iCurrPage * purchaseBoxes.Length;
				for (int nIndex = 0; nIndex < purchaseBoxes.Length; nIndex++)
				{
					// On a short last page the boxes past the end are hidden.
					purchaseBoxes[nIndex].gameObject.SetActive(nStartDiamondIndex + nIndex < _listDiamondList.Count);
					if (nStartDiamondIndex + nIndex >= _listDiamondList.Count)
						continue;

					purchaseBoxes[nIndex].Init(eShopTab, _listDiamondList[nStartDiamondIndex + nIndex]);
				}
				break;
			case SHOP_TAB.DISC:
				List<ShopItemData> _listItemData = _listShopItemDisc;
				int nStartItemIndex = _iCurrPage * purchaseBoxes.Length;
				for (int nIndex = 0; nIndex < purchaseBoxes.Length; nIndex++)
				{
					purchaseBoxes[nIndex].gameObject.SetActive(nStartItemIndex + nIndex < _listItemData.Count);
					if (nStartItemIndex + nIndex >= _listItemData.Count)
						continue;

					purchaseBoxes[nIndex].Init(eShopTab, _listItemData[nStartItemIndex + nIndex]);
				}
				break;
			case SHOP_TAB.SKIN:
				List<ShopItemData> _listSkinData = _listShopItemSkin;
				int _nStartIndex = _iCurrPage * purchaseBoxes.Length;
				for (int nIndex = 0; nIndex < purchaseBoxes.Length; nIndex++)
				{
					purchaseBoxes[nIndex].gameObject.SetActive(_nStartIndex + nIndex < _listSkinData.Count);
					if (_nStartIndex + nIndex >= _listSkinData.Count)
						continue;

					purchaseBoxes[nIndex].Init(eShopTab, _listSkinData[_nStartIndex + nIndex]);
				}
				break;
            case SHOP_TAB.EVENT_PACKAGE:
                eventPopup.Init();
                contentsBG.SetActive(false);
                break;
            case SHOP_TAB.FREEDIA:
                contentsBG.SetActive(false);
                freeDiaPopup.Init();
                break;
            default:
				DEBUG.LogError("[SHOP_TAB is failed]");
				break;
		}
	}

    /// <summary>
    /// Returns false only when online and the first diamond item exists but has an empty
    /// product_price. Being offline, an empty diamond list or a null first item all return true.
    /// </summary>
    public bool CheckProductInfo()
    {
        //NetworkError
        if (!CNetwork.I.IsOnline())
            return true;

        if(_listShopItemDiamond.Count > 0)
        {
            ShopItemData shopItemData = _listShopItemDiamond[0];
            if(shopItemData != null)
            {
                if (string.IsNullOrEmpty(shopItemData.product_price))
                    return false;
            }
        }
          


        return true;
    }

    private void OnClose()
    {
        EffectSound.Instance.PlayEffectSound(SOUND_INDEX.POPUP_CLOSE);

        PopupManager.I.RemovePopup(this);
        gameObject.SetActive(false);
    }

	/// <summary>
	/// Offline, a network error popup opens and nothing else happens. An id with no item data is
	/// logged and dropped.
	/// </summary>
	private void OnShopItem(int iShopItemID)
	{
        EffectSound.Instance.PlayEffectSound(SOUND_INDEX.BUTTON_BASE);

		if (!CNetwork.I.IsOnline())
		{
			PopupManager.I.OpenPopup(POPUP_TYPE.POPUP_NETWORKERROR77);
			return;
		}
		
		DEBUG.Log("[OnShopItem][ItemID:{0}]", iShopItemID);

		ShopItemData shopItemData = MyGameInfo.I.GetShopItemData(iShopItemID);
		if (shopItemData == null)
		{
			DEBUG.LogError("item data is null");
			return;
		}


		SHOP_ITEM_TYPE enumShopItemType = (SHOP_ITEM_TYPE)shopItemData.item_type;
		switch (enumShopItemType)
		{
			// The purchase payload is requested with nickname, account id and item id only once
			// product_price is filled.
			case SHOP_ITEM_TYPE.DIAMOND:
				if (string.IsNullOrEmpty(shopItemData.product_price))
				{
					DEBUG.LogError("[Product price is failed]");
					return;
				}

		        CNetwork.I.ReqPurchasePayload(BRIVONOR.Singleton<UserInfo>.I.GetNickName(), BRIVONOR.Singleton<UserInfo>.I.GetAccountID(), shopItemData.id);
		        break;

            // A package whose box address is already marked bought is grayed again through
            // eventPopup.SetLock and not requested.
            case SHOP_ITEM_TYPE.PACKAGE:
                int iIdx = eventPopup.GetAddress(shopItemData.id);
                if (BRIVONOR.Singleton<UserInfo>.I._packageBuyStates[iIdx])
                {
                    DEBUG.LogWarning("purchased item. address: {0}", iIdx);
                    eventPopup.SetLock(iIdx);
                    return;
                }

                if (string.IsNullOrEmpty(shopItemData.product_price))
                {
                    DEBUG.LogError("[Product price is failed]");
                    return;
                }

                CNetwork.I.ReqPurchasePayload(BRIVONOR.Singleton<UserInfo>.I.GetNickName(), BRIVONOR.Singleton<UserInfo>.I.GetAccountID(), shopItemData.id);
                break;
            // Other item types cost diamonds. With a balance of 40 and a pay_cost of 50, the
            // buy-diamond popup opens; with 60, the purchase popup opens with the cost and the
            // item.
            default:
				{
					if (BRIVONOR.Singleton<UserInfo>.I.GetDiamond() < shopItemData.pay_cost)
					{
						PopupManager.I.OpenPopup(POPUP_TYPE.POPUP_GOTO_BUY_DIAMOND);
						return;
					}
					
					PopupManager.I.OpenPopup(POPUP_TYPE.POPUP_PURCHASE, shopItemData.pay_cost, shopItemData);
				}
	            break;
		}		
	}

	private void OnGotoBuyDiamond()
	{
        OnShopTab((int)SHOP_TAB.DIAMOND);
	}

    /// <summary>
    /// Both arrows are hidden first, so any tab other than skin, or a skin list that fits one page,
    /// leaves them hidden.
    /// </summary>
    private void SettingPageButton()
    {
        _goPrevPage.SetActive(false);
        _goNextPage.SetActive(false);

        switch (_eCurrTab)
		{
            case SHOP_TAB.SKIN:
                {
                    //페이지 넘기기 버튼(개수 초과시 활성화)
                    if (_listShopItemSkin.Count > purchaseBoxes.Length)
                    {                      
                        // The blink of an earlier opening is stopped, so one blink coroutine runs.
                        StopAllCoroutines();
                        StartCoroutine(NextPageAnimation());
                        _goPrevPage.SetActive(true);
                        _goNextPage.SetActive(true);
                    }

                }
                break;
        }
    }

    private void OnMovePage(int iMove)
    {
        switch (iMove)
        {
            case 0: //prev
                PrevPage();
                break;
            case 1: //next 
                NextPage();
                break;
        }
    }

    private void PrevPage()
    {       
        if (_iCurrPage >= 1)
        {
            _iCurrPage--;
            SetBox(_eCurrTab);
        }
    }

    /// <summary>
    /// nMaxPage is the last zero-based page: 9 skins over 4 boxes give (9 - 1) / 4 = 2, so pages 0
    /// to 2. On other tabs it stays 0. An empty skin list gives (0 - 1) / 4 = 0 under integer
    /// division, so the page does not move.
    /// </summary>
    public void NextPage()
    {
        int nMaxPage = 0;

        switch (_eCurrTab)
        {
            case SHOP_TAB.SKIN:
                nMaxPage = (_listShopItemSkin.Count - 1) / purchaseBoxes.Length;
                break;
        }

        if (_iCurrPage < nMaxPage)
        {
            _iCurrPage++;
            SetBox(_eCurrTab);
        }
    }

    private void OnVipBenefits()
    {
        PopupManager.I.OpenPopupSpecial(POPUP_TYPE.VIP_INFO);
    }

    /// <summary>
    /// After 1 second both arrows switch to prev_b_on for 0.05 seconds, then back to prev_b. This
    /// repeats until StopAllCoroutines runs or the object is deactivated.
    /// </summary>
    IEnumerator NextPageAnimation()
    {
        while (true)
        {
            yield return new WaitForSeconds(1.0f);
            _goPrevPage.GetComponent<tk2dSlicedSprite>().SetSprite("prev_b_on");
            _goNextPage.GetComponent<tk2dSlicedSprite>().SetSprite("prev_b_on");

            yield return new WaitForSeconds(0.05f);
            _goPrevPage.GetComponent<tk2dSlicedSprite>().SetSprite("prev_b");
            _goNextPage.GetComponent<tk2dSlicedSprite>().SetSprite("prev_b");
        
        }
    }
}
