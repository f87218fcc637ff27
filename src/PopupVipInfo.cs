/*
 * VIP info pager: _iCurrPage runs from 0 to 6, and SetData shows the VipData row numbered page
 * plus one. Prev and Next move one step within that range and reload; Charge and Close both close
 * the popup.
 */
using UnityEngine;

public class PopupVipInfo : MonoBehaviour
{
	private const int MAX_PAGE = 7;

	public UILabel _labelTitle;
	public UILabel _labelContent;
	
	public UIButton _btnCharge;
	
	public int _iCurrPage;

	#region LifeCycle

	void Awake()
	{	
		// Awake runs during instantiation, so the page is 0 before OpenPopupSpecial calls SetData.
		_labelTitle.text	= string.Empty;
		_iCurrPage			= 0;
	}
			
	void Start ()
	{
	}	
	
	void Update ()
	{
	}
	#endregion //LifeCycle
		

	#region Sudo methods
	
	private void Refresh()
	{
		SetData();
	}			
	#endregion //Sudo methods

	#region API

	public void SetData()
	{
		// Example: page 0 loads VipData 1 and page 6 loads VipData 7.
		VipData vipdata	= GameDataManager.Instance.GetVipData(_iCurrPage+1);
		Defines.VERIFY(vipdata);		

		_labelTitle.text	= vipdata.title;
		_labelContent.text	= vipdata.content;
	}	
	#endregion //API

	#region Callback

	public void OnCharge()
	{
		DEBUG.Log("[OnCharge]");
		
		GameObject mainInfoObject = GameObject.Find( "MainInfo(Clone)");
		PopupManager.I.ClosePopup(gameObject);
	}

	public void OnPrevPage()
	{
		if (_iCurrPage <= 0)
			return;

		_iCurrPage--;
		Refresh();
	}
	
	public void OnNextPage()
	{
		if (_iCurrPage >= MAX_PAGE - 1)
			return;

		_iCurrPage++;
		Refresh();
	}

	public void OnClose()
	{
		DEBUG.Log("[OnClose]");
		PopupManager.I.ClosePopup(gameObject);
	}
	#endregion //Callback
}
