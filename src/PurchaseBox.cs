/*
 * Fills one shop list entry from a ShopItemData and lets the player equip or unequip skins from
 * it. Init must run first: it resets the entry, picks the background from the shop tab, shows
 * either a store price or a cost icon and amount, and in the skin tab checks ownership through
 * UserInfo to show the apply badge. Init stores the item in _item_data. OnApply later reads that
 * field to toggle the current skin or whole skin set, then refreshes any ChargePopup ancestor and
 * open Album so they redraw. SetApply switches the badge between its equipped and unequipped looks
 * and hides the cost once an item is equipped.
 */
using UnityEngine;

public class PurchaseBox : MonoBehaviour
{
	public TextMesh _textBonus;
	public TextMesh _textItemName;
	public tk2dSprite costTypeSprite;
	public TextMesh _textCostType;
	public TextMesh _textCost;
	public tk2dBaseSprite _spriteItem;
	public TextMesh _textVipOpen;
	public GameObject _goApply;

	/// <summary>
	/// Set by Init and read by OnApply; OnApply does nothing while it is null.
	/// </summary>
	public ShopItemData _item_data;
	public tk2dBaseSprite _sprSkinSetBG;

	/// <summary>
	/// Resets every field this method may touch before filling it, so an entry reused for another
	/// item keeps nothing from the previous one.
	/// </summary>
	public void Init( SHOP_TAB eShopTab, ShopItemData item_data )
	{
		_goApply.SetActive( false );
		_item_data = item_data;

		costTypeSprite.SetSprite( "None" );
		_textCostType.text = string.Empty;
		// Stays as the displayed cost when the network is offline, because the offline branch
		// below changes nothing.
		_textCost.text = "Offline";

		_sprSkinSetBG.gameObject.SetActive( false );

		//background
		string strImgNameItemBackground = GetImgNameItemBackground(eShopTab);
		// The EVENT_PACKAGE tab returns an empty name, so the entry keeps whatever sprite it
		// already has.
		if( (strImgNameItemBackground != null) && (strImgNameItemBackground.Length > 0) )
		{
			GetComponent<tk2dSprite>().SetSprite( strImgNameItemBackground );
		}

		//item
		_spriteItem.SetSprite( item_data.item_img );

		//가격
		if( CNetwork.I.IsOnline() )
		{
			switch( item_data.pay_type )
			{
			// Pay type 3 shows the price as a ready-made string with no cost-type icon; an empty
			// or null price leaves the default text in place.
			case 3:
			{
				if( item_data.product_price != null &&
					item_data.product_price.Length > 0 )
				{
					_textCost.text = item_data.product_price;
				}
				break;
			}
			default:
			{
				//코스트 타입 이미지
				costTypeSprite.SetSprite( Defines.GetImgNameCostType(item_data.pay_type) );
				_textCost.text = item_data.pay_cost.ToString();
				break;
			}
			}
		}
		else
		{
		}

		//name
		_textItemName.text = MyGameInfo.I.GetText(item_data.name_text_id);

		//보너스 수량
		_textBonus.text = string.Empty;
		// Bonus text appears only when there is a bonus count; the skin tab below overrides this
		// and always shows the info text.
		if( item_data.bonus_count > 0 )
		{
			_textBonus.text = MyGameInfo.I.GetText(item_data.info_text_id);
		}

		if( eShopTab == SHOP_TAB.SKIN )
		{
			_textBonus.text = MyGameInfo.I.GetText(item_data.info_text_id);
			if( item_data.item_type == (int)SHOP_ITEM_TYPE.SKIN )
			{
				//스킨 장착
				if( BRIVONOR.Singleton<UserInfo>.I.IsOwnSkin((SKIN_TYPE)item_data.skin_type,(SKIN_PARTS)item_data.skin_parts) )
				{
					_goApply.SetActive( true );
					// The badge is shown only for owned skins, and marked equipped when this skin
					// is the current one for its part.
					if( BRIVONOR.Singleton<UserInfo>.I.GetCurrSkin((SKIN_PARTS)item_data.skin_parts) == (SKIN_TYPE)item_data.skin_type )
					{
						SetApply( true );
					}
					else
					{
						SetApply( false );
					}
				}
			}
			else if( item_data.item_type == (int)SHOP_ITEM_TYPE.SKIN_PACKAGE )
			{
				//스킨셋 장착
				int iBaseID = item_data.pack_item_id[0];
				// The first entry of pack_item_id names the shop item whose skin_type identifies
				// the whole set.
				ShopItemData set_item_data = MyGameInfo.I.GetShopItemData( iBaseID );
				if( set_item_data == null )
				{
					// Returning here also skips showing the set background and assigning the buy
					// button's messageIndex.
					return;
				}

				if( BRIVONOR.Singleton<UserInfo>.I.IsOwnSkinSet((SKIN_TYPE)set_item_data.skin_type) )
				{
					_goApply.SetActive( true );
					if( BRIVONOR.Singleton<UserInfo>.I.IsEquipedSkinSetAll((SKIN_TYPE)set_item_data.skin_type) )//장착되어 있다.
					{
						SetApply( true );
					}
					else
					{
						SetApply( false );
					}
				}

				_sprSkinSetBG.gameObject.SetActive( true );
			}
		}

		tk2dButton btnBuy = GetComponent<tk2dButton>();
		// The button reports the item id, so its handler can tell which item was pressed.
		btnBuy.messageIndex = item_data.id;
	}

	/// <summary>
	/// Maps a shop tab to its background sprite name; EVENT_PACKAGE and unknown tabs return an
	/// empty string, and unknown tabs also log an error.
	/// </summary>
	public string GetImgNameItemBackground( SHOP_TAB eShopTab )
	{
		string str = string.Empty;
		switch( eShopTab )
		{
		case SHOP_TAB.DIAMOND:
		{
			str = "item_base_dia";
			break;
		}
		case SHOP_TAB.DISC:
		{
			str = "item_base_disk";
			break;
		}
		case SHOP_TAB.SKIN:
		{
			str = "item_base_skin";
			break;
		}
		case SHOP_TAB.EVENT_PACKAGE:
		{
			break;
		}
		default:
		{
			DEBUG.LogError("[SHOP_TAB is failed]");
			break;
		}
		}

		return str;
	}

	/// <summary>
	/// Toggles the item between equipped and the BASE skin, using the state stored in UserInfo
	/// rather than the badge.
	/// </summary>
	public void OnApply()
	{
		DEBUG.Log("[OnApply]");

		if( _item_data == null )
		{
			return;
		}

		EffectSound.Instance.PlayEffectSound( SOUND_INDEX.BUTTON_BASE );

		if( _item_data.item_type == (int)SHOP_ITEM_TYPE.SKIN )
		{
			//토글
			if( BRIVONOR.Singleton<UserInfo>.I.GetCurrSkin((SKIN_PARTS)_item_data.skin_parts) == (SKIN_TYPE)_item_data.skin_type )
			{
				// Unequipping sets the part back to BASE instead of clearing it.
				BRIVONOR.Singleton<UserInfo>.I.SetCurrSkin( (SKIN_PARTS)_item_data.skin_parts, SKIN_TYPE.BASE ); //False
			}
			else
			{
				BRIVONOR.Singleton<UserInfo>.I.SetCurrSkin( (SKIN_PARTS)_item_data.skin_parts, (SKIN_TYPE)_item_data.skin_type );//true
			}
		}
		else if( _item_data.item_type == (int)SHOP_ITEM_TYPE.SKIN_PACKAGE )
		{
			int iBaseID = _item_data.pack_item_id[0];
			ShopItemData set_item_data = MyGameInfo.I.GetShopItemData( iBaseID );
			if( set_item_data == null )
			{
				return;
			}

			//전체 토글
			if( BRIVONOR.Singleton<UserInfo>.I.IsEquipedSkinSetAll((SKIN_TYPE)set_item_data.skin_type) )//장착되어 있다.
			{
				// A set counts as equipped only when all of its parts are equipped; otherwise
				// pressing equips every part to the set's skin type.
				BRIVONOR.Singleton<UserInfo>.I.SetCurrSkinAll( SKIN_TYPE.BASE );//장착 해제
			}
			else
			{
				BRIVONOR.Singleton<UserInfo>.I.SetCurrSkinAll( (SKIN_TYPE)set_item_data.skin_type ); //장착
			}
		}

		// Both refreshes redraw other views from the updated UserInfo, including this entry's
		// badge; either object may be absent.
		GameObject goChargePopup = Defines.GetGameObjectFromParent(gameObject,"ChargePopup");
		if( goChargePopup )
		{
			ChargePopup chargepop = goChargePopup.GetComponent<ChargePopup>();
			chargepop.Refresh();
		}

		GameObject goAlbum = GameObject.Find( "Album(Clone)" );
		if( goAlbum )
		{
			Album album = goAlbum.GetComponent<Album>();
			album.Refresh();
		}
	}

	/// <summary>
	/// Both branches set the same text color; only the sprites and label text differ.
	/// </summary>
	public void SetApply( bool bApply )
	{
		//우측 하단 장착표시
		if( bApply )
		{
			Defines.SetSprite( _goApply, "b_40", null );
			Defines.SetSprite( _goApply, "apply", "SpriteApplyOn" );
			Defines.SetText( _goApply, MyGameInfo.I.GetText(1096), null );//장착
			_goApply.GetComponentInChildren<TextMesh>().color = new Color(42f/255f,187f/255f,253f/255f,1f);

			// An equipped item shows no price at all.
			costTypeSprite.SetSprite( "None" );
			_textCostType.text = string.Empty;
			_textCost.text = string.Empty;
		}
		else
		{
			Defines.SetSprite( _goApply, "check_btn_off", null );
			Defines.SetSprite( _goApply, "None", "SpriteApplyOn" );
			Defines.SetText( _goApply, MyGameInfo.I.GetText(1097), null );//사용함
			_goApply.GetComponentInChildren<TextMesh>().color = new Color(42f/255f,187f/255f,253f/255f,1f);
		}
	}
}
