/*
 * Purchase confirmation popup built on PopupBase. SetData reads the price from args[0], and
 * optionally a ShopItemData from args[1] and a MusicInfo from args[2]. It then shows the cost icon
 * and price when the cost type has an image. On OK for SHOP_CONFIRM_BUY_DISC it sends a buy
 * request, with music taking precedence over the shop item, and then closes.
 */
using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// 구매/수령
/// 확인/취소버튼 클릭.
/// </summary>
public class PopupPrice : PopupBase
{
	public UISprite _sprMoneyType;
	public UILabel _labelPrice;
	
	public string _strValue;
	public ShopItemData _item_data;
	public MusicInfo _music_info;
	
    #region API

    public override void SetData(PopupData popupdata, params object[] args)
    {
		_iIndex	 = popupdata.id;
		
		string strTitle			= popupdata.title;
		string strContent  		= popupdata.content;
		
		string strBtn01 		= popupdata.btn01;
		string strBtn02 		= popupdata.btn02;

		int iCostType     		= popupdata.img;

		_item_data				= null;

		Defines.VERIFY(args);
		
		// Without a price argument the method logs and returns before any label or button is set.
		if (args.Length < 1)
		{
			DEBUG.LogError("[{0}][Check args.]", Defines.GetMethodName(MethodBase.GetCurrentMethod()));
			return;
		}
        
		// Example: an int 300 in args[0] becomes 300f and is shown as "300".
		float 	fPrice				= ((float)Convert.ToDouble(args[0]));

        if(args.Length >= 2)
        {
            _item_data                   = (ShopItemData)args[1];
        }

        if(args.Length >= 3)
        {
            _music_info                  = (MusicInfo)args[2];
        }

		_SetData(strTitle, strContent, strBtn02, strBtn01, iCostType, fPrice);
	}

	private void _SetData(string strTitle, string strContent, string strButtonOK, string strButtonCancel, int iCostType, float fPrice)
	{
		_SetData(strTitle, strContent, strButtonOK, strButtonCancel);
	
        string strImgName = Defines.GetImgNameCostType(iCostType);

		// A null or empty image name for the cost type hides both the icon and the price text.
		if ((strImgName == null) || (strImgName.Length <= 0))
		{
			_sprMoneyType.gameObject.SetActive(false);
			_labelPrice.gameObject.SetActive(false);
		}
		else
		{
			_sprMoneyType.spriteName = strImgName;
			_labelPrice.text		 = fPrice.ToString();			
		}
	}
		
	#endregion //API	

		
	#region Callback

	public override void OnOK()
	{
		DEBUG.Log("[PopupPrice][OnOK]");

		EffectSound.Instance.PlayEffectSound(SOUND_INDEX.BUTTON_BASE);

        switch (_iIndex)
        {
		case (int)POPUP_MSG_INDEX.SHOP_CONFIRM_BUY_DISC:		// Buy.
            // Music is checked first, so if both are given only the music purchase is requested,
            // after the album's buy popup is closed.
            if (_music_info != null)
            {
                GameObject goPopupAlbum = GameObject.Find("Album(Clone)");
                if (goPopupAlbum != null)
                {
                    goPopupAlbum.GetComponent<Album>()._popupBuyMusic.Close();                    
                }

                CNetwork.I.ReqBuyMusic(UserInfo.I.GetNickName(), UserInfo.I.GetAccountID(), _music_info.GetMusicID());
            }
			else if(_item_data != null)
			{
				// The three listed item types send the same ReqBuyItem request; any other type
				// sends nothing, and the popup still closes.
				switch ((SHOP_ITEM_TYPE)_item_data.item_type)
				{
				case SHOP_ITEM_TYPE.SKIN:
					// #1-5. 스킨정보.
					CNetwork.I.ReqBuyItem(UserInfo.I.GetNickName(), UserInfo.I.GetAccountID(), _item_data.id);
					break;
				case SHOP_ITEM_TYPE.SKIN_PACKAGE:
					CNetwork.I.ReqBuyItem(UserInfo.I.GetNickName(), UserInfo.I.GetAccountID(), _item_data.id);
					break;
				case SHOP_ITEM_TYPE.DISC:
					CNetwork.I.ReqBuyItem(UserInfo.I.GetNickName(), UserInfo.I.GetAccountID(), _item_data.id);
					break;
				default:
					break;
				}
			}
			break;
		default:
			break;
        }

		PopupManager.I.ClosePopup(gameObject);
	}
	#endregion //Callback

}
