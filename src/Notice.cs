/*
 * Shows a notice popup of up to three downloaded images, a Korean set for Korean users and an
 * English set otherwise. Init registers with PopupManager and starts LoadTexture, which turns each
 * image into a hidden sprite page, shows the first and hides the Indicator. Pages cycle with
 * OnNextPage and OnBackPage, each moving its tab's ON marker. A don't-show flag and its date sit
 * in PlayerPrefs, and GetIsDontShowNotice clears the flag once that date is not today. Both close
 * paths hide the popup, set isClose, update the album and unregister.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Notice : MonoBehaviour, Popup
{
    public GameObject notice_Obj;
    public GameObject sprite_Obj;
    public GameObject movePageBugtton_Obj;

    public GameObject[] Tab_Arr;
    private int currentPage = 0;

    string[] imageUrl_KR_Arr = new string[]{ 
		"http://notice-cdn.example/notice/aos/notice1_aos_kr.png", 
		"http://notice-cdn.example/notice/aos/notice2_aos_kr.png",
		"http://notice-cdn.example/notice/aos/notice3_aos_kr.png"};
    string[] imageUrl_EN_Arr = new string[]{ 
		"http://notice-cdn.example/notice/aos/notice1_aos_en.png", 
		"http://notice-cdn.example/notice/aos/notice2_aos_en.png", 
		"http://notice-cdn.example/notice/aos/notice3_aos_en.png"};

    /// <summary>
    /// Sprite pages in load order. A failed image adds nothing, so page numbers can differ from URL
    /// indices.
    /// </summary>
    List<GameObject> noticeTexture_Arr = new List<GameObject>();

    public static bool isClose = false;
    public void Init()
    {
        PopupManager.I.AddPopup(this);
        gameObject.SetActive(true);

		Indicator.I.Show(false);
        StartCoroutine(LoadTexture());
    }

    // 다시 표시
    private void SetDontShowNotice(bool state)
    {
        // Only sets the flag, and false changes nothing; GetIsDontShowNotice does the clearing.
        if (state)
        {
            PlayerPrefs.SetInt("DontShowNotice", 1);
        }
    }

	/// <summary>
	/// Example: a flag set yesterday is reset to 0 here, so this returns false and the notice can
	/// show today.
	/// </summary>
	public bool GetIsDontShowNotice()
    {
        if(GetDate().Length > 0)
        {
            // The whole date is compared. Parsing uses the current culture, the same one that wrote
            // the string.
            if (Convert.ToDateTime(GetDate()).Date != System.DateTime.Now.Date)
                PlayerPrefs.SetInt("DontShowNotice", 0);
        }

        if (PlayerPrefs.GetInt("DontShowNotice") == 1)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// Date
    private void SetDate(DateTime date)
    {
        // Written as a short date string in the current culture and read back by
        // GetIsDontShowNotice.
        PlayerPrefs.SetString("NoticeDate", date.ToShortDateString());
    }

    private string GetDate()
    {
        return PlayerPrefs.GetString("NoticeDate");
    }

    IEnumerator LoadTexture()
    {
        // Images are fetched one after another, each request awaited before the next starts.
        for (int num = 0; num < 3; ++num)
        {
            WWW www;
            if (BRIVONOR.Singleton<UserInfo>.I.GetLanguage() == LANGUAGE.KOREAN)
            {
                www = new WWW(imageUrl_KR_Arr[num]);
            }
            else
            {
                www = new WWW(imageUrl_EN_Arr[num]);
            }
            yield return www;

            if (!string.IsNullOrEmpty(www.error) || www.texture == null)
            {
            
                // If the first image fails, the popup is closed and suppressed for the day. Later
                // failures just leave that page out.
                if (num == 0)
                {
					Indicator.I.Hide ();
                    Close();
                    SetDontShowNotice(true);
                    SetDate (System.DateTime.Now);
                    yield break;
                }
                else
                {
                    continue;
                }
            }
            else
            {
                // The sprite uses 1 pixel per meter and is anchored at the texture's center.
                noticeTexture_Arr.Add(tk2dSprite.CreateFromTexture(www.texture, tk2dSpriteCollectionSize.PixelsPerMeter(1), new Rect(0, 0, www.texture
                .width, www.texture.height), new Vector2(www.texture.width / 2, www.texture.height / 2)));

                noticeTexture_Arr[noticeTexture_Arr.Count - 1].layer = 11;
                noticeTexture_Arr[noticeTexture_Arr.Count - 1].transform.parent = sprite_Obj.transform;
                noticeTexture_Arr[noticeTexture_Arr.Count - 1].transform.localPosition = new Vector3(0, 0, -1);

                noticeTexture_Arr[noticeTexture_Arr.Count - 1].SetActive(false);
            }
        }

        // Paging buttons and one tab per loaded page appear only when two or more pages loaded.
        if (noticeTexture_Arr.Count >= 2)
        {
            movePageBugtton_Obj.SetActive(true);

            for (int Tab_Num = 0; Tab_Num < noticeTexture_Arr.Count; ++Tab_Num)
            {
                Tab_Arr[Tab_Num].SetActive(true);
            }
        }

        noticeTexture_Arr[0].SetActive(true);
        Tab_Arr[0].transform.FindChild("ON").gameObject.SetActive(true);
        notice_Obj.SetActive(true);
        Indicator.I.Hide();
    }

    /// <summary>
    /// Wraps forward, so with 3 pages, page 2 goes to 0.
    /// </summary>
    private void OnNextPage()
    {
        noticeTexture_Arr[currentPage].SetActive(false);
        Tab_Arr[currentPage].transform.FindChild("ON").gameObject.SetActive(false);

        if (noticeTexture_Arr.Count > currentPage + 1)
        {
            ++currentPage;
        }
        else
        {
            currentPage = 0;
        }

        noticeTexture_Arr[currentPage].SetActive(true);
        Tab_Arr[currentPage].transform.FindChild("ON").gameObject.SetActive(true);
    }

    /// <summary>
    /// Wraps back, so page 0 goes to the last loaded page.
    /// </summary>
    private void OnBackPage()
    {
        noticeTexture_Arr[currentPage].SetActive(false);
        Tab_Arr[currentPage].transform.FindChild("ON").gameObject.SetActive(false);

        if (currentPage - 1 >= 0)
        {
            --currentPage;
        }
        else
        {
            currentPage = noticeTexture_Arr.Count - 1;
        }

        noticeTexture_Arr[currentPage].SetActive(true);
        Tab_Arr[currentPage].transform.FindChild("ON").gameObject.SetActive(true);
    }

    /// <summary>
    /// While the UI tutorial is incomplete, the object named Album(Clone) starts it. The album's
    /// scroll bar area is turned on in either case before unregistering.
    /// </summary>
    public void Close()//닫기
    {
        gameObject.SetActive(false);
        isClose = true;

		if (BRIVONOR.Singleton<UserInfo>.I.GetUITutorialComplete() == false)
		{
			GameObject album = GameObject.Find("Album(Clone)");
			album.GetComponent<Album>().OnUITutorial();
		}

        ActiveAlbumScrollBarAread();

        PopupManager.I.RemovePopup(this);
    }

    /// <summary>
    /// Same as Close, but it first records the don't-show flag with today's date.
    /// </summary>
    private void DontShowClose()
    {
        SetDontShowNotice(true);
		SetDate (System.DateTime.Now);

        gameObject.SetActive(false);
        isClose = true;

        if (BRIVONOR.Singleton<UserInfo>.I.GetUITutorialComplete() == false)
        {
            GameObject album = GameObject.Find("Album(Clone)");
            album.GetComponent<Album>().OnUITutorial();
        }

        ActiveAlbumScrollBarAread();

        PopupManager.I.RemovePopup(this);
    }

    private void ActiveAlbumScrollBarAread()
    {
        GameObject album = GameObject.Find("Album(Clone)");
        album.GetComponent<Album>().ActiveOnScrollbarArea();
    }
}
