/*
 * Runs the main screen's top bar, showing nickname, diamonds, disc count, flag and an online or
 * offline icon. Each frame it ticks a disc regeneration timer and handles the back key. Back
 * closes the current popup first, offers the quit popup on the album screen, and elsewhere
 * MoveToCurPrefab swaps the current prefab for the album and resets the home button. UpdateDisc
 * both reads and writes the disc count and regen time held in UserInfo. ChangeLanguage reloads
 * text data and rebuilds the main prefabs.
 */
using UnityEngine;
using System;

using BRIVONOR;

public class MainInfo : MonoBehaviour
{
	#region Var.
	public GameObject moreGameObj = null;
	public Notice notice = null;

	public tk2dSpriteAnimator onlineAnimator = null;
	
	public SettingPopup settingPopup = null;
	public ChargePopup chargePopup = null;

	public tk2dSprite homeBT = null;
	public tk2dSprite flagSprite = null;
	public tk2dButton[] buttons = null;
	public GameObject[] selectObj = null;
	public TextMesh[] texts = null;
	
	public int viewTime = 0;
	
	byte curIndex = 0;

	public bool _bRequestDisc = false;
	/// <summary>
	/// Accumulates frame time so that UpdateDisc does its work about every 0.1 seconds rather than
	/// every frame.
	/// </summary>
	public float _fDT = 0.0f;
	#endregion
	#region function - default
	
	void Start()
	{
		// 인터넷 연결 상태를 체크해서 온라인 상태이면 공지를 보여주고 아니면 곧 바로 튜토리얼로 이동시킨다.
		ShowNotice();

		_bRequestDisc = false;
		_fDT = 0.0f;
		Refresh();
	}

	void ButtonDown( int index )
	{
	}
	
	void Update ()
	{
		UpdateDisc();

		if(Input.GetKeyDown(KeyCode.Escape))
		{
			// While the indicator is showing, the back key does nothing.
			if (Indicator.I.CheckView())
				return;

			if (PopupManager.I.CheckPopup())
			{
				PopupManager.I.RemoveCurPopup();
				return;
			}

			// On the album screen back offers to quit, and on any other screen it returns to the
			// album.
			if (MainSystemManager.curPrefabIndex == MainSystemManager.PREFAB_INDEX.ALBUM)
			{
				PopupManager.I.OpenPopupSpecial(POPUP_TYPE.APP_QUIT);
				return;
			}

			MoveToCurPrefab();
		}
	}
	#endregion
	#region function - public
	public void ChangeLoginText()
	{
		settingPopup.SetLoginText();
	}
	#endregion
	#region function - private
	public void OnSetup()
	{
		EffectSound.Instance.PlayEffectSound(SOUND_INDEX.BUTTON_BASE);
		settingPopup.gameObject.SetActive(true);
	}
	
	void OnVip()
	{
		PopupManager.I.OpenPopupSpecial(POPUP_TYPE.VIP_INFO);
	}
	
	public void OnShop(int iIndex)
	{
		EffectSound.Instance.PlayEffectSound(SOUND_INDEX.BUTTON_BASE);
		chargePopup.Init(iIndex);
	}
	
	public void OnMyRoom()
	{
		MainSystemManager.LoadPrefab(MainSystemManager.PREFAB_INDEX.CARD_STORE);
	}
	
	void OnMain()
	{
		// On the album screen the home button makes a native call, except in event builds, where
		// it does nothing.
		if (MainSystemManager.curPrefabIndex == MainSystemManager.PREFAB_INDEX.ALBUM)
		{
			if (UserInfo.I.isEventBuild)
				return;

			NativeCall_Velrovo.Instance.CallHome();
			return;
		}

		MoveToCurPrefab();
	}

	void MoveToCurPrefab()
	{
		// The album is loaded right after the current prefab is removed. Base BGM restarts only if
		// a preview was playing.
		MainSystemManager.RemovePrefab(MainSystemManager.curPrefabIndex);
		MainSystemManager.LoadPrefab(MainSystemManager.PREFAB_INDEX.ALBUM);
		if (BGM.Instance.CheckPrelistening() == true)
		{
			BGM.Instance.Play(BGM_INDEX.BASE);
		}

		// This runs after the prefab switch, so the button sprites match the screen that is now
		// current.
		SetHomeBTSprite();
		EffectSound.Instance.PlayEffectSound(SOUND_INDEX.BUTTON_BACK);
	}

	public void SetHomeBTSprite()
	{
		// On the album, the pressed and released sprite names are cleared so pressing keeps one
		// image, and the more-games object is shown. On other screens the button becomes a back
		// button. UpdateSpriteIds follows the name changes in each branch.
		if (MainSystemManager.curPrefabIndex == MainSystemManager.PREFAB_INDEX.ALBUM)
		{
			homeBT.GetComponent<tk2dButton>().buttonDownSprite = string.Empty;
			homeBT.GetComponent<tk2dButton>().buttonUpSprite = string.Empty;
			homeBT.GetComponent<tk2dButton>().buttonPressedSprite = string.Empty;
			homeBT.SetSprite("top_obrorel2");
			homeBT.GetComponent<tk2dButton>().UpdateSpriteIds();
			moreGameObj.SetActive(true);
		}
		else
		{
			homeBT.GetComponent<tk2dButton>().buttonDownSprite = "top_back_on";
			homeBT.GetComponent<tk2dButton>().buttonUpSprite = "top_back";
			homeBT.GetComponent<tk2dButton>().buttonPressedSprite = "top_back";
			homeBT.SetSprite("top_back");
			homeBT.GetComponent<tk2dButton>().UpdateSpriteIds();
			moreGameObj.SetActive(false);
		}
	}
	
	public void SetIndex(byte index)
	{
		curIndex = index;
	}
	
	public void Refresh()
	{
		// The texts array is indexed by TOP_UI_TEXT, so it needs entries in that order for at
		// least NICK_NAME through TIME.
		texts[(int)TOP_UI_TEXT.NICK_NAME].text = UserInfo.I.GetNickName();
		texts[(int)TOP_UI_TEXT.DIAMOND].text = Defines.GetStringCommaNum(UserInfo.I.GetDiamond());
		texts[(int)TOP_UI_TEXT.DISK].text = string.Format("{0}", UserInfo.I.GetDisc());

		flagSprite.SetSprite(UserInfo.I.nationName);

		// 온라인, 오프라인에 따른 온라인 에니메이션 처리
		tk2dSprite curSprite = onlineAnimator.GetComponent<tk2dSprite>();
		// When online, the icon is drawn at full alpha and animated. When offline, a static icon
		// is drawn with reduced alpha.
		if (CNetwork.I.IsOnline())
		{
			curSprite.SetSprite("icon_online_0");
			Color color = curSprite.color;
			color.a = 1.0f;
			curSprite.color = color;
			onlineAnimator.Play();
		}
		else
		{
			curSprite.SetSprite("icon_offline");
			Color color = curSprite.color;
			color.a = 0.5882f;
			curSprite.color = color;
		}
	}

	public void ChangeLanguage(LANGUAGE eLanguageType)
	{
		// The indicator covers the whole rebuild. Popup and text JSON are reloaded after the
		// language is set, so the prefabs loaded next read the new text.
		Indicator.I.Show(true);
		UserInfo.I.SetLanguage(eLanguageType);
		GameDataManager.I.LoadJSON_PopupData();
		GameDataManager.I.LoadJSON_TextData();
		// Every prefab is removed, including this one, then the main info, bottom info (mode 0)
		// and album prefabs are loaded again.
		MainSystemManager.RemovePrefabAll();
		MainSystemManager.LoadPrefab(MainSystemManager.PREFAB_INDEX.MAIN_INFO);
		GameObject bottomInfo = MainSystemManager.LoadPrefab(MainSystemManager.PREFAB_INDEX.BOTTOM_INFO);
		bottomInfo.GetComponent<BottomInfo>().SetMode(0, false);
		MainSystemManager.LoadPrefab(MainSystemManager.PREFAB_INDEX.ALBUM);
		BGM.Instance.Play(BGM_INDEX.BASE);
		Indicator.I.Hide();
	}
	// - Disc
	public void UpdateDisc()
	{
		_fDT += Time.deltaTime;
		if (_fDT < 0.1f)
		{
			return;
		}
		_fDT = 0.0f;

		// At or above the maximum, nothing regenerates and the timer text is cleared.
		if (UserInfo.I.GetDisc() >= MyGameInfo.I.GetDiscMax())
		{
			texts[(int)TOP_UI_TEXT.TIME].text = string.Empty;
			return;
		}

		// The regen time is stored as ticks, and ts is the time still remaining until it.
		DateTime date = new DateTime(UserInfo.I.GetDiscRegenTime());
		TimeSpan ts = date - DateTime.Now;
		int minutes = ts.Minutes;
		int seconds = ts.Seconds;
		// 음수이면 충전 시간 검사하여 충전을 함
		if (date <= DateTime.Now)
		{
			TimeSpan span2 = DateTime.Now - date;
			// Worked example: with a 300-second charge time and 420 seconds past the regen time,
			// 420/300 truncates to 1, plus 1 gives 2 discs. The result is then clamped to the
			// maximum.
			int iDiscTime = (int)(span2.TotalSeconds / MyGameInfo.I.GetDiscChargeTime()) + 1;
			
			int cur_disc_count = UserInfo.I.GetDisc() + iDiscTime;
			if (cur_disc_count > MyGameInfo.I.GetDiscMax())
				cur_disc_count = MyGameInfo.I.GetDiscMax();

			UserInfo.I.SetDisc(cur_disc_count);
			// The next regen time is moved back by the seconds already elapsed in the current
			// period.
			UserInfo.I.SetDiscRegenTime(DateTime.Now.AddSeconds(MyGameInfo.I.GetDiscChargeTime() - span2.TotalSeconds % MyGameInfo.I.GetDiscChargeTime()).Ticks);
			
			texts[(int)TOP_UI_TEXT.DISK].text = string.Format("{0}", UserInfo.I.GetDisc());

			//충전 시간
			int iMinutes = MyGameInfo.I.GetDiscChargeTime() / 60;
			int iSeconds = MyGameInfo.I.GetDiscChargeTime() % 60;
			texts[(int)TOP_UI_TEXT.TIME].text = string.Format("{0}:{1:00}", iMinutes, iSeconds);
		}
		else if (ts.TotalSeconds >= MyGameInfo.I.GetDiscChargeTime())
		{
			int iMinutes = MyGameInfo.I.GetDiscChargeTime() / 60;
			int iSeconds = MyGameInfo.I.GetDiscChargeTime() % 60;
			texts[(int)TOP_UI_TEXT.TIME].text = string.Format("{0}:{1:00}", iMinutes, iSeconds);
		}
		else
		{
			// Otherwise the remaining minutes and seconds are shown, with seconds padded to two
			// digits.
			texts[(int)TOP_UI_TEXT.TIME].text = string.Format("{0}:{1:00}", minutes, seconds);
		}
	}	
	
	void OnMultiplayRank()
	{
		DEBUG.Log("[OnMultiplayRank]");

		// The leaderboard opens only when online; offline, the FAIL_CONNECT popup opens instead.
		if (CNetwork.I.IsOnline())
		{
			NativeCall_GameCenter.Instance.ShowLeaderBoard();
		}
		else
		{
			PopupManager.I.OpenPopup(POPUP_ID.FAIL_CONNECT);
		}
	}
	
	void OnAchievement()
	{
		DEBUG.Log("[OnAchievement]");
		
		if (CNetwork.I.IsOnline())
		{
			NativeCall_GameCenter.Instance.ShowAchievementUI();
		}
		else
		{
			PopupManager.I.OpenPopup(POPUP_ID.FAIL_CONNECT);
		}
	}

	void ShowNotice()
	{
		// The notice appears only when online, not opted out, and not already closed. Because
		// Notice.isClose is static, once it is set later calls skip the notice.
		if (CNetwork.I.IsOnline() && notice.GetIsDontShowNotice() == false && Notice.isClose == false)
		{
			notice.Init();
			return;
		}

		if (!UserInfo.I.GetUITutorialComplete())
		{
			Notice.isClose = true;
			// This needs an album instance named Album(Clone) in the scene. It starts the UI
			// tutorial if that is unfinished, and otherwise enables the scroll area.
			GameObject.Find("Album(Clone)").GetComponent<Album>().OnUITutorial();
		}
		else
		{
			Notice.isClose = true;
			GameObject.Find("Album(Clone)").GetComponent<Album>().ActiveOnScrollbarArea();
		}
	}
	#endregion
	#region enum
	/// <summary>
	/// The values index the texts array, and COUNT equals the number of labels.
	/// </summary>
	enum TOP_UI_TEXT
	{
		NICK_NAME = 0,
		DIAMOND,
		DISK,
		TIME,
		COUNT
	}
	#endregion
}
