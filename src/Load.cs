/*
 * Drives the title screen. Start resets package purchase state, logs out, sets up texts and the
 * arcade background, and may open the Korean terms popup. Update blinks the start button text,
 * handles the back key and abandons stale connection requests. OnStart begins loading through
 * LoadGauge, whose completion callback OnLoadEnd either finishes an offline login or starts an
 * online one.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Load : MonoBehaviour
{
	public GameObject       buttonObj;
    public LoadGauge loadGauge;// 로딩게이지
	public GameObject       grade_all;
	public TextMesh         _textCopyright;
	public TextMesh         _textTestServer;
	
	float _fDT = 0;
	void Start()
	{
        BRIVONOR.Singleton<UserInfo>.I._isPackageInitialized = false;
        // Clears every purchase flag along with _isPackageInitialized, so no earlier package state
        // remains.
        for (int _index = 0; _index < BRIVONOR.Singleton<UserInfo>.I._packageBuyStates.Length; _index++)
        {
            BRIVONOR.Singleton<UserInfo>.I._packageBuyStates[_index] = false;
        }

        NativeCall_GameCenter.Instance.Logout();
        
		Application.targetFrameRate = 60;

        NativeCall_GoogleAnalytics.Instance.SetScreen(NativeCall_GoogleAnalytics.SCREENTYPE.TITEL);
		Defines.SetText(this.buttonObj, MyGameInfo.I.GetText(1033), null);
		// Hidden until WaitAnimation shows it two seconds later.
		buttonObj.gameObject.SetActive(false);

        BGManager.Instance.SetBG(MODE_INDEX.ARCADE);

        _textCopyright.text = "ⓒ2016 MOMO All Rights Reserved. Published by Velrovo Corp";
        _textTestServer.gameObject.SetActive(false);

        CNetwork.I.SetOnline(false);

        StartCoroutine(WaitAnimation());


		// The test-server label appears only when CNetwork reports the test server.
		if(CNetwork.I._bTestServer){
			_textTestServer.gameObject.SetActive(true);
		}


		// A Korean system language shows grade_all and, if the terms have not been accepted, opens
		// the terms popup. The return is the last statement, so it only ends Start early.
		if(Application.systemLanguage == SystemLanguage.Korean){
			grade_all.SetActive(true);
			if(!BRIVONOR.Singleton<UserInfo>.I.IsCheckClause() ){
				PopupManager.I.OpenPopupSpecial(POPUP_TYPE.CLAUSE, new object[]{LANGUAGE.KOREAN} );
				return;
			}
		}
	}
	
	void Update()
	{
		// While the indicator is inactive, _fDT cycles over 1.4 seconds: the text shows from 0 to
		// 0.7 and is blank from 0.7 to 1.4, then the timer resets. For example, at 0.9 the first
		// SetText runs and the blank one then overrides it.
		if(!Indicator.I.isActiveAndEnabled)
		{ // 접속 이 아닐경우.
			_fDT += Time.deltaTime;
			
			if(_fDT >= 0)
				Defines.SetText(buttonObj, MyGameInfo.I.GetText(1033), null);
			if(_fDT > 0.7f)
				Defines.SetText(buttonObj, string.Empty, null);
			if(_fDT > 1.4f)
				_fDT = 0;
		}

		
		// The back key is ignored while the indicator is showing. Otherwise it closes the top
		// popup or, when no popup is open, asks whether to quit.
		if(Input.GetKeyDown(KeyCode.Escape)) {
			if(Indicator.I.CheckView()) {
				return;	
			}
			if(PopupManager.I.CheckPopup()) {
				PopupManager.I.RemoveCurPopup();
			}else {
				PopupManager.I.OpenPopupSpecial(POPUP_TYPE.APP_QUIT);
			}
		}
		

		// A connect request more than 20 seconds older than DateTime.Now is abandoned: the flag is
		// cleared, the indicator is hidden and the failure popup opens.
		if(CNetwork.I._bReqConnect){
			bool bErr = false;
			if(CNetwork.I._dtReqConnect.AddSeconds(20)<System.DateTime.Now )
				bErr = true;

			if(bErr){
				CNetwork.I._bReqConnect = false;
				Indicator.I.Hide();
				PopupManager.I.OpenPopup(POPUP_TYPE.CONNECT_FAIL);
			}
		}
	}
	
	/// <summary>
	/// Marks a connection in progress, shows the indicator and starts LoadGauge with OnLoadEnd as
	/// the callback for when loading finishes.
	/// </summary>
	void OnStart()
	{
		DEBUG.Log("[LoginStep #1][OnStart]");
		CNetwork.I.setIsConnecting(true);
		Indicator.I.Show(false);
		loadGauge.Init(OnLoadEnd);
	}
	
    /// <summary>
    /// The offline flag is set before OnStart so that OnLoadEnd takes the offline branch.
    /// </summary>
    void OnOffLineConnect()
    {
        BRIVONOR.Singleton<UserInfo>.I.SetOfflineLogin(true);
        OnStart();
    }
    /// 연출중
    IEnumerator WaitAnimation()
    {
        yield return new WaitForSeconds(2f);
        buttonObj.gameObject.SetActive(true);
    }
	
	//-------------------------------------------------------------------------
    /// 로딩 단계가 전부 끝났을때
	void OnLoadEnd()
	{
		// Offline: stays offline, loads the saved custom info and finishes login directly. Online:
		// records the network country, using "q0" when it is empty or null, then calls the
		// NativeCall_GameCenter login.
		if(BRIVONOR.Singleton<UserInfo>.I.IsOffilneLogin())
		{
			DEBUG.Log("[Offlie Login]");
			CNetwork.I.SetOnline( false );
			BRIVONOR.Singleton<UserInfo>.I.LoadCustomInfo();
			BRIVONOR.Singleton<UserInfo>.I.SettingCustomInfoOffline();
            MainSystemManager.I.LoginFinish();
		}
		else
		{
            BRIVONOR.Singleton<UserInfo>.I.nationName = NativeCall_System.Instance.getNetworkCountry();
            if (BRIVONOR.Singleton<UserInfo>.I.nationName == string.Empty || BRIVONOR.Singleton<UserInfo>.I.nationName == null)
            {
                BRIVONOR.Singleton<UserInfo>.I.nationName = "q0";
            }

            NativeCall_GameCenter.Instance.Login();
		}
	}
}
