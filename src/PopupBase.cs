/*
 * Generic two-button message popup. PopupManager instantiates it and calls SetData with a
 * PopupData row and optional args. SetData checks the args that some message ids need, keeps a
 * number in _iValue, formats the content and passes the texts to _SetData, which hides buttons
 * with empty text. OnOK and OnCancel then branch on the stored message id to run that message's
 * follow-up action before closing through PopupManager. Awake adds the object to PopupManager's
 * list.
 */
using System;
using UnityEngine;

/// <summary>
/// Base 팝업에 특화.
/// 확인/취소버튼 클릭.
/// </summary>
public class PopupBase : MonoBehaviour, Popup
{
	/// <summary>
	/// Message id taken from PopupData.id; subclasses set it as well, and the OK and Cancel
	/// switches read it.
	/// </summary>
	protected int _iIndex;
	/// <summary>
	/// Number read from args for later use in OnOK; for RESTART_CONFIRM it holds the LANGUAGE value
	/// passed to ChangeLanguage.
	/// </summary>
	private   int _iValue;

	public UILabel _labelTitle;
	public UILabel _labelContent;

	public UIButton _btnOK;
	public UIButton _btnCancel;

	#region API

	private void Awake()
	{
		_iIndex = 0;
        _iValue = 0;

        PopupManager.I.AddPopup(this);

	}

	/// <summary>
	/// Close process when Popup back button is pressed..
	/// </summary>
	public void Close()
	{
		PopupManager.I.ClosePopup(gameObject);
	}

	public virtual void SetData(PopupData popupdata, params object[] args)
	{
		_iIndex	 = popupdata.id;
		
		string strTitle			= popupdata.title;
		string strContent		= string.Empty;

		string strBtn01 		= popupdata.btn01;
		string strBtn02 		= popupdata.btn02;

		// The id-specific cases check the argument count and read _iValue; a short args array logs
		// an error and returns before any label is set. Example: id 10101 needs two args, with
		// args[1] converted to the stored number.
		switch (_iIndex)
		{			
        case (int)POPUP_MSG_INDEX.RESTART_CONFIRM:
			{
				Defines.VERIFY(args);
				
				if (args.Length < 1)
				{
					DEBUG.LogError("[Check args.]");
					return;
				}

                strContent = popupdata.content;
				_iValue     = Convert.ToInt32(args[0]);
			}
			break;
		case 10101:
			{
				Defines.VERIFY(args);
				
				if (args.Length < 2)
				{
					DEBUG.LogError("[Check args.]");
					return;
				}

				strContent	= string.Format(popupdata.content, args[0]);
				_iValue     = Convert.ToInt32(args[1]);
			}
			break;
		case 10108:
			{
				Defines.VERIFY(args);
				
				if (args.Length < 1)
				{
					DEBUG.LogError("[Check args.]");
					return;
				}

				_iValue         = Convert.ToInt32(args[0]);
			}
			break;
		default:
			{
				if (args.Length > 0)
				{
					strContent   = string.Format(popupdata.content, args);
				}
				else
				{
					strContent	= popupdata.content;
				}
			}
			break;
		}

		// The shown content is set here whatever the switch chose: with any args they fill the
		// {0}, {1}... slots of popupdata.content in order, otherwise the raw content is used.
		if (args.Length > 0)
		{
			strContent	= string.Format(popupdata.content, args);
		}
		else
		{
			strContent	= popupdata.content;
		}
		
		// btn02 labels the OK button and btn01 labels the Cancel button.
		_SetData(strTitle, strContent, strBtn02, strBtn01);
		
		if (_iIndex == (int)POPUP_MSG_INDEX.LOGIN_CONNECTED)
		{
			DEBUG.Log("[LoginStep #4-1][Update App]");	
		}
	}

	/// <summary>
	/// A null or empty button text hides that button and moves the other one to world x 0, keeping
	/// its y and z; when both texts are empty, both buttons are hidden.
	/// </summary>
	protected void _SetData(string strTitle, string strContent, string strButtonOK, string strButtonCancel)
	{
		_labelTitle.text   = strTitle;
		_labelContent.text = strContent;

		// Each button needs a child UILabel for these assignments, which run before the empty-text
		// checks.
		_btnOK.GetComponentInChildren<UILabel>().text	 = strButtonOK;
		_btnCancel.GetComponentInChildren<UILabel>().text = strButtonCancel;

		if ((strButtonOK == null) || (strButtonOK.Length <= 0))
		{
			_btnOK.gameObject.SetActive(false);
			_btnCancel.transform.position = new Vector3(0, _btnCancel.transform.position.y, _btnCancel.transform.position.z);
		}
		
		if ( (strButtonCancel == null) || (strButtonCancel.Length <= 0))
		{
            _btnCancel.gameObject.SetActive(false);	
            _btnOK.transform.position = new Vector3(0, _btnOK.transform.position.y, _btnOK.transform.position.z);
		}		
	}
		
	#endregion //API
	#region Callback

	public virtual void OnOK()
	{
		DEBUG.Log("[OnOK][Index:{0}]", _iIndex);

        EffectSound.Instance.PlayEffectSound(SOUND_INDEX.BUTTON_BASE);

		switch (_iIndex)
		{
		case (int)POPUP_MSG_INDEX.MUSIC_LOADING_FAIL:	// 프롤로그 로딩 실패
			MultiResult result = FindObjectOfType<MultiResult>();

			if(result != null) result.ButtonActive();

			// Offline login starts only when CNetwork.getIsConnecting() returns true and a
			// GameCenter object is found.
			if(CNetwork.I.getIsConnecting())
			{
				GameObject goGameCenter = GameObject.Find("GameCenter");
				if(goGameCenter) goGameCenter.GetComponent<GameCenter>().ProcessOfflineLogin();
			}
			break;
		case (int)POPUP_MSG_INDEX.PROLOGUE_PLEASE:	// 프롤로그 하세요
			GameObject go = GameObject.Find("GameCenter");
			if(go) GameObject.Find("GameCenter").GetComponent<GameCenter>().ProcessOfflineLogin();
			break;
		case (int)POPUP_MSG_INDEX.LOGIN_FAIL:			// 로그인 에러에 대한 팝업창. 확인버튼을 누르면 로컬용으로 보이도록함.
			// Reveals the LoginPopup child of the Load(Clone) object.
			GameObject.Find("Load(Clone)").transform.FindChild("LoginPopup").gameObject.SetActive(true);
			break;
        case 66:
			GameObject mainInfoObject = GameObject.Find("MainInfo(Clone)");
			// For ids 66 and 67, a missing MainInfo(Clone) returns before the ClosePopup call at
			// the end, so the popup stays open; otherwise the charge popup opens with 0 or 1.
			if(mainInfoObject == false) return;
            mainInfoObject.GetComponent<MainInfo>().chargePopup.Init(0);
            break;
        case 67:
			GameObject mainInfoObject2 = GameObject.Find("MainInfo(Clone)");
			if(mainInfoObject2 == false) return;
			mainInfoObject2.GetComponent<MainInfo>().chargePopup.Init(1);
			break;
        case (int)POPUP_MSG_INDEX.MULTI_MATCHMAKE_CANCEL:
			break;

        case (int)POPUP_MSG_INDEX.ALBUM_DOWNLOAD_FAIL:
			MainSystemManager.I.MoveScene(MainSystemManager.PREFAB_INDEX.ALBUM);
			break;
        case (int)POPUP_MSG_INDEX.ASSET_BUNDLE_DOWNLOAD_FAIL_1:
        case (int)POPUP_MSG_INDEX.ASSET_BUNDLE_DOWNLOAD_FAIL_2:
			// Both download-failure ids clear the offline-login flag and reload the LOAD prefab;
			// GAME_CENTER_RELOGIN_FAIL does the same with the flag set to true.
			UserInfo.I.SetOfflineLogin(false);
			MainSystemManager.ChangePrefab(MainSystemManager.PREFAB_INDEX.LOAD);
			break;
        case (int)POPUP_MSG_INDEX.GAME_CENTER_RELOGIN_FAIL:
			UserInfo.I.SetOfflineLogin(true);
			MainSystemManager.ChangePrefab(MainSystemManager.PREFAB_INDEX.LOAD);
			break;
        case (int)POPUP_MSG_INDEX.STOP_PREPLAY:	// 인게임 강제종료
            FindObjectOfType<Music>().PrelisteningDown();
			break;
        case 76:
		case 77:
			UserInfo.I.SetOfflineLogin(false);
			MainSystemManager.ChangePrefab(MainSystemManager.PREFAB_INDEX.LOAD);
			break;
        case (int)POPUP_MSG_INDEX.APP_QUIT:
			Application.Quit();
			break;
        case 80:
            NativeCall_Velrovo.Instance.CallMarket();
            UserInfo.I.SetReview();
            break;
        case 81:
            BGM.Instance.Play(BGM_INDEX.BASE);
			MainSystemManager.ChangePrefab(MainSystemManager.PREFAB_INDEX.LOAD);
            break;
        case (int)POPUP_MSG_INDEX.SHOP_NOT_ENOUGH_PRICE:
				break;

        case (int)POPUP_MSG_INDEX.LOGIN_WITH_FACEBOOK:		// 리로드 눌렀을 때
			NativeCall_FaceBook.Instance.logOut();
			GameObject.Find("MainInfo(Clone)").GetComponent<MainInfo>().ChangeLoginText();
			break;
        case (int)POPUP_MSG_INDEX.LOGOUT_WITH_FACEBOOK:		// 로그아웃 눌렀을 때
			if(GameObject.Find("MainInfo(Clone)") != null)
				GameObject.Find("MainInfo(Clone)").GetComponent<MainInfo>().ChangeLoginText();
			break;
        case (int)POPUP_MSG_INDEX.RESTART_CONFIRM:
			// _iValue was read from args[0] in SetData for this id.
			GameObject.Find("MainInfo(Clone)").GetComponent<MainInfo>().ChangeLanguage((LANGUAGE)_iValue);
            break;
        case 94:
                NativeCall_Velrovo.Instance.CallMarket();
                Application.Quit();
                break;
		default:
			break;
		}

		// Every branch that does not return early ends here, so the popup is destroyed after its
		// action.
		PopupManager.I.ClosePopup(gameObject);
	}

	public virtual void OnCancel()
	{
		DEBUG.Log("[OnCancel][Index:{0}]", _iIndex);

        EffectSound.Instance.PlayEffectSound(SOUND_INDEX.BUTTON_BASE);

		switch (_iIndex)
		{
		// 닫기/취소 버튼 눌렀을 때
		case (int)POPUP_MSG_INDEX.PLAY_CH_1:
			GameObject.Find("Ready_Pk(Clone)").transform.FindChild("pkLoadingPopup").gameObject.SetActive(false);
			break;	
        case (int)POPUP_MSG_INDEX.TAP_RATE_CANCEL:
			UserInfo.I.playCount=0;
			break;
		case (int)POPUP_MSG_INDEX.NORMAL_RELOAD:
            // Login is finished first, then the account id is requested with the user's nickname.
            MainSystemManager.I.LoginFinish();
				CNetwork.I.ReqAccountID(UserInfo.I.GetNickName());
			break;
		case 95:
			GameObject mainInfoObject = GameObject.Find("MainInfo(Clone)");
			// As in OnOK, without MainInfo(Clone) the method returns and the popup is left open.
			if(mainInfoObject == false) return;
            mainInfoObject.GetComponent<MainInfo>().chargePopup.Init(3);
            break;
        default:
			break;
		}

		PopupManager.I.ClosePopup(gameObject);
	}

    /// <summary>
    /// The iIndex parameter is not read; the log shows _iIndex, and the popup closes without any
    /// per-id action.
    /// </summary>
    public virtual void OnClose(int iIndex)
    {
		DEBUG.Log("[OnClose][Index:{0}]", _iIndex);
        PopupManager.I.ClosePopup(gameObject);
    }
	

	#endregion //Callback

	#region UIEvents
	
	/// <summary>
	/// A press turns the button's child named Label white, and OnRelease sets it back to light
	/// blue; a button without such a child is left unchanged.
	/// </summary>
	public void OnPress(GameObject goBtn)
	{
		DEBUG.Log("[OnPress]");
		
		GameObject goLabel = Defines.GetGameObjectFindChild(goBtn, "Label");
		if (goLabel)
		{
			goLabel.GetComponent<UILabel>().color = new Color(1.0f, 1.0f, 1.0f);
		}
	}
	
	public void OnRelease(GameObject goBtn)
	{
		DEBUG.Log("[OnRelease]");
		
		GameObject goLabel = Defines.GetGameObjectFindChild(goBtn, "Label");
		if (goLabel)
		{
			goLabel.GetComponent<UILabel>().color = new Color(0.1647f, 0.7333f, 0.9921f, 1.0f);
		}
	}

	#endregion //UIEvents
}
