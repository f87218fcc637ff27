/*
 * Runs loading as a state machine that Update advances once per frame through ViewGaugeBar, using
 * two counters shared with the download coroutines. RequestPatch and RequestPatch_AlbumImg reset
 * the counters and start one DownloadFile per needed file, and each successful download raises the
 * completed count. Once completed reaches requested, the state moves on: patch files, then album
 * images, then COMPLETE_ALL, which calls the OnLoadEnd callback once. Init sets the state straight
 * to COMPLETE_ALL, so from Init the callback runs on the first Update.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;

/// <summary>
/// 로딩 단계까지 모두 책임짐 
/// </summary>
public class LoadGauge : MonoBehaviour
{
    private const float DELAY_TIME = 4.0f;

    public bool isServerLoad = false;
    public bool isDownloadMusic = false;

    int[] totalCount = new int[4];
    int maxCount = 3;
    

    bool isLogin = false;
    int downloadCount = 0;
    int downloadedCount = 0;
    int downloadStatus = 0;
    float curPercent = 0.0f;
    float viewPercent = 0.0f;
    float targetPercent = 100.0f;
    float progress = 0.0f;
    bool isPercentChange = false;
    float startTime = 0;
    bool isBGChange = false;
    /// <summary>
    /// Guards CompleteLoadingAll so that _OnLoadEnd fires at most once, even though COMPLETE_ALL is
    /// re-entered every frame.
    /// </summary>
    bool _isComplete = false;
    //---------------------------
    PatchInfo _patchinfo;
    LOADING_STATE _eLoadingState;
    int _iCountPatchFileRequest;
    int _iCountPatchFileComplete;
    /// <summary>
    /// Highest patch version requested, saved as the last patch version once patching completes.
    /// </summary>
    int _iPatchVersion;
    DelegateHandler _OnLoadEnd; // OnLoadEnd.
    //---------------------------
    public void Init(DelegateHandler OnLoadEnd)
    {
        _OnLoadEnd = OnLoadEnd;
        // Activating the object lets Update, and with it the state machine, run.
        this.gameObject.SetActive(true);

        _eLoadingState = LOADING_STATE.NONE;

        _iCountPatchFileRequest = 0;
        _iCountPatchFileComplete = 0;

        StartCoroutine(LoadPatchInfo());
        StartCoroutine(LoadURLPathInfo());

        _eLoadingState = LOADING_STATE.COMPLETE_ALL;
        _isComplete = false;
    }

    #region Update

    /// <summary>
    /// The counters are passed as (completed, requested), so ViewGaugeBar can test whether every
    /// started download has finished.
    /// </summary>
    void Update()
    {
        ViewGaugeBar(_iCountPatchFileComplete, _iCountPatchFileRequest);
    }
    #endregion

    IEnumerator LoadPatchInfo()
    {
        yield return null;
    }

    IEnumerator LoadURLPathInfo()
    {
        yield return null;
    }

    #region RequestPatch
    //-------------------------------------------------
    void RequestPatch()
    {
        DEBUG.Log("[RequestPatch]");
        // Resets the counts. Only resources whose ver is above the saved last patch version are
        // downloaded; for example, with last version 5, entries at 4, 5 and 6 start one download,
        // for 6.
        _iCountPatchFileRequest = 0;
        _iCountPatchFileComplete = 0;

        int iLastPatchVersion = MyGameInfo.I.GetLastPatchVersion();
        for (int _index = 0; _index < _patchinfo.resources.Count; _index++)
        {
            int iPatchVersion = _patchinfo.resources[_index].ver;

            if (iPatchVersion <= iLastPatchVersion)
                continue;

            if (_patchinfo.resources[_index].ver > _iPatchVersion)
                _iPatchVersion = _patchinfo.resources[_index].ver;

            // The URL joins base_url, the fixed "ios" segment, the version and the file name with
            // slashes.
            string strURL = string.Format("{0}{1}/{2}/{3}", _patchinfo.base_url, "ios", _patchinfo.resources[_index].ver, _patchinfo.resources[_index].file);
            DEBUG.Log("[URL:{0}][LastPatchVersion:{1}][PatchVersion:{2}]", strURL, iLastPatchVersion, iPatchVersion);
            // 해당 URL 에 해당하는 버젼의 파일을 로컬에 다운로드합니다.
            StartCoroutine(DownloadFile(strURL, _patchinfo.resources[_index].file));
            _iCountPatchFileRequest++;
        }

        // Set after all downloads have started, so ViewGaugeBar compares against the full request
        // count.
        _eLoadingState = LOADING_STATE.LOADING_PATCH;
        DEBUG.Log("[RequestPatch][Count:{0}]", _iCountPatchFileRequest);
    }

    // 지정한 URL 로부터 지정된 경로에 파일을 다운로드합니다.
    IEnumerator DownloadFile(string strURL, string strFileNameSave)
    {
        // URL을 인자로 한 WWW 오브젝트 생성
        WWW www = new WWW(strURL);

        // URL 로부터 로드할 때까지 대기
        yield return www;

        // On error the coroutine ends without raising the completed count, so completed stays
        // below requested and the LOADING_PATCH or LOADING_IMG state does not advance.
        if (www.error != null)
        {
            DEBUG.LogError("[web.error : {0}][{1}]", www.error, strURL);
            yield break;
        }

        // 지정한 파일 경로로 파일 복제
        FileManager.Instance.SaveBytes(strFileNameSave, www.bytes);

        // Only files that downloaded without error and were then saved are counted.
        _iCountPatchFileComplete++;
        DEBUG.Log("[CompletePatch][File:{0}][Count:{1}/{2}]", strFileNameSave, _iCountPatchFileComplete, _iCountPatchFileRequest);
    }

    //-------------------------------------------------
    void ViewGaugeBar(int iCurr, int iMax)
    {
        // LOADING states wait until completed reaches requested, while COMPLETE states run their
        // step and advance. With zero requests, the check passes on the first frame.
        switch (_eLoadingState)
        {
            case LOADING_STATE.LOADING_PATCH:
                if (iCurr >= iMax)
                {
                    _eLoadingState = LOADING_STATE.COMPLETE_PATCH;

                    if (iMax <= 0)
                        return;
                }
                break;

            case LOADING_STATE.COMPLETE_PATCH:
                DEBUG.Log("[LOADING_STATE.COMPLETE_PATCH]");
                // Saves the new patch version and refreshes music info before
                // RequestPatch_AlbumImg, which reads _dicMusicInfo for image names.
                CompleteLoadingPatch();
                RequestPatch_AlbumImg();
                _eLoadingState = LOADING_STATE.LOADING_IMG;
                break;

            case LOADING_STATE.LOADING_IMG:
                if (iCurr >= iMax)
                {
                    _eLoadingState = LOADING_STATE.COMPLETE_IMG;

                    if (iMax <= 0)
                        return;
                }
                break;

            case LOADING_STATE.COMPLETE_IMG:
                CompleteLoadingImg();
                _eLoadingState = LOADING_STATE.COMPLETE_ALL;
                break;


            // Re-entered every frame; the _isComplete check in CompleteLoadingAll turns later
            // entries into no-ops.
            case LOADING_STATE.COMPLETE_ALL:
                CompleteLoadingAll();
                break;
        }
    }

    
    void CompleteLoadingPatch()
    {
        int iLastPatchVersion = MyGameInfo.I.GetLastPatchVersion();
        // Only raises the stored version and never lowers it.
        if (_iPatchVersion > iLastPatchVersion)
        {
            MyGameInfo.I.SetLastPatchVersion(_iPatchVersion);
        }

        BRIVONOR.Singleton<UserInfo>.I.SettingMusicInfo();
    }
    void CompleteLoadingImg()
    {
    }
    
    void CompleteLoadingAll()
    {
        if (_isComplete)
            return;

        // Repeats the patch finalization so the stored version and music info are current before
        // the callback, including when the patch and image states were never entered.
        CompleteLoadingPatch();
        _OnLoadEnd();

        _isComplete = true;
    }
    #endregion


    #region 패치

      void SettingGameData()
    {
        //MusicInfo
        BRIVONOR.Singleton<UserInfo>.I.SettingMusicInfo();
    }
  

    void RequestPatch_AlbumImg()
    {
        // The counts are reset before the loop so LOADING_IMG compares only image downloads.
        // Images already on disk as <name>.png are skipped.
        _iCountPatchFileComplete = 0;
        _iCountPatchFileRequest = 0;

        foreach (MusicInfo musicInfo in BRIVONOR.Singleton<UserInfo>.I._dicMusicInfo.Values)
        {
            string strNameFile = string.Format("{0}.png", musicInfo.GetFileName());
            if( FileManager.CheckFile( strNameFile ) )
                continue;
            StartCoroutine(DownloadFile(MyGameInfo.I.GetURL_Img() + strNameFile, strNameFile));
            _iCountPatchFileRequest++;
        }
    }
    #endregion
}
