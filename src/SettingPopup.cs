/*
 * Drives the settings popup with its tabs, sound and graphics toggles, help pages, account buttons
 * and a sync slider. Start localizes labels and activates tab 0; OnEnable and OnClose register and
 * unregister it with PopupManager. Each option handler plays a click sound, writes the new value
 * to UserInfo or to the BGM or EffectSound state, then calls Init to redraw every toggle from the
 * stored values. For a toggle value, 0 means on. Update loads the sync value into the slider once,
 * then saves a new value whenever the slider's x position moves.
 */
using UnityEngine;

public class SettingPopup : MonoBehaviour,Popup
{
	#region Public ORC variable

	//좌측 탭
	public GameObject[] boxes;
	public tk2dSlicedSprite[] tapSprite;
	public TextMesh[] tapText;
	/// <summary>
	/// Starts at 1, so the first OnTap(0) deactivates tab 1 and turns its label blue.
	/// </summary>
	private int _curTap = 1;

	//사운드 탭
	public tk2dSlicedSprite BackMusic_ON;
	public tk2dSlicedSprite BackMusic_OFF;
	public TextMesh BackMusic_ON_text;
	public TextMesh BackMusic_OFF_text;

	//설정 탭
	public GameObject[] Graphic_text;
	public tk2dSlicedSprite GraphicQuality_LOW;
	public tk2dSlicedSprite GraphicQuality_MEDIUM;
	public tk2dSlicedSprite GraphicQuality_HIGH;
	public TextMesh GraphicQuality_LOW_text;
	public TextMesh GraphicQuality_MEDIUM_text;
	public TextMesh GraphicQuality_HIGH_text;
	public tk2dSlicedSprite GraphicEffect_ON;
	public tk2dSlicedSprite GraphicEffect_OFF;
	public TextMesh GraphicEffect_ON_text;
	public TextMesh GraphicEffect_OFF_text;
	public tk2dSlicedSprite ScreenRotation_ON;
	public tk2dSlicedSprite ScreenRotation_OFF;
	public TextMesh ScreenRotation_ON_text;
	public TextMesh ScreenRotation_OFF_text;
	public tk2dSlicedSprite NoticeAlarm_ON;
	public tk2dSlicedSprite NoticeAlarm_OFF;
	public TextMesh NoticeAlarm_ON_text;
	public TextMesh NoticeAlarm_OFF_text;

	//인포 탭
	public TextMesh versionText;
	public TextMesh idText;
	public GameObject[] popupArray;

	public TextMesh _textTitle;
	public TextMesh _textBGM;
	public TextMesh _textEffectSound;
	public TextMesh _textGameCenterLogin;
	public TextMesh _textFacebookLogin;
	public GameObject _goBtnGameExit;

	//도움말
	public GameObject _goHelp;
	public GameObject[] _goHelpPage;
	public TextMesh[] _listTextHelp0;

	public TextMesh[] _listTextHelp1;

	public TextMesh[] _listTextHelp2;

	public TextMesh[] _listTextHelp3;

	//동기화 탭
	public GameObject reviewButton;
	public GameObject syncButton;
	public TextMesh curSyncText;
	public TextMesh minSyncText;
	public TextMesh maxSyncText;

	#endregion

	#region Private ORC variable

	/// <summary>
	/// Half the slider's travel in local units; the slider runs from x = -240 to x = 0.
	/// </summary>
	const float syncWidth = 240;
	private float _curSyncX;

	/// <summary>
	/// Index of the visible help page, kept between 0 and 3 by PrevPage and NextPage.
	/// </summary>
	int _iCurrPage = 0; //Popupmanager에서 복잡하게 만들지 말고 그냥 간단하게 하자

	private const int MAX_PAGE_HELP = 4;

	/// <summary>
	/// Makes SyncSetting load the stored value only once; afterwards the slider position is the
	/// source of truth.
	/// </summary>
	private bool _isSyncSetting = false;

	public GameObject[] gamecenterIcon;

	enum BUTTON_INDEX
	{
		CONTACT_US,
		CREATE_ACCOUNT,
		EDIT_ACCOUNT,
		LOGIN,
		LOGOUT,
		DEVELOPERS,
		COUPON,
		DELETE_ACCOUNT
	};

	enum POPUP_INDEX
	{
		REGISTER,
		CONFIRM_ID,
		LOGGED_OUT,
		FIND_IDPW,
		FIND_ID,
		RESET_PW,
		FOUND_ID,
		INCORRECT_ID,
		SEND_PW,
		WILL_REGISTER
	};

	#endregion

	#region InitSetting

	//Function for its setting text
	void Start()
	{
		//옵션 문구 리소스 매칭
		SetText();

		// Labels are set first, then tab 0 is activated and all toggles are drawn from UserInfo.
		SetLoginText();
		OnTap(0);
		Init();

		// The version string gets a marker when connected to the test server.
		if ( CNetwork.I._bTestServer )
		{
			versionText.text = string.Format( "Ver.{0} [Test Server]", NativeCall_System.Instance.getVersion() );
		}
		else
		{
			versionText.text = string.Format( "Ver.{0}", NativeCall_System.Instance.getVersion() );
		}

        // The localized label is joined directly to the player id with no separator.
        idText.text = MyGameInfo.I.GetText(1004) + CNetwork.I._strPlayerID;
	}

	//-------------------------------------------------------------------------
	void SetText()
	{
		// Tab labels are written into tapSprite objects 0 to 2, so that array needs at least three
		// entries.
		_textTitle.text = MyGameInfo.I.GetText( 1019 );

		//좌측 탬
		Defines.SetText( tapSprite[0].gameObject, MyGameInfo.I.GetText( 1020 ), null );
		Defines.SetText( tapSprite[1].gameObject, MyGameInfo.I.GetText( 1021 ), null );
		Defines.SetText( tapSprite[2].gameObject, MyGameInfo.I.GetText( 1095 ), null );
		
		//Graphic 옵션 탭
		Defines.SetText( Graphic_text[0], MyGameInfo.I.GetText( 1082 ), null );
		Defines.SetText( Graphic_text[1], MyGameInfo.I.GetText( 1090 ), null );
		Defines.SetText( Graphic_text[2], MyGameInfo.I.GetText( 1091 ), null );

		Defines.SetText( GraphicQuality_LOW.gameObject, MyGameInfo.I.GetText( 1083 ), null );
		Defines.SetText( GraphicQuality_MEDIUM.gameObject, MyGameInfo.I.GetText( 1084 ), null );
		Defines.SetText( GraphicQuality_HIGH.gameObject, MyGameInfo.I.GetText( 1085 ), null );

		Defines.SetText( GraphicEffect_ON.gameObject, MyGameInfo.I.GetText( 1024 ), null );
		Defines.SetText( GraphicEffect_OFF.gameObject, MyGameInfo.I.GetText( 1025 ), null );

		Defines.SetText( ScreenRotation_ON.gameObject, MyGameInfo.I.GetText( 1093 ), null );
		Defines.SetText( ScreenRotation_OFF.gameObject, MyGameInfo.I.GetText( 1094 ), null );

		Defines.SetText( _goBtnGameExit, MyGameInfo.I.GetText( 1032 ), null );

		//사운드
		_textBGM.text = MyGameInfo.I.GetText( 1022 );
		_textEffectSound.text = MyGameInfo.I.GetText( 1023 );

		//정보
		if( CNetwork.I.IsOnline() )
		{
			// The login label shows one of two texts depending on whether the network is online
			// when the popup starts.
			_textGameCenterLogin.text = MyGameInfo.I.GetText( 1026 );
		}
		else
		{
			_textGameCenterLogin.text = MyGameInfo.I.GetText( 1027 );
		}
	}
	#endregion

	#region CallBack Func
	/// <summary>
	/// Registers again each time the object is activated, which pairs with RemovePopup in OnClose.
	/// </summary>
	void OnEnable()
	{
		PopupManager.I.AddPopup( this );
	}

	public void Close()
	{
		OnClose();
	}

	public void SetLoginText()
	{
		// The native session check returns a string, so it is compared with "true" rather than
		// read as a bool.
		if ( NativeCall_FaceBook.Instance.checkSession().Equals( "true" ) )
		{
			_textFacebookLogin.text = MyGameInfo.I.GetText( 1028 );
		}
		else
		{
			_textFacebookLogin.text = MyGameInfo.I.GetText( 1029 );
		}
	}


	/// <summary>
	/// Redraws each toggle from UserInfo: the selected option gets the "check_btn_on" sprite and
	/// white text, the others get "check_btn" and blue text.
	/// </summary>
	void Init()
	{
		gamecenterIcon[0].SetActive( true );
		gamecenterIcon[1].SetActive( false );

		_goHelp.SetActive( false );

		// A stored 0 means on here, matching CheckIsOn, which turns button index 1 into 0.
		if (BRIVONOR.Singleton<UserInfo>.I.GetBgmSound() == 0 )
		{
			Debug.Log( "in isBGM true" );
			BackMusic_ON_text.color = new Color( 1f, 1f, 1f, 1f );
			BackMusic_OFF_text.color = new Color( 42f / 255f, 187f / 255f, 253f / 255f, 1f );
			BackMusic_ON.SetSprite( "check_btn_on" );
			BackMusic_OFF.SetSprite( "check_btn" );
		}
		else
		{
			Debug.Log( "in isBGM false" );
			BackMusic_ON_text.color = new Color( 42f / 255f, 187f / 255f, 253f / 255f, 1f );
			BackMusic_OFF_text.color = new Color( 1f, 1f, 1f, 1f );
			BackMusic_OFF.SetSprite( "check_btn_on" );
			BackMusic_ON.SetSprite( "check_btn" );
		}

		if (BRIVONOR.Singleton<UserInfo>.I.GetEffectSound() == 0 )
		{
			NoticeAlarm_ON.SetSprite( "check_btn_on" );
			NoticeAlarm_OFF.SetSprite( "check_btn" );
			NoticeAlarm_ON_text.color = new Color( 1f, 1f, 1f, 1f );
			NoticeAlarm_OFF_text.color = new Color( 42f / 255f, 187f / 255f, 253f / 255f, 1f );
		}
		else
		{
			NoticeAlarm_OFF.SetSprite( "check_btn_on" );
			NoticeAlarm_ON.SetSprite( "check_btn" );
			NoticeAlarm_OFF_text.color = new Color( 1f, 1f, 1f, 1f );
			NoticeAlarm_ON_text.color = new Color( 42f / 255f, 187f / 255f, 253f / 255f, 1f );
		}

		// Quality 1 is HIGH, 2 MEDIUM and 3 LOW; any other value leaves these three sprites
		// unchanged.
		if (BRIVONOR.Singleton<UserInfo>.I.GetGraphicQuality() == 1 )
		{
			GraphicQuality_HIGH.SetSprite( "check_btn_on" );
			GraphicQuality_MEDIUM.SetSprite( "check_btn" );
			GraphicQuality_LOW.SetSprite( "check_btn" );
			GraphicQuality_HIGH_text.color = new Color( 1f, 1f, 1f, 1f );
			GraphicQuality_MEDIUM_text.color = new Color( 42f / 255f, 187f / 255f, 253f / 255f, 1f );
			GraphicQuality_LOW_text.color = new Color( 42f / 255f, 187f / 255f, 253f / 255f, 1f );
		}
		else if (BRIVONOR.Singleton<UserInfo>.I.GetGraphicQuality() == 2 )
		{
			GraphicQuality_HIGH.SetSprite( "check_btn" );
			GraphicQuality_MEDIUM.SetSprite( "check_btn_on" );
			GraphicQuality_LOW.SetSprite( "check_btn" );
			GraphicQuality_HIGH_text.color = new Color( 42f / 255f, 187f / 255f, 253f / 255f, 1f );
			GraphicQuality_MEDIUM_text.color = new Color( 1f, 1f, 1f, 1f );
			GraphicQuality_LOW_text.color = new Color( 42f / 255f, 187f / 255f, 253f / 255f, 1f );
		}
		else if (BRIVONOR.Singleton<UserInfo>.I.GetGraphicQuality() == 3 )
		{
			GraphicQuality_HIGH.SetSprite( "check_btn" );
			GraphicQuality_MEDIUM.SetSprite( "check_btn" );
			GraphicQuality_LOW.SetSprite( "check_btn_on" );
			GraphicQuality_HIGH_text.color = new Color( 42f / 255f, 187f / 255f, 253f / 255f, 1f );
			GraphicQuality_MEDIUM_text.color = new Color( 42f / 255f, 187f / 255f, 253f / 255f, 1f );
			GraphicQuality_LOW_text.color = new Color( 1f, 1f, 1f, 1f );
		}

		if (BRIVONOR.Singleton<UserInfo>.I.GetGraphicEffect() == 0 )
		{
			GraphicEffect_ON.SetSprite( "check_btn_on" );
			GraphicEffect_OFF.SetSprite( "check_btn" );
			GraphicEffect_ON_text.color = new Color( 1f, 1f, 1f, 1f );
			GraphicEffect_OFF_text.color = new Color( 42f / 255f, 187f / 255f, 253f / 255f, 1f );
		}
		else
		{
			GraphicEffect_ON.SetSprite( "check_btn" );
			GraphicEffect_OFF.SetSprite( "check_btn_on" );
			GraphicEffect_ON_text.color = new Color( 42f / 255f, 187f / 255f, 253f / 255f, 1f );
			GraphicEffect_OFF_text.color = new Color( 1f, 1f, 1f, 1f );
		}

		if (BRIVONOR.Singleton<UserInfo>.I.GetRotation() == 0 )
		{
			ScreenRotation_ON.SetSprite( "check_btn_on" );
			ScreenRotation_OFF.SetSprite( "check_btn" );
			ScreenRotation_ON_text.color = new Color( 1f, 1f, 1f, 1f );
			ScreenRotation_OFF_text.color = new Color( 42f / 255f, 187f / 255f, 253f / 255f, 1f );
		}
		else
		{
			ScreenRotation_ON.SetSprite( "check_btn" );
			ScreenRotation_OFF.SetSprite( "check_btn_on" );
			ScreenRotation_ON_text.color = new Color( 42f / 255f, 187f / 255f, 253f / 255f, 1f );
			ScreenRotation_OFF_text.color = new Color( 1f, 1f, 1f, 1f );
		}
	}
	#endregion

	#region Close CallBack
	/// <summary>
	/// Also deactivates the object, so the next activation runs OnEnable again.
	/// </summary>
	void OnClose()
	{
		EffectSound.Instance.PlayEffectSound( SOUND_INDEX.POPUP_CLOSE );
		PopupManager.I.RemovePopup( this );

		gameObject.SetActive( false );
	}
	#endregion

	#region Sound, Effect CallBack
	/// <summary>
	/// Button index 1 becomes state 0 (on); any other index becomes 1 (off).
	/// </summary>
	void OnClickBackMusic(int isOn)
	{
        EffectSound.Instance.PlayEffectSound( SOUND_INDEX.BUTTON_BASE );
        Debug.Log("OnClickBackMusic");
		BGM.Instance.SetState( CheckIsOn(isOn) );
		Init();
	}

	void OnClickNoticeAlarm(int isOn)
	{
		EffectSound.Instance.PlayEffectSound( SOUND_INDEX.BUTTON_BASE );
		EffectSound.Instance.SetState( CheckIsOn( isOn ) );
		Init();
	}

	/// <summary>
	/// Changes no setting and only redraws the toggles.
	/// </summary>
	void OnClickChargeAlarm(int isOn)
	{
		Init();
	}
	#endregion

	#region Info CallBack
	void OnClickLogIn()
	{
		Debug.Log("OnClickLogIn");
		MainSystemManager.LoadPrefab( MainSystemManager.PREFAB_INDEX.LOGIN_POPUP );
    }

    void OnClickLogOut()
	{
		Debug.Log("OnClickLogOut");
		PopupManager.I.OpenPopup( 81 );
    }

    void OnClickDevelopers()
	{
		Debug.Log("OnClickDevelopers");
	}

	void OnClickCoupon()
	{
		Debug.Log("OnClickCoupon");
		PopupManager.I.OpenPopup( 82 );
	}

	void OnClickDeleteAccount()
	{
		Debug.Log("OnClickDeleteAccount");
	}
	#endregion

	//On , Off를 판단
	int CheckIsOn(int index)
	{
		// Turns a button index into the stored flag, where 0 means on.
		if( index == 1 )
		{
			return 0;
		}
		return 1;
	}

	//Popup의 제목 옆의 버튼 CallBack
	public void OnTap(int index)
	{
		// The previous tab is switched off before the new one is switched on, so when index equals
		// _curTap the tab ends up on with white text.
		EffectSound.Instance.PlayEffectSound( SOUND_INDEX.BUTTON_BASE );
		tapSprite[_curTap].SetSprite("btn_diagonal_off");
		boxes[_curTap].SetActive(false);
		tapSprite[index].SetSprite("btn_diagonal_on");
		boxes[index].SetActive(true);
		tapText[index].color = new Color(1f,1f,1f,1f);
		
		// Skipped when reopening the same tab, so its label stays white.
		if(_curTap != index)
		{
			tapText[_curTap].color = new Color(42f/255f,187f/255f,253f/255f,1f);
		}
		
		_curTap = index;
	}

	#region HelpPopup

	/// <summary>
	/// Every time it opens, help starts again from the first page.
	/// </summary>
	void OnHelp()
	{
		DEBUG.Log("[OnHelp]");

		//표시
		_goHelp.SetActive( true );

		//첫번째 페이지부터 하이라
		_iCurrPage = 0; //Popupmanager에서 복잡하게 만들지 말고 그냥 간단하게 하자
		ShowHelpPage();
	}

	/// <summary>
	/// Hides all pages, then shows only the current one; _iCurrPage must be a valid index into
	/// _goHelpPage.
	/// </summary>
	void ShowHelpPage()
	{
		for( int i = 0; i < _goHelpPage.Length; i++ )
		{
			_goHelpPage[i].SetActive( false );
		}

		_goHelpPage[ _iCurrPage ].SetActive( true );
	}

	void OnHelpClose()
	{
		_goHelp.SetActive( false );
	}
	#endregion

	void OnGameExit()
	{
		EffectSound.Instance.PlayEffectSound( SOUND_INDEX.BUTTON_BASE );
		PopupManager.I.OpenPopupSpecial( POPUP_TYPE.APP_QUIT );
	}

	//좌측 화살표, 우측 화살표 누를시 Help Popup 변경
	void OnMovePage(int iMove)
	{
		// 0 goes back a page and 1 forward; any other value does nothing.
		switch( iMove )
		{
		case 0: //좌측 이동
			PrevPage();
			break;
		case 1: //우측 이동
			NextPage();
			break;
		}
	}

	void PrevPage()
	{
		// Stops at the first page instead of wrapping.
		if( _iCurrPage > 0 )
		{
			_iCurrPage--;
		}

		ShowHelpPage();
	}

	void NextPage()
	{
		// Stops at page index 3, so the last reachable page is the fourth.
		if( _iCurrPage < 3 )
		{
			_iCurrPage++;
		}

		ShowHelpPage();
	}


    /// <summary>
    /// When offline it opens the connection-failure popup instead.
    /// </summary>
    void OnGameCenter()
	{
		if( CNetwork.I.IsOnline() )
		{

			PopupManager.I.OpenPopup( 72 );
		}
		else
		{
			PopupManager.I.OpenPopup( POPUP_ID.FAIL_CONNECT );
			return;
        }
	}

	void OnFaceBook()
	{
		// Event builds ignore this button entirely.
		if (BRIVONOR.Singleton<UserInfo>.I.isEventBuild == true )
		{
			//통신 단절 시 이벤트 에디터빌드 버튼 이용 방지
	     	return;
		}

		EffectSound.Instance.PlayEffectSound( SOUND_INDEX.BUTTON_BASE );

		// An active session opens a popup; without one it starts a native login.
		if ( NativeCall_FaceBook.Instance.checkSession().Equals( "true" ) )
		{
			PopupManager.I.OpenPopup( 86 );
		}
		else
		{
			NativeCall_FaceBook.Instance.login( null );
		}
	}

	void OnFaceBookPage()
	{
		if (BRIVONOR.Singleton<UserInfo>.I.isEventBuild == true )
		{
			//통신 단절 시 이벤트 에디터빌드 버튼 이용 방지
			return;
		}

		Application.OpenURL("https://social.example/gamepage");
	}

	#region Sync Tap CallBack
	void OnReview()
	{
		if (BRIVONOR.Singleton<UserInfo>.I.isEventBuild == true )
		{
			//통신 단절 시 이벤트 에디터빌드 버튼 이용 방지
			return;
		}

		EffectSound.Instance.PlayEffectSound( SOUND_INDEX.BUTTON_BASE );
        Application.OpenURL( "https://store.example/apps/details?id=com.example.rhythmgame" );  
    }

	/// <summary>
	/// The index is saved before the resolution changes and is the same value Init reads back.
	/// </summary>
	void OnGraphicQuality(int index) //화질 조절
	{
		EffectSound.Instance.PlayEffectSound( SOUND_INDEX.BUTTON_BASE );
		BRIVONOR.Singleton<UserInfo>.I.SetGraphicQuality( index );

		int iScreenW = BRIVONOR.Singleton<UserInfo>.I._screenWidth;
		int iScreenH = BRIVONOR.Singleton<UserInfo>.I._screenHeight;

		//TestCode //디스플레이 해상도는 배수 표현이 불가능하다.
		if( index == 1 )
		{
			// Resolution is scaled from the stored screen size: for 1920x1080, index 2 gives
			// 1536x864 and any index other than 1 or 2 gives 1152x648, all full screen.
			Screen.SetResolution( iScreenW, iScreenH, true );
		}
		else if( index == 2 )
		{
			Screen.SetResolution( (int)(iScreenW * 0.8f), (int)(iScreenH * 0.8f), true );
		}
		else
		{
			Screen.SetResolution( (int)(iScreenW * 0.6f), (int)(iScreenH * 0.6f), true );
		}

		Init();
	}

	void OnGraphicEffect(int index)
	{
		EffectSound.Instance.PlayEffectSound( SOUND_INDEX.BUTTON_BASE );
		BRIVONOR.Singleton<UserInfo>.I.SetGraphicEffect( index );
		Init();
	}

	void OnScreenRotation(int index)
	{
		EffectSound.Instance.PlayEffectSound( SOUND_INDEX.BUTTON_BASE );
		BRIVONOR.Singleton<UserInfo>.I.SetRotation( index );

		// 0 selects LandscapeLeft; any other value selects LandscapeRight.
		if(index == 0)
		{
			Screen.orientation = UnityEngine.ScreenOrientation.LandscapeLeft;
		}
		else
		{
			Screen.orientation = UnityEngine.ScreenOrientation.LandscapeRight;
		}

		Init();
	}
	#endregion

	/// <summary>
	/// The comparison runs every frame, so any change to the slider's x is saved as soon as it
	/// happens.
	/// </summary>
	void Update()
	{
		SyncSetting();
		// 슬라이더 올리고 내리기 갱신 문제 해결
		if( syncButton.transform.localPosition.x != _curSyncX )
		{
			SetSync();
		}
	}

	#region Sync Setting
	void SyncSetting()
	{
		if( _isSyncSetting ) return;

		int sync = BRIVONOR.Singleton<UserInfo>.I.GetSync();

		// Converts the stored value to x: sync 0 puts the slider at -240 and 1000 puts it at 0.
		syncButton.transform.localPosition = new Vector3( -syncWidth + syncWidth * sync / 1000, 0, 0 );
		_curSyncX = syncButton.transform.localPosition.x;
		// Shown with two decimals, so 500 displays as "0.50".
		curSyncText.text = (sync / 1000f).ToString( "N2" );
		minSyncText.text = (-1f).ToString( "N2" );
		maxSyncText.text = (1f).ToString( "N2" );
		_isSyncSetting = true;
	}

	void SetSync()
	{
		_curSyncX = syncButton.transform.localPosition.x;
		// Reverse of the mapping in SyncSetting: x = -120 gives (240 - 120) / 240 * 1000 = 500.
		int sync = (int)((syncWidth + _curSyncX) / syncWidth * 1000);
		curSyncText.text = (sync / 1000f).ToString( "N2" );
		BRIVONOR.Singleton<UserInfo>.I.SetSync( sync );
	}

	/// <summary>
	/// Moves the slider to -240, which maps to 0; if that x differs from _curSyncX, Update calls
	/// SetSync, which computes and saves 0 again.
	/// </summary>
	void OnSyncReset()
	{
		BRIVONOR.Singleton<UserInfo>.I.SetSync( 0 );
		syncButton.transform.localPosition = new Vector3( -syncWidth, 0, 0 );
		curSyncText.text = (0).ToString( "N2" );
	}
	#endregion
}
