/*
 * Singleton that creates, stacks and closes popups. OpenPopup looks up a PopupData row by id and
 * picks a prefab from its type; OpenPopupSpecial picks the prefab from the caller's type and
 * passes raw args. Both parent the new object under this manager, give its UIPanel the next depth
 * and show the shared mask. PopupBase and PopupAppQuit add themselves to popupList, which
 * CheckPopup and RemoveCurPopup read. ClosePopup hides the mask when the last popup goes and
 * destroys the object.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PopupManager : MonoBehaviour
{
    //Singleton
    static private PopupManager _instance;

	public GameObject _goUIMask;

	public GameObject _goPopupBase;
    public GameObject _goPopupPrice;
    public GameObject _goPopupInput;
    public GameObject _goPopupImage;
	public GameObject _goPopupClause;
	public GameObject _goPopupAppQuit;
	public GameObject _goPopupMusicianInfo;
    public GameObject _goPopupMusicianInfoMyRoom;

	public GameObject _goPopupInfo;
	public GameObject _goPopupVipInfo;

	public List<Popup> popupList = new List<Popup>();

    int     _iPannelDepth       =10;

    #region API

	public static PopupManager Instance
	{
		get { return _instance; }
	}
	
	public static PopupManager I
	{
		get { return _instance; }
	}
	
	void Awake()
	{
		_instance = this;
	}
	
	public void AddPopup(Popup popup)
	{
		// Adding a popup that is already listed does nothing, so each popup appears at most once.
		if (popupList.Contains(popup))
		{
		}
		else
		{
			popupList.Add(popup);
		}
	}
	
	public void RemovePopup(Popup popup)
	{
		if (popupList.Contains(popup))
		{
			popupList.Remove(popup);
		}
		else
		{
		}
	}

	public void RemovePopupAll()
	{
		popupList.Clear();
	}

	public void RemoveCurPopup()
	{
		// Closes the most recently added popup; this needs a non-empty list, so call CheckPopup
		// first.
		popupList[popupList.Count-1].Close();
	}

	public bool CheckPopup()
	{
		if (popupList.Count > 0)
			return true;
		return false;
	}

	public void OpenPopup(POPUP_TYPE eIndex, params object[] args)
	{
		OpenPopup((int)eIndex, args);
	}

	public void OpenPopup(int iIndex, params object[] args)
	{						
		PopupData 	popupdata = GameDataManager.Instance.GetPopupData(iIndex);
		Defines.VERIFY(popupdata);
		
		GameObject 	goPopup	  = null;

		// The prefab comes from the data row's type, not from the id; a type other than BASE,
		// PRICE, INPUT or IMAGE leaves goPopup null when VERIFY runs.
		switch ((POPUP_TYPE)popupdata.type)
		{
		case POPUP_TYPE.BASE:
			goPopup = (GameObject)Instantiate(_goPopupBase);
			
			PopupBase popupbase = goPopup.GetComponentInChildren<PopupBase>();
			popupbase.SetData(popupdata, args);
			break;
        case POPUP_TYPE.PRICE:
            goPopup = (GameObject)Instantiate(_goPopupPrice);

            PopupBase popupprice = goPopup.GetComponentInChildren<PopupPrice>();
			popupprice.SetData(popupdata, args);
			break;
        case POPUP_TYPE.INPUT:
            goPopup = (GameObject)Instantiate(_goPopupInput);

            PopupBase popupinput = goPopup.GetComponentInChildren<PopupInput>();
			popupinput.SetData(popupdata, args);
            break;
        case POPUP_TYPE.IMAGE:
            goPopup = (GameObject)Instantiate(_goPopupImage);

            PopupBase popupImage = goPopup.GetComponentInChildren<PopupImage>();
            popupImage.SetData(popupdata, args);
            break;
		default:
			break;
		}
		Defines.VERIFY(goPopup);
		
		Defines.SetParent(gameObject, goPopup);
		
		// Each opened popup gets a higher depth, so newer popups draw on top. Example: from 10,
		// the first popup gets 10 and the second 11; the counter only increases.
		goPopup.GetComponent<UIPanel>().depth = _iPannelDepth;
        _iPannelDepth++;

		_goUIMask.SetActive(true);
	}

	/// <summary>
	/// 팝업 구분해서 열기
	/// </summary>
	/// <param name="eType">타입.</param>
	/// <param name="args">Arguments.
	/// POPUP_TYPE.INFO   - 제목, 내용
	/// POPUP_TYPE.CLAUSE - 언어
	///	</param>

	public void OpenPopupSpecial(POPUP_TYPE eType, params object[] args)
    {
		GameObject goPopup	 = null;
		
		switch (eType)
		{
		case POPUP_TYPE.INFO:
		{
			goPopup = (GameObject)Instantiate(_goPopupInfo);
			
			PopupInfo popupInfo = goPopup.GetComponentInChildren<PopupInfo>();
            // INFO needs args[0] and args[1] as the title and content strings; CLAUSE needs
            // args[0] as a boxed int holding a LANGUAGE value.
            popupInfo.SetData((string)args[0], (string)args[1]);
		}
		break;
		case POPUP_TYPE.CLAUSE:
		{
			goPopup = (GameObject)Instantiate(_goPopupClause);
			
			PopupClause popupClause = goPopup.GetComponentInChildren<PopupClause>();
			popupClause.SetData((LANGUAGE)((int)args[0]));
		}
		break;
		case POPUP_TYPE.APP_QUIT:
		{
			goPopup = (GameObject)Instantiate(_goPopupAppQuit);
			
			PopupAppQuit popupAppQuit = goPopup.GetComponentInChildren<PopupAppQuit>();
			popupAppQuit.SetData();
		}
		break;
		case POPUP_TYPE.VIP_INFO:
			goPopup = (GameObject)Instantiate(_goPopupVipInfo);
			goPopup.GetComponentInChildren<PopupVipInfo>().SetData();
			break;
		default:
			break;
		}
		Defines.VERIFY(goPopup);
		
		Defines.SetParent(gameObject, goPopup);
		
		goPopup.GetComponent<UIPanel>().depth = _iPannelDepth;
		_iPannelDepth++;
		
		_goUIMask.SetActive(true);
	}

	public void ClosePopup(GameObject goPopup)
	{
		// The count is taken before Destroy, so the closing popup is still a child; at most one
		// child means it is the last one, and the mask is hidden.
		int iPopupCnt  = transform.GetChildCount();

		if(iPopupCnt <= 1)
			_goUIMask.SetActive(false);

		// Only a PopupBase component is removed here, so other popup classes remove themselves
		// first, as PopupAppQuit does.
		RemovePopup(goPopup.GetComponent<PopupBase>());
		
		Destroy(goPopup);
	}
	#endregion //API
}
