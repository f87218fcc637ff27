/*
 * Runs the album screen. Start restores the saved disc, tab, key mode and difficulty from
 * UserInfo, builds a pool of song boxes and hands ChangeDisc to the disc controller. Each list
 * rebuild first empties the list with ClearAlbumList. It then fills boxes from the bought-music
 * list, a disc's song list or a search result, skipping songs without the current key mode, and
 * SetSongBoxPos lays them out in two rows and sizes the scroll area. A search runs through an
 * InputBase that Update polls until it completes. OnSongBox checks purchase, key support and
 * unlock state, saves disc, tab and box index back into UserInfo so the screen can be restored,
 * then swaps to the ready prefab.
 */
using UnityEngine;
using System.Collections.Generic;

public class Album : MonoBehaviour
{
    public KeyEffect keyEffect;
    public DiskController diskController;

    /// <summary>
    /// Pool of song boxes, created from songBoxObj in Start. Its enabled items are the boxes on
    /// screen, in layout order; the list builders take boxes with Get and ClearAlbumList hands them
    /// back with Store.
    /// </summary>
    private Storage<AlbumSongBox> songBoxes = new Storage<AlbumSongBox>();
    public GameObject songBoxObj;

    private int viewIndex = 0;          //현재 페이지
    private int sortIndex = 0;          //정렬 방법
    private int dir;                    //스와이프 방향 >0 : left, <0 : right
    /// <summary>
    /// Pointer position at the last button-down, set in Update; IsDragging measures from here to
    /// tell a drag from a tap.
    /// </summary>
    private Vector3 touchDownPos;       //터치 시작
    
    public tk2dUIScrollableArea scrollbarArea;
    /// <summary>
    /// TapBT and TapBT_Text are parallel arrays: index i of each belongs to the same tab, and on
    /// discs other than 1, tab i reads DiscData number i + 1.
    /// </summary>
    public GameObject[] TapBT;
    public TextMesh[] TapBT_Text;
    public ScrollUISetting scrolluisetting;

    /// <summary>
    /// One sprite per SKIN_PARTS value, indexed by the enum's integer value, so it needs at least
    /// SKIN_PARTS.NUM entries.
    /// </summary>
    public tk2dBaseSprite[] _arrApplySkin;




    /// <summary>
    /// The disc and tab on screen; OnSongBox writes both back into UserInfo so Start can restore
    /// them on the next visit.
    /// </summary>
    private int _iDiscNum;
    private int _iCurrTab;
    private KEY_TYPE _eCurrKeyType    = KEY_TYPE.NONE;
    private DIFFICULTY_TYPE _eCurrDifficultyType = DIFFICULTY_TYPE.NONE;
    private SEARCH_TYPE _eCurrSearchType   = SEARCH_TYPE.TITLE;

    public TextMesh _textCurrKey;
    public TextMesh _textCurrDifficulty;

    TouchScreenKeyboard _touchKeyboard = null;
    /// <summary>
    /// Non-null only while a search editor opened by OnSearch is pending; OnGUI forwards to it
    /// meanwhile and Update consumes its result once.
    /// </summary>
    private InputBase _input = null;

    public GameObject _goSearchGuide;
    public GameObject _goBackAlbumList;

    public GameObject _uiTutorial;

    /// <summary>
    /// False until the first layout that moves the content to the saved box; ChangeDisc also reads
    /// it to choose between the saved tab and tab 0.
    /// </summary>
    bool _isSetCur = false;

    public PopupBuyMusic _popupBuyMusic;
    public PopupMultiPlay _multiPlay;

    public tk2dSprite tiers_sprite;
    public tk2dSlicedSprite tiers_exp_bar;
    public TextMesh exp_point_text;

    public void Start()
    {
        if(CNetwork.I._bTestServer || BRIVONOR.Singleton<UserInfo>.I.isEventBuild) // 테스트 서버일 경우 모든 곡 해금 영상을 찍기 위해
            UserInfo.I.SetUnlockTurn(100);

        if (Notice.isClose == true)
        {
            scrollbarArea.gameObject.SetActive(true);
        }
        NativeManager.Instance.Call("sound.stop");                               //이전 씬의 bgm이 재생중일 수도 있으니 stop

        // Missing key mode and difficulty are defaulted in UserInfo before being copied into the
        // fields, so the screen never starts with NONE.
        if (UserInfo.I.GetKeyType() == KEY_TYPE.NONE)
            UserInfo.I.SetKeyType(KEY_TYPE._3KEY);

        if (UserInfo.I.GetDifficultyType() == DIFFICULTY_TYPE.NONE)
            UserInfo.I.SetDifficultyType(DIFFICULTY_TYPE.EASY);



        NativeCall_GoogleAnalytics.Instance.SetScreen(NativeCall_GoogleAnalytics.SCREENTYPE.ALBUM);

        Defines.SetText(_goSearchGuide, MyGameInfo.I.GetText(1017));
        _goSearchGuide.SetActive(false);

        _goBackAlbumList.SetActive(false);


        BGManager.Instance.SetBG(MODE_INDEX.ALBUM);

        UserInfo.I._eCurrGameMode = GAME_MODE.ALBUM;

        _iDiscNum = UserInfo.I._iDiscModeNum;
        _iCurrTab = UserInfo.I._iTabNumber;

        _eCurrKeyType = UserInfo.I.GetKeyType();
        _eCurrDifficultyType = UserInfo.I.GetDifficultyType();

        keyEffect.Setkey(_eCurrKeyType);

        viewIndex = 0;
        sortIndex = 0;

        // The pool exists before diskController.Init receives ChangeDisc, because ChangeDisc leads
        // through SetTab into SettingAlbumList, which takes boxes from the pool.
        songBoxes.Init(songBoxObj, 50);
        
        GameObject goMainInfo = GameObject.Find("MainInfo(Clone)");
        goMainInfo.GetComponent<MainInfo>().SetHomeBTSprite();
        GameObject goBottomInfo = GameObject.Find("BottomInfo(Clone)");
        goBottomInfo.GetComponent<BottomInfo>().SetMode(0);
        BRIVONOR.Singleton<UserInfo>.I.SettingBuyMusicInfo();

        diskController.Init(_iDiscNum, ChangeDisc);

        SettingApplySkin();

        _isSetCur = false;

        // The flag is cleared before a shop opens, so this popup appears once per raise of
        // _isShowPackagePopup; a show count of exactly 1 opens the EVENT_PACKAGE tab, any other
        // count the FREEDIA tab.
        if(CNetwork.I.IsOnline() == true && UserInfo.I._isShowPackagePopup && UserInfo.I.ShowPackage() && !UserInfo.I.isEventBuild)
        {
            UserInfo.I._isShowPackagePopup = false;
            if (UserInfo.I.GetShowPackageCount() == 1)
                OpenPackageShop();
            else
                OpenFreeDiaShop();            
        }

        SetTiers();

        NativeCall_Billing.Instance.GetPurchases();
    }

    /// <summary>
    /// Opens the shop on a fixed tab through the MainInfo object found by its clone name;
    /// OpenFreeDiaShop and OnShop follow the same path with other tabs.
    /// </summary>
    void OpenPackageShop()
    {
        GameObject goMainInfo = GameObject.Find("MainInfo(Clone)");
        MainInfo mainInfo = goMainInfo.GetComponent<MainInfo>();
        if (mainInfo != null)
            mainInfo.OnShop((int)SHOP_TAB.EVENT_PACKAGE);
    }

    void OpenFreeDiaShop()
    {
        GameObject goMainInfo = GameObject.Find("MainInfo(Clone)");
        MainInfo mainInfo = goMainInfo.GetComponent<MainInfo>();
        if (mainInfo != null)
            mainInfo.OnShop((int)SHOP_TAB.FREEDIA);
    }

    /// <summary>
    /// The loop index serves both as the SKIN_PARTS value and as the index into _arrApplySkin, so
    /// each part gets the sprite of the skin the user has equipped for it.
    /// </summary>
    void SettingApplySkin()
    {
        for (int i = 0; i < (int)SKIN_PARTS.NUM; ++i)
        {
            var eSkinParts = (SKIN_PARTS)i;

            SKIN_TYPE skinType = UserInfo.I.GetCurrSkin(eSkinParts);

            var img = Defines.GetImgNameSkin(skinType, eSkinParts);

            _arrApplySkin[i].SetSprite(img);
        }
    }

    /// <summary>
    /// The tier enum's name in lower case is used as the sprite name. The bar width is capped at
    /// 200: a bar size of 250 draws at 200, while the height keeps its scene value.
    /// </summary>
    void SetTiers()
    {
        TiersInfo.TIERS tires = BRIVONOR.Singleton<TiersInfo>.I.GetTires();
        tiers_sprite.SetSprite(tires.ToString().ToLower());

        exp_point_text.text = BRIVONOR.Singleton<TiersInfo>.I.GetTiersExp().ToString();
        float barSize = BRIVONOR.Singleton<TiersInfo>.I.GetBarSize();
        if (barSize > 200)
            barSize = 200;
        tiers_exp_bar.dimensions = new Vector2(barSize, tiers_exp_bar.dimensions.y);
    }

    void Update()
    {
        // Each press resets the drag origin, so IsDragging measures only the current touch.
        if (Input.GetMouseButtonDown(0))
        {
            touchDownPos = Input.mousePosition;
        }


        // Handles a finished search once. A level needs at least one character, a title or artist
        // at least two; shorter input empties the list and shows the search guide instead of
        // searching.
        if (_input != null && _input.IsComplete() == true)
        {
            switch (_eCurrSearchType)
            {
                case SEARCH_TYPE.LEVEL:
                    {
                        if (_input.GetInputText().Length < 1)
                        {
                            ClearAlbumList();
                            _goSearchGuide.SetActive(true);
                        }
                        else
                            SettingAlbumListSearch(_eCurrSearchType, _input.GetInputText());
                    }
                    break;

                case SEARCH_TYPE.TITLE:
                case SEARCH_TYPE.ARTIST:
                    {
                        if (_input.GetInputText().Length < 2)
                        {
                            ClearAlbumList();
                            _goSearchGuide.SetActive(true);
                        }
                        else
                            SettingAlbumListSearch(_eCurrSearchType, _input.GetInputText());
                    }
                    break;
            }

            // Cleared so the same completed input is not handled again on the next frame.
            _input = null;
        }
    }


    /// <summary>
    /// Lays out the enabled boxes and sizes the scroll area. With bStayPos false the content moves:
    /// on the first call to the saved box, later to the start. With true the scroll position stays,
    /// as after a key or difficulty change.
    /// </summary>
    void SetSongBoxPos(bool bStayPos = false)
    {
        float posSizeX = 160;

        int cnt = 0;
        float posX = posSizeX;
        float posY = posSizeX;

        // Boxes fill two rows column by column, 160 units apart: box 5 has step 2 and frame 1, so
        // it sits at x = -420 + 320 = -100, y = 38 - 160 = -122.
        for (int i = 0; i < songBoxes.GetEnableCount(); i++)
        {
            int step = cnt / 2;     //0 ~ 1, 2 ~ 3, ...
            int frame = cnt % 2;     //0, 1, 0, 1, .....

            var albumSongBox = songBoxes.GetEnableItem(i);
            albumSongBox.transform.localPosition = new Vector3(-420 + posX * step, 38- posY * frame, -1);

            cnt++;

            // Renumbers each box with its on-screen position, which OnSongBox later passes back to
            // GetEnableItem; this replaces any index given while the list was filled.
            albumSongBox.SetMessageIndex(i);
        }

        //리스트들의 길이로 스크롤길이 조절
        scrollbarArea.ContentLength = (((cnt / 2) - 7) + cnt % 2) * posSizeX + 120;


        // ContentLength above: 20 boxes give (10 - 7 + 0) * 160 + 120 = 600, and 21 boxes give (10
        // - 7 + 1) * 160 + 120 = 760.
        if (bStayPos == false)
        {
            float posIndex = 0;
            if (_isSetCur == false)
            {
                // A saved index of 10 gives -(5 - 3) * 160 - 22.5 = -342.5, then raised to no less
                // than -ContentLength. Index 0 is forced to 0, since the formula would give 457.5.
                posIndex = -(UserInfo.I._iIndexSongBox / 2 - 3) * posSizeX - 22.5f;
                if (UserInfo.I._iIndexSongBox == 0)
                    posIndex = 0;

                posIndex = posIndex > -(scrollbarArea.ContentLength) ? posIndex : -(scrollbarArea.ContentLength);
                _isSetCur = true;
            }
            // A positive offset, such as 297.5 for saved index 2 or 3, leaves the content where it
            // is; later calls keep posIndex at 0 and move the content back to the start.
            if(posIndex <= 0)
                songBoxObj.transform.parent.localPosition = new Vector3(posIndex, 53);
        }
        scrolluisetting.init();
    }

    /// <summary>
    /// Handles a tap on box index. The checks run in order and each one ends the tap: a drag, an
    /// empty list, a missing box, a paid song not yet bought (opens the buy popup), a song without
    /// the current key mode, no chart for the key and difficulty, and a chart whose unlock turn is
    /// above the user's.
    /// </summary>
    void OnSongBox(int index)
    {
        if (IsDragging() == true)
            return;

        DEBUG.Log("[OnsongBox:{0}]", index);

        if (songBoxes.GetEnableCount() <= 0)
            return;

        AlbumSongBox albumSongBox = songBoxes.GetEnableItem(index);
        // Unity's bool conversion of an object is false for null or destroyed objects, so both end
        // the tap.
        if (false == albumSongBox)
            return;

        MusicInfo foundMusicInfo = albumSongBox._music_info;
        if(foundMusicInfo.IsPayCost() == true && BRIVONOR.Singleton<UserInfo>.I.IsBuyedMusic(foundMusicInfo.GetMusicID()) == false)
        {
            _popupBuyMusic.Init(foundMusicInfo, false);
            return;
        }

        if(foundMusicInfo.IsUsingKey(_eCurrKeyType) == false)
        {
            PopupManager.I.OpenPopup(71);
            return;
        }

        MusicNoteData foundMusicNoteData = foundMusicInfo.GetMusicNoteData(_eCurrKeyType, _eCurrDifficultyType);

		if (foundMusicNoteData == null)
		{
			return;
		}

        // A locked chart opens a popup with the mission song's title and the grade it asks for;
        // the title stays empty when there is no mission chart or its music is not found.
        if(BRIVONOR.Singleton<UserInfo>.I.GetUnlockTurn() < foundMusicNoteData.unlock_turn)
        {
            string strMusicTitle = string.Empty;

            MusicNoteData missionMusicNoteData = foundMusicInfo.GetMissionMusicNoteData(_eCurrKeyType, _eCurrDifficultyType);
            if(missionMusicNoteData != null)
            {
                MusicInfo foundMissionMusicInfo = BRIVONOR.Singleton<UserInfo>.I.GetMusicInfo(missionMusicNoteData.music_id);
                if (foundMissionMusicInfo != null)
                {
                    if(foundMissionMusicInfo.GetMusicID() == 1044)
                        strMusicTitle = foundMissionMusicInfo.GetTitle() + " [ffffff] [Free1] [ffffff]";
                    else
                        strMusicTitle = foundMissionMusicInfo.GetTitle();
                }

            }


            // With no mission chart there is no grade to ask for.
            GAME_SCORE_GRADE grade = missionMusicNoteData == null ? GAME_SCORE_GRADE.UNKNOWN : (GAME_SCORE_GRADE)missionMusicNoteData.unlock_grade;
            string stat = "3.4.5";
            PopupManager.I.OpenPopup(75, strMusicTitle, stat, grade.ToString());
            return;
        }


        // The disc, tab and box index saved here are what Start and SetSongBoxPos use to bring the
        // player back to this box.
        UserInfo.Instance._eCurrGameMode = GAME_MODE.ALBUM;
        UserInfo.I._iDiscModeNum = _iDiscNum;
        UserInfo.I._iTabNumber   = _iCurrTab;


        UserInfo.I._iIndexSongBox = index;

        // The play target is looked up again by the chart's music id, and the chosen chart id is
        // stored on it for the next screen.
        UserInfo.I._musicinfoCurrPlay = UserInfo.I.GetMusicInfo(foundMusicNoteData.music_id);
        UserInfo.I._musicinfoCurrPlay._lCurrPlayMusicNoteID = foundMusicNoteData.id;

	MainSystemManager.LoadPrefab(MainSystemManager.PREFAB_INDEX.READY_ALBUM);

        MainSystemManager.RemovePrefab(MainSystemManager.PREFAB_INDEX.ALBUM);

	GameObject goMainInfo = GameObject.Find("MainInfo(Clone)");
	goMainInfo.GetComponent<MainInfo>().SetHomeBTSprite();

		// Once this runs songBoxes is null, so no list method may run again on this object.
		songBoxes.Clear(null);
		songBoxes = null;

		this.gameObject.SetActive(false);
    }

    /// <summary>
    /// A press counts as a drag once the pointer is more than 10 units from where it went down. A
    /// press at (100, 100) with the pointer at (106, 108) gives length 10, which is still a tap.
    /// </summary>
    public bool IsDragging()
    {
        Vector3 position = (touchDownPos - Input.mousePosition);

        if (position.magnitude > 10f)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// iTab must be a valid index into both TapBT and TapBT_Text. The list is rebuilt with bStayPos
    /// false, so the scroll position moves.
    /// </summary>
    public void SetTab(int iTab)
    {
        _goSearchGuide.SetActive(false);

        for (int i = 0; i < TapBT.Length; i++)
        {
            TapBT[i].GetComponent<tk2dSlicedSprite>().SetSprite("btn_diagonal_off");
            TapBT_Text[i].color = new Color(0.1647f, 0.7333f, 0.9921f, 1);
        }

        TapBT[iTab].GetComponent<tk2dSlicedSprite>().SetSprite("btn_diagonal_on");
        TapBT_Text[iTab].color = new Color(1, 1, 1, 1);
        _iCurrTab = iTab;

        // Rewrites both labels, and turns any value outside the known cases into 3-key and EASY
        // before the list is built.
        ChangeKey(_eCurrKeyType);
        ChangeDifficulty(_eCurrDifficultyType);

        SettingAlbumList();
    }

    /// <summary>
    /// Saves the tab to UserInfo before showing it, so the choice survives leaving the screen.
    /// </summary>
    public void SetDiff(int index)
    {
        EffectSound.Instance.PlayEffectSound(SOUND_INDEX.BUTTON_BASE);
        UserInfo.I._iTabNumber = index;
        SetTab(index);
        MyGameInfo.Instance.bookDiff = viewIndex = index;
    }





    //현재 탭 Num에 맞는 리스트 가져옴
    public void SettingAlbumList(bool bStayPos = false)
    {
        // Disc 1 lists songs from the user's bought-music list: tab 1 keeps only songs flagged
        // new, while tab 0 and every other tab show all of them. Any other disc lists that disc's
        // songs for the tab from MyGameInfo. In each branch, unknown music ids and songs without
        // the current key mode are skipped.
        if (_iDiscNum == 1)
        {
            switch (_iCurrTab)
            {
                case 0:
                    {
                        ClearAlbumList();

                        int iBoxCnt = 0;

                        foreach (var buyedMusicId in UserInfo.I._customInfo.list_buyed_music)
                        {
                            MusicInfo buyedMusicInfo = UserInfo.I.GetMusicInfo(buyedMusicId);
			    if (buyedMusicInfo == null)
			    {
				    continue;
			    }
                            if (buyedMusicInfo.IsUsingKey(_eCurrKeyType) == false)
                                continue;

                            // Get takes a box from the pool; its position is set later in
                            // SetSongBoxPos.
                            AlbumSongBox albumSongBox = songBoxes.Get();
                            if (buyedMusicInfo.IsNew() == true)
                            {
                                albumSongBox.transform.FindChild("New").gameObject.SetActive(true);
                            }

                            albumSongBox.SetMessageIndex(iBoxCnt);
                            albumSongBox.SettingAlbum(buyedMusicInfo, _eCurrKeyType, _eCurrDifficultyType);
                            iBoxCnt++;
                        }
                        SetSongBoxPos(bStayPos);
                    }
                    break;
                case 1:
                    {
                        ClearAlbumList();

                        int iBoxCnt = 0;


                        foreach (var buyedMusicId in UserInfo.I._customInfo.list_buyed_music)
                        {
                            MusicInfo buyedMusicInfo = UserInfo.I.GetMusicInfo(buyedMusicId);
			    if (buyedMusicInfo == null)
			    {
				    continue;
			    }
			    // This filter is the only difference between tab 1 and the other tabs of disc 1.
			    if (buyedMusicInfo.IsNew() == false)
				continue;

                            if (buyedMusicInfo.IsUsingKey(_eCurrKeyType) == false)
                                continue;

                            AlbumSongBox albumSongBox = songBoxes.Get();
                            if (buyedMusicInfo.IsNew() == true)
                            {
                                albumSongBox.transform.FindChild("New").gameObject.SetActive(true);
                            }


                            albumSongBox.SetMessageIndex(iBoxCnt);
                            albumSongBox.SettingAlbum(buyedMusicInfo, _eCurrKeyType, _eCurrDifficultyType);
                            iBoxCnt++;
                        }
                        SetSongBoxPos(bStayPos);
                    }
                    break;

                default:
                    {
                        ClearAlbumList();

                        int iBoxCnt = 0;

                        foreach (var buyedMusicId in UserInfo.I._customInfo.list_buyed_music)
                        {
                            MusicInfo buyedMusicInfo = UserInfo.I.GetMusicInfo(buyedMusicId);
			    if (buyedMusicInfo == null)
			    {
				    continue;
			    }

                            if (buyedMusicInfo.IsUsingKey(_eCurrKeyType) == false)
                                continue;

                            AlbumSongBox albumSongBox = songBoxes.Get();
                            if (buyedMusicInfo.IsNew() == true)
                            {
                                albumSongBox.transform.FindChild("New").gameObject.SetActive(true);
                            }

                            albumSongBox.SetMessageIndex(iBoxCnt);
                            albumSongBox.SettingAlbum(buyedMusicInfo, _eCurrKeyType, _eCurrDifficultyType);
                            iBoxCnt++;
                        }
                        SetSongBoxPos(bStayPos);
                    }
                    break;
            }
        }        
        else
        {
            //1 Offset
            ClearAlbumList();
            // DiscData numbering starts at 1 while tabs start at 0, so tab 0 reads disc data 1.
            // With no data the list stays empty, and the layout and scroll length are not updated.
            int iTab = _iCurrTab + 1;
            DiscData foundDiscData = MyGameInfo.I.GetDiscData(_iDiscNum, iTab);
            if (foundDiscData == null)
                return;

            for(int i = 0; i < foundDiscData._listDiskMusicID.Count; ++i)
            {
                var musicId = foundDiscData._listDiskMusicID[i];

                MusicInfo buyedMusicInfo = UserInfo.I.GetMusicInfo(musicId);
                if (buyedMusicInfo == null)
                {
                    continue;
                }

                if (buyedMusicInfo.IsUsingKey(_eCurrKeyType) == false)
                    continue;

                // The index passed to SetMessageIndex is the disc position i, not the count of shown
                // boxes, so skipped songs leave a gap. SetSongBoxPos renumbers the boxes afterwards.
                AlbumSongBox albumSongBox = songBoxes.Get();
                // Disc position i, not the count of shown boxes.
                albumSongBox.SetMessageIndex(i);
                albumSongBox.SettingAlbum(buyedMusicInfo, _eCurrKeyType, _eCurrDifficultyType);

            }
            SetSongBoxPos(bStayPos);
        }
    }

    /// <summary>
    /// size is read once and item 0 is taken each time, so the loop relies on Store removing a box
    /// from the enabled set; afterwards no box is enabled.
    /// </summary>
    void ClearAlbumList()
    {
        int size = songBoxes.GetEnableCount();
        for (int i = 0; i < size; i++)
        {
            var songBox = songBoxes.GetEnableItem(0);
            songBoxes.Store(songBox);
        }
    }












    //기존꺼 복사
    void SettingAlbumListSearch(SEARCH_TYPE eSearchType, string strSearch)
    {
        // Searches the whole music table rather than the bought list. Boxes for songs not yet
        // bought still appear, and OnSongBox then offers the purchase.
        ClearAlbumList();




        List<long> list = null;

        switch(eSearchType)
        {
            case SEARCH_TYPE.LEVEL:
                list = GetListMusicIDSearchLevel(strSearch);
                break;

            case SEARCH_TYPE.TITLE:
                list = GetListMusicIDSearchTitle(strSearch);
                break;

            case SEARCH_TYPE.ARTIST:
                list = GetListMusicIDSearchArtist(strSearch);
                break;


            default:
                // An unknown type logs and returns with the list already cleared and the guide
                // left as it was.
                DEBUG.LogError("[SearchType is failed][SearchType:{0}]", eSearchType);
                return;
        }

        _goSearchGuide.SetActive(false);

        // A null list, from unreadable level text, and an empty list both end with the guide
        // shown. Results whose songs all lack the current key mode leave an empty list without the
        // guide.
        if(list == null || list.Count <= 0)
        {
            _goSearchGuide.SetActive(true);
            return;
        }



        int iBoxCnt = 0;
        foreach (var buyedMusicId in list)
        {
            MusicInfo buyedMusicInfo = UserInfo.I.GetMusicInfo(buyedMusicId);
	    if (buyedMusicInfo == null)
	    {
		    continue;
	    }

            if (buyedMusicInfo.IsUsingKey(_eCurrKeyType) == false)
                continue;

            AlbumSongBox albumSongBox = songBoxes.Get();
            albumSongBox.SetMessageIndex(iBoxCnt);
            albumSongBox.SettingAlbum(buyedMusicInfo, _eCurrKeyType, _eCurrDifficultyType);
            iBoxCnt++;
        }
        // Called with bStayPos false; OnSearch has reset the saved box index to 0, so the content
        // moves to the start.
        SetSongBoxPos();
    }

    /// <summary>
    /// Returns null when the text is not an integer or is 0 or below. Otherwise it returns the
    /// music ids of every chart at exactly that level, each id once: "7" with two level-7 charts of
    /// one song adds that song once.
    /// </summary>
    List<long> GetListMusicIDSearchLevel(string str)
    {
        List<long> list = new List<long>();


        int iSearchLevel = 0;
        if (int.TryParse(str, out iSearchLevel) == false)
        {
            DEBUG.Log("[Search level Failed:{0}]", str);
            return null;
        }

        if (iSearchLevel <= 0)
            return null;

        foreach (var musicNoteData in BRIVONOR.Singleton<GameDataManager>.I._listMusicNoteData)
        {
            if (musicNoteData.note_level == iSearchLevel)
            {
                if (list.Contains(musicNoteData.music_id))
                    continue;

                list.Add(musicNoteData.music_id);
            }
        }

        return list;
    }

    /// <summary>
    /// Case-insensitive substring match on the localized title, lowering both sides; titles that
    /// are null or empty are skipped. "ove" matches the title "Love Song".
    /// </summary>
    List<long> GetListMusicIDSearchTitle(string str)
    {
        List<long> list = new List<long>();

        foreach (var musicData in BRIVONOR.Singleton<GameDataManager>.I._listMusicData)
        {
            string title = MyGameInfo.I.GetText(musicData.title_text_id);
            if (string.IsNullOrEmpty(title))
                continue;

            if (title.ToLower().Contains(str.ToLower()))
            {
                list.Add(musicData.id);
            }

        }

        return list;
    }

    /// <summary>
    /// The same match as the title search, on the text of maker_text_id.
    /// </summary>
    List<long> GetListMusicIDSearchArtist(string str)
    {
        List<long> list = new List<long>();

        foreach (var musicData in BRIVONOR.Singleton<GameDataManager>.I._listMusicData)
        {
            string artist = MyGameInfo.I.GetText(musicData.maker_text_id);
            if (string.IsNullOrEmpty(artist))
                continue;

            if (artist.ToLower().Contains(str.ToLower()))
            {
                list.Add(musicData.id);
            }

        }

        return list;
    }
    






    //키 변경
    public void OnChangeKey()
    {
        // Cycles the key mode 3 → 4 → 5 → 3 by the enum's integer value, so it relies on _3KEY,
        // _4KEY and _5KEY being consecutive; any value at or above _5KEY wraps to 3-key.
        EffectSound.Instance.PlayEffectSound(SOUND_INDEX.BUTTON_BASE);
        int iKeyType = (int)_eCurrKeyType;

        if (iKeyType >= (int)KEY_TYPE._5KEY)
            ChangeKey(KEY_TYPE._3KEY);
        else
        {
            iKeyType++;
            ChangeKey((KEY_TYPE)iKeyType);
        }

        // 3-key play has only EASY here: switching to it forces and saves EASY, and
        // OnChangeDifficulty refuses to change difficulty while it is active.
        if (_eCurrKeyType == KEY_TYPE._3KEY)
        {
            ChangeDifficulty(DIFFICULTY_TYPE.EASY);
            UserInfo.I.SetDifficultyType(DIFFICULTY_TYPE.EASY);        
        }

        UserInfo.I.SetKeyType(_eCurrKeyType);
        keyEffect.Setkey(_eCurrKeyType);

        // bStayPos true keeps the scroll position from jumping on a key change.
        SettingAlbumList(true);
    }

    //난이도 변경
    public void OnChangeDifficulty()
    {
        // Cycles EASY → NORMAL → HARD → EASY by integer value; any value at or above HARD wraps to
        // EASY.
        EffectSound.Instance.PlayEffectSound(SOUND_INDEX.BUTTON_BASE);
        if (_eCurrKeyType == KEY_TYPE._3KEY)
        {
            PopupManager.I.OpenPopup(70);
            return;
        }


        int iDifficultyType = (int)_eCurrDifficultyType;

        if (iDifficultyType >= (int)DIFFICULTY_TYPE.HARD)
            ChangeDifficulty(DIFFICULTY_TYPE.EASY);
        else
        {
            iDifficultyType++;
            ChangeDifficulty((DIFFICULTY_TYPE)iDifficultyType);
        }



        UserInfo.I.SetDifficultyType(_eCurrDifficultyType);

        SettingAlbumList(true);
    }
    //키 변경
    void ChangeKey(KEY_TYPE eKeyType)
    {
        // Sets the label and _eCurrKeyType together so the two always match; an unknown type logs
        // and falls back to 3-key.
        switch(eKeyType)
        {
            case KEY_TYPE._3KEY:
                _textCurrKey.text = MyGameInfo.I.GetText(8001);
                _eCurrKeyType = KEY_TYPE._3KEY;
                break;

            case KEY_TYPE._4KEY:
                _textCurrKey.text = MyGameInfo.I.GetText(8002);
                _eCurrKeyType = KEY_TYPE._4KEY;
                break;

            case KEY_TYPE._5KEY:
                _textCurrKey.text = MyGameInfo.I.GetText(8003);
                _eCurrKeyType = KEY_TYPE._5KEY;
                break;

            default:
                DEBUG.LogError("[ChangeKey][KeyType({0}) is failed]", eKeyType);
                _textCurrKey.text = MyGameInfo.I.GetText(8001);
                _eCurrKeyType = KEY_TYPE._3KEY;
                break;
        }
    }

    //난이도 변경
    void ChangeDifficulty(DIFFICULTY_TYPE eDiffcultyType)
    {
        // Sets the label and _eCurrDifficultyType together; an unknown type falls back to EASY.
        switch(eDiffcultyType)
        {
            case DIFFICULTY_TYPE.EASY:
                _textCurrDifficulty.text = MyGameInfo.I.GetText(8004);
                _eCurrDifficultyType = DIFFICULTY_TYPE.EASY;
                break;

            case DIFFICULTY_TYPE.NORMAL:
                _textCurrDifficulty.text = MyGameInfo.I.GetText(8005);
                _eCurrDifficultyType = DIFFICULTY_TYPE.NORMAL;
                break;

            case DIFFICULTY_TYPE.HARD:
                _textCurrDifficulty.text = MyGameInfo.I.GetText(8006);
                _eCurrDifficultyType = DIFFICULTY_TYPE.HARD;
                break;

            default:
                DEBUG.LogError("[ChangeDifficulty][DifficultyType({0}) is failed]", _eCurrDifficultyType);
                _textCurrDifficulty.text = MyGameInfo.I.GetText(8004);
                _eCurrDifficultyType = DIFFICULTY_TYPE.EASY;
                break;
        }
    }

    /// <summary>
    /// Redraws the shown boxes and the skin sprites without rebuilding the list, so the order and
    /// scroll position stay.
    /// </summary>
    public void Refresh()
    {
        for(int i = 0; i < songBoxes.GetEnableCount(); ++i)
        {
            var songBox = songBoxes.GetEnableItem(i);
            songBox.Refresh();
        }

        SettingApplySkin();
    }

    /// <summary>
    /// Pushes a key mode and difficulty into each shown box, then redraws that box.
    /// </summary>
    void SetKeyDifficulty(KEY_TYPE eCurrKeyType, DIFFICULTY_TYPE eCurrDifficultyType)
    {
        for (int i = 0; i < songBoxes.GetEnableCount(); i++)
        {
            songBoxes.GetEnableItem(i).SetKeyDifficulty(eCurrKeyType, eCurrDifficultyType);
            songBoxes.GetEnableItem(i).Refresh();
        }
    }

    /// <summary>
    /// Opens the on-screen keyboard for one search kind: 0 level, 1 title, 2 artist. Any other
    /// index keeps the previous search type and an empty prompt. Update reads the result later.
    /// </summary>
    public void OnSearch(int iIndex)
    {
        DEBUG.Log("[OnSearch][Index:{0}]", iIndex);
        EffectSound.Instance.PlayEffectSound(SOUND_INDEX.BUTTON_BASE);

        _input = InputBase.CreateInput(E_InputType.TOUCH_SREEN);
        if (_input == null)
        {
            Debug.LogWarning("Input is failed");
            return;
        }


        string strEditor = string.Empty;

        switch (iIndex)
        {
            case 0:
                _eCurrSearchType = SEARCH_TYPE.LEVEL;
                strEditor = MyGameInfo.I.GetText(1073);
                break;

            case 1:
                _eCurrSearchType = SEARCH_TYPE.TITLE;
                strEditor = MyGameInfo.I.GetText(1061);
                break;

            case 2:
                _eCurrSearchType = SEARCH_TYPE.ARTIST;
                strEditor = MyGameInfo.I.GetText(1062);
                break;

            default:
                break;
        }

        _input.OpenInputEditor(strEditor);

        //드래그 해서 다를경우 처음으로
        UserInfo.I._iDiscModeNum = 0;
        // The saved tab and box index are reset along with the disc, so returning after a search
        // starts at the first disc, tab and box.
        UserInfo.I._iTabNumber = 0;
        UserInfo.I._iIndexSongBox = 0;
    }

    /// <summary>
    /// Callback given to diskController in Start. Before the first layout it reopens the saved tab
    /// from UserInfo; after that, each disc change opens tab 0.
    /// </summary>
    public void ChangeDisc(int iIndex)
    {
        SetDisc(iIndex);
        SettingTabButton(iIndex);


        if (_isSetCur == false)
            SetTab(UserInfo.I._iTabNumber);
        else
            SetTab(0);
    }

    public void SetDisc(int iIndex)
    {
        _iDiscNum = iIndex;
    }

    /// <summary>
    /// Hides every tab, then shows tab i only when the disc has DiscData number i + 1 with
    /// tap_is_use not 0, and labels it from that data.
    /// </summary>
    public void SettingTabButton(int iDiscNum)
    {
        for (int i = 0; i < TapBT.Length; i++)
        {
            TapBT_Text[i].text = string.Empty;
            TapBT[i].GetComponent<tk2dSlicedSprite>().SetSprite("btn_diagonal_off");
            TapBT[i].gameObject.SetActive(false);
        }

        for(int i = 0; i < TapBT.Length; i++)
        {
            int iTapNum = i +1;
            DiscData foundDiscData = MyGameInfo.I.GetDiscData(iDiscNum, iTapNum);
            if (foundDiscData == null)
                continue;

            if (foundDiscData.tap_is_use == 0)
                continue;

            TapBT_Text[i].text = MyGameInfo.I.GetText(foundDiscData.tap_text_id);
            TapBT[i].SetActive(true);
        }
    }
    /// <summary>
    /// Clears consumable items and records the current tier in myOldTiers before the multiplayer
    /// popup opens.
    /// </summary>
    public void OnMultiPlay()
    {
        EffectSound.Instance.PlayEffectSound(SOUND_INDEX.BUTTON_BASE);

        ConsumableItemInfo.I.CleanItem();
        UserInfo.I.myOldTiers = TiersInfo.I.GetTires();
        _multiPlay.Init(null);
    }

    /// <summary>
    /// The checks run in order, each opening a popup and stopping: offline, a null or empty
    /// nickname, no discs. Only then does a quick game start and the Indicator show.
    /// </summary>
    void StartMultiPlay()
    {
        if (CNetwork.I.IsOnline() == false)
        {
            PopupManager.I.OpenPopup(POPUP_ID.FAIL_CONNECT);
            return;
        }

		if (CNetwork.I._strNickName == string.Empty || CNetwork.I._strNickName == null)
		{
			PopupManager.I.OpenPopup(85);
			return;
		}

        if (UserInfo.I.GetDisc() <= 0)
        {
            PopupManager.I.OpenPopup(67);        // 장비가 없습니다.
            return;
        }

        NativeCall_MultiPlay.Instance.startQuickGame();
        Indicator.Instance.Show(true);
    }

    /// <summary>
    /// Forwards Unity's GUI pass to the pending search input.
    /// </summary>
    void OnGUI()
    {
        if(_input != null)
            _input.OnGUI();
    }


    /// <summary>
    /// Opens the shop on its SKIN tab through MainInfo.
    /// </summary>
    void OnShop()
    {
        GameObject goMainInfo = GameObject.Find("MainInfo(Clone)");
        goMainInfo.GetComponent<MainInfo>().OnShop((int)SHOP_TAB.SKIN);
    }
    public void OnUITutorial()
    {
        _uiTutorial.SetActive(true);
    }

    /// <summary>
    /// Shows the scroll area; Start does the same only when Notice.isClose is true.
    /// </summary>
    public void ActiveOnScrollbarArea()
    {
	    Debug.Log("In ActiveOnScrollbarAread");
        scrollbarArea.gameObject.SetActive(true);
    }

    public void ProcessEvent_Test()
    {
    }



    public void ChangeTabButton()
    {
    }
}
