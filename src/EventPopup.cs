/*
 * Fills the event-package panel and tracks which packages are bought. Init shows the panel, and
 * SetBox scans enabled EVENT_PACKAGE entries, keeping items whose os_type matches the user's and
 * setting up the box at each item's position in the entry. Bought flags live in
 * UserInfo._packageBuyStates, indexed by box position, which GetAddress finds from an item id;
 * SetLock grays a box and records it. On the first open while online, CheckPackage sends one
 * ReqCheckPackage per item, and LockAndCheckNextPackage locks the current item and advances. Later
 * opens reapply the stored flags.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EventPopup : MonoBehaviour, Popup
{
    List<ShopItemData> shopItemDatas = new List<ShopItemData>();

    // Box
    public PurchaseBox[] purchaseBoxes;
    /// <summary>
    /// Index into shopItemDatas of the package being checked; it is -1 before the first check.
    /// SetLock with no argument locks the box at this index.
    /// </summary>
    int _curShopItemIdx = -1;

    //cost
    public GameObject[] CostObjects;

    #region 서버요청부분

    /// <summary>
    /// Grays the first box whose item id matches. Unlike SetLock, it leaves _packageBuyStates
    /// unchanged.
    /// </summary>
    public void SetPackageLock(int __itemID)
    {
        foreach (PurchaseBox pBoxTemp in purchaseBoxes)
        {
            if (pBoxTemp._item_data.id == __itemID)
            {
                tk2dSprite spr = pBoxTemp.GetComponent<tk2dSprite>();
                if (spr)
                {
                    spr.color = Color.gray;
                }
                break;
            }
        }
    }
    public void SetPackageUnLock(int __itemID)
    {
        foreach (PurchaseBox pBoxTemp in purchaseBoxes)
        {
            if (pBoxTemp._item_data.id == __itemID)
            {
                tk2dSprite spr = pBoxTemp.GetComponent<tk2dSprite>();
                if (spr)
                {
                    pBoxTemp._sprSkinSetBG.color = Color.white;
                }
                break;
            }
        }
    }
    #endregion

    public void Init()
    {
        gameObject.SetActive(true);
        SetBox();
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The list is rebuilt on every open. A box's index equals its item's position in the shop
    /// entry, so a skipped item leaves its box as it was.
    /// </summary>
    private void SetBox()
    {
        shopItemDatas = new List<ShopItemData>();

        foreach (ShopData shopData in BRIVONOR.Singleton<GameDataManager>.I._listShopData)
        {
            if (shopData.shop_use == 0)
                continue;

            //OS type check
            if (shopData.os_type != 0 && shopData.os_type != 2)
                continue;

            switch ((SHOP_TAB)shopData.shop_type)
            {
                case SHOP_TAB.EVENT_PACKAGE:
                    // 상품별 Box 
                    for (int idx = 0; idx < shopData.item_id.Count; ++idx)
                    {
                        ShopItemData shopItemData = MyGameInfo.I.GetShopItemData(shopData.item_id[idx]);

                        Debug.Log("item id: " + shopData.item_id[idx]);
                        Debug.Log("os_ytpe: " + shopItemData.os_type);
                        Debug.Log("current os_ytpe: " + (int)BRIVONOR.Singleton<UserInfo>.I._eOSType);

                        //OS type check
                        if (shopItemData.os_type != (int)BRIVONOR.Singleton<UserInfo>.I._eOSType)
                            continue;

                        if (shopItemData == null)
                        {
                            DEBUG.LogError("item_data is null");
                            continue;
                        }
                        shopItemDatas.Add(shopItemData);

                        // 상품 Box
                        PurchaseBox pBox = purchaseBoxes[idx];
                        if (pBox == null)
                        {
                            DEBUG.LogError("purchaseBox is null");
                            continue;
                        }
                        pBox.Init(SHOP_TAB.EVENT_PACKAGE, shopItemData);

                        int ad = GetAddress(shopItemData.id);
                        if (BRIVONOR.Singleton<UserInfo>.I._packageBuyStates[ad])
                        {
                            DEBUG.LogWarning("purchased item. address: {0}", ad);
                            SetLock(ad);
                            continue;
                        }
                    }
                    break;

                default:
                    break;
            }
        }

        // The flag is set before checking starts, so reopening the panel reapplies the stored
        // flags instead of checking again.
        if (!BRIVONOR.Singleton<UserInfo>.I._isPackageInitialized)
        {
            BRIVONOR.Singleton<UserInfo>.I._isPackageInitialized = true;

            if (CNetwork.I.IsOnline())
            {
                Indicator.I.Show(true);
                CheckPackage();
            }
            else
            {
                // Offline on first open, boxes 0 to 2 are grayed and recorded as bought.
                SetLock(0);
                SetLock(1);
                SetLock(2);
            }
        }
        else
        {
            CheckLock(0);
            CheckLock(1);
            CheckLock(2);
        }
    }

    #region 구매완료

    /// <summary>
    /// -1 selects the box at _curShopItemIdx. Out-of-range values are logged and clamped: with 3
    /// boxes, 5 becomes 2 and -3 becomes 0. The box's tk2dSprite turns gray and its
    /// _packageBuyStates slot is set true.
    /// </summary>
    public void SetLock(int __idx = -1)
    {
        if (__idx == -1)
        {
            __idx = _curShopItemIdx;
        }
        if (__idx < 0)
        {
            DEBUG.LogError("lower __idx: {0}", __idx);
            __idx = 0;
        }
        else if (__idx >= purchaseBoxes.Length)
        {
            DEBUG.LogError("higher __idx: {0}", __idx);
            __idx = purchaseBoxes.Length - 1;
        }

        PurchaseBox pBox = purchaseBoxes[__idx];
        tk2dSprite spr = pBox.GetComponent<tk2dSprite>();
        if (spr)
        {
            spr.color = Color.gray;
        }

        BRIVONOR.Singleton<UserInfo>.I._packageBuyStates[__idx] = true;
    }
    private void CheckLock(int __idx)
    {
        if (BRIVONOR.Singleton<UserInfo>.I._packageBuyStates[__idx])
        {
            SetLock(__idx);
        }
    }

    #endregion

    /// <summary>
    /// Starting at -1 with three items, calls request items 0, 1 and 2. The next call moves to 3
    /// and returns without a request. A call made with the index already at the count hides the
    /// Indicator before returning.
    /// </summary>
    public void CheckPackage()
    {
        if (_curShopItemIdx < shopItemDatas.Count)
        {
            ++_curShopItemIdx;
        }
        else
        {
            Indicator.I.Hide();
        }

        if (_curShopItemIdx < 0)
        {
            _curShopItemIdx = 0;
        }
        else if (_curShopItemIdx >= shopItemDatas.Count)
        {
            DEBUG.Log("end");
            return;
        }
        else
        {
            DEBUG.Log(_curShopItemIdx.ToString());
            DEBUG.Log(shopItemDatas[_curShopItemIdx].id.ToString());
        }

        CNetwork.I.ReqCheckPackage(BRIVONOR.Singleton<UserInfo>.I.GetNickName(), BRIVONOR.Singleton<UserInfo>.I.GetAccountID(), shopItemDatas[_curShopItemIdx].id);
    }
    /// <summary>
    /// Linear search by item id that returns -1 when no box matches.
    /// </summary>
    public int GetAddress(int __itemID)
    {
        for (int i = 0; i < purchaseBoxes.Length; ++i)
        {
            PurchaseBox pBox = purchaseBoxes[i];
            if (pBox._item_data.id == __itemID)
            {
                return i;
            }
        }
        return -1;
    }
    /// <summary>
    /// SetLock runs first so it marks the item just checked, before CheckPackage moves the index
    /// on.
    /// </summary>
    public void LockAndCheckNextPackage()
    {
        SetLock();
        CheckPackage();
    }
}
