/*
 * PopupBase variant that adds an optional picture. SetData takes texts and buttons from PopupData,
 * ignores args, and chooses a sprite from popupdata.img. When no sprite matches, the image and
 * price label are hidden. OK closes the popup; Cancel only logs.
 */
using UnityEngine;

public class PopupImage : PopupBase
{
	public UISprite _sprImage;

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

		// An img value of 1 maps to the gold sprite; 0 and every other value map to an empty name,
		// which hides the picture.
		int __imageId			= popupdata.img;

		_item_data				= null;

		_SetData(strTitle, strContent, strBtn02, strBtn01, __imageId);
	}

	/// <summary>
	/// The base _SetData runs first, so labels and buttons are set even when the image is hidden.
	/// </summary>
	private void _SetData(string strTitle, string strContent, string strButtonOK, string strButtonCancel, int __imageId)
	{
		_SetData(strTitle, strContent, strButtonOK, strButtonCancel);

		string strSpriteName 	= GetSpriteName(__imageId);

        if (string.IsNullOrEmpty(strSpriteName) == true)
        {
            _sprImage.gameObject.SetActive(false);
            _labelPrice.gameObject.SetActive(false);
            return ;
        }

        _sprImage.spriteName 		= strSpriteName;		
	}

	private string GetSpriteName(int __idx)
	{
		switch (__idx)
		{
		case 0:
			return string.Empty;
		case 1:
			return "money_gold_50px";	// 골드 50
		default:
			return string.Empty;
		}
	}
	#endregion //API	

		
	#region Callback

	public override void OnOK()
	{
		DEBUG.Log("[PopupImage][OnOk]");
		PopupManager.I.ClosePopup(gameObject);
	}
	
	public override void OnCancel()
	{
		// There is no ClosePopup call here, so Cancel leaves the popup open.
		DEBUG.Log("[PopupImage][OnCancel]");
	}
	#endregion //Callback
}
