/*
 * Runs the panel where ads are watched for free diamonds. The views left, up to maxAdCount, and
 * the time the next view regenerates are kept in PlayerPrefs, and one view returns every
 * chargeSeconds. Update drives UpdateAdCount, which adds regenerated views and shows the
 * countdown. OnShowAd shows an ad and RewardProcess requests the diamonds. SetGiftBox and
 * OnselectBox show and open the gift, and OnOK hides it and spends one view.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class FreeDiaPopup : MonoBehaviour
{
    private const int maxAdCount = 5;

    int chargeSeconds = 900; // 15분으로 셋팅

    public TextMesh myDia_text;
    public TextMesh sec_text;
    public TextMesh count_text;
    public TextMesh button_ok_text;
    public TextMesh button_watching_text;

    public GameObject button_ok;
    public GameObject giftBox;
    public GameObject ribonBox;
    public GameObject giftItem;
    public TextMesh giftDia_text;
    public GameObject openEffect;

    bool isInit = false;

    void SetFirstUser(int result)
    {
        PlayerPrefs.SetInt("AdFirstUser", result);
    }
    /// <summary>
    /// PlayerPrefs gives 0 for a missing key, so on a fresh install Init fills the count to
    /// maxAdCount.
    /// </summary>
    int GetFirstUser()
    {
        return PlayerPrefs.GetInt("AdFirstUser");
    }

    /// <summary>
    /// Negative counts become 0. The regen timer is started at now plus chargeSeconds only when the
    /// count drops from 5 to 4; lower counts keep the running timer.
    /// </summary>
    void SetShowCount(int count)
    {
        if (count < 0)
            count = 0;

        if (GetShowCount() == maxAdCount && count == maxAdCount - 1)
        {
            DateTime time = System.DateTime.Now;
            double afterSec = chargeSeconds;

            SetAdCountRegenTime(time.AddSeconds(afterSec).Ticks);
        }

        PlayerPrefs.SetInt("ShowCount", count);
        Refresh();
    }
    int GetShowCount()
    {
        return PlayerPrefs.GetInt("ShowCount");
    }

    /// <summary>
    /// Ticks are stored as a string because PlayerPrefs has no long setter.
    /// </summary>
    void SetAdCountRegenTime(long ticks)
    {
        PlayerPrefs.SetString("AdCountRegenTime", ticks.ToString());
    }
    string GetAdCountRegenTime()
    {
        return PlayerPrefs.GetString("AdCountRegenTime");
    }

    public void Init()
    {
        gameObject.SetActive(true);

        if (GetFirstUser() == 0)
        {
            SetShowCount(maxAdCount);
            SetFirstUser(1);
        }

        Refresh();
        isInit = true;
    }
    public void Close()
    {
        gameObject.SetActive(false);
    }
    void Refresh()
    {
        count_text.text = "(" + GetShowCount().ToString() + "/" + maxAdCount + ")";

        if (GetShowCount() <= 0)
        {
            button_watching_text.text = "Wait...";
        }
        else
        {
            button_watching_text.text = "Watching";
        }

        myDia_text.text = BRIVONOR.Singleton<UserInfo>.I.GetDiamond().ToString();
    }

    /// <summary>
    /// Accumulates frame time so the countdown work runs about every 0.1 seconds.
    /// </summary>
    public float _fDT = 0f;
    public void UpdateAdCount()
    {
        _fDT += Time.deltaTime;
        if (_fDT < 0.1f)
            return;
        _fDT = 0;

        if (GetShowCount() >= maxAdCount)
        {
            sec_text.text = "";
            return;
        }

        long ticks;
        // A missing or unparsable value leaves ticks at 0, a date far in the past, so the regen
        // branch runs.
        long.TryParse(GetAdCountRegenTime(), out ticks);

        DateTime regenDate = new DateTime(ticks);

        TimeSpan t1 = regenDate - System.DateTime.Now;
        int min = t1.Minutes;
        int sec = t1.Seconds;

        // Example: with 2 views and the regen time 1000 seconds ago, 1000 / 900 = 1 adds 2 views,
        // giving 4, and the next regen lands 800 seconds ahead. At 4 views regenDate becomes now,
        // so one view is added and a full 900 seconds restarts.
        if (regenDate <= System.DateTime.Now)
        {
            if (GetShowCount() == maxAdCount - 1) //4
                regenDate = System.DateTime.Now;

            TimeSpan t2 = System.DateTime.Now - regenDate;
            double afterSec = t2.TotalSeconds;
            int count = (int)(afterSec / chargeSeconds) + 1;

            int totalCount = GetShowCount() + count;
            if (totalCount > maxAdCount)
                totalCount = maxAdCount;
            SetShowCount(totalCount);

            // The seconds already elapsed in the current period are subtracted.
            SetAdCountRegenTime(System.DateTime.Now.AddSeconds(chargeSeconds - t2.TotalSeconds % chargeSeconds).Ticks);

            count_text.text = "(" + GetShowCount().ToString() + "/" + maxAdCount + ")";

            int cMin = (int)chargeSeconds / 60;
            int cSec = (int)chargeSeconds % 60;
            sec_text.text = string.Format("{0}:{1:00}", cMin, cSec);
        }
        else if (t1.TotalSeconds >= chargeSeconds)
        {
            // A remaining time of a whole period or more is shown as the full period, 15:00.
            int cMin = (int)chargeSeconds / 60;
            int cSec = (int)chargeSeconds % 60;
            sec_text.text = string.Format("{0}:{1:00}", cMin, cSec);
        }
        else
        {
            // Minute and second parts of the remaining time, for example 7:05.
            sec_text.text = string.Format("{0}:{1:00}", min, sec);
        }
    }

    /// <summary>
    /// 광고 보러가기 버튼
    /// </summary>
    public void OnShowAd()
    {
        // No view is spent here, because OnOK spends it. With no views left, the tap does nothing.
        EffectSound.Instance.PlayEffectSound(SOUND_INDEX.BUTTON_BASE);

        if (CNetwork.I.IsOnline() == false)
        {
            PopupManager.I.OpenPopup(POPUP_TYPE.POPUP_NETWORKERROR69);
            return;
        }

        if (GetShowCount() <= 0)
        {
            return;
        }

        Indicator.I.SetIndicatorTime(120);
        Indicator.I.Show(true);

        NativeCall_GoogleAnalytics.Instance.SetEventShowAD();        
        NativeCall_Admob.Instance.ShowAdMob();
    }

    public void RewardProcess()
    {
        DEBUG.Log("In RewardProcess");

        // 통신

        CNetwork.I.ReqFreeDia(BRIVONOR.Singleton<UserInfo>.I.GetAccountID());
    }

    public void SetGiftBox(int get_dia, int total_dia)
    {
        giftDia_text.text = get_dia.ToString();
        giftBox.SetActive(true);
        Indicator.I.Hide();
    }

    public void OnselectBox()
    {
        ribonBox.SetActive(false);
        openEffect.SetActive(true);
        EffectSound.Instance.PlayEffectSound(SOUND_INDEX.RANDOM_REWARD1);
        button_ok.SetActive(true);
    }
    /// <summary>
    /// Resets the gift box for the next reward and spends one view. Going from 5 to 4 also starts
    /// the regen timer.
    /// </summary>
    void OnOK()
    {
        EffectSound.Instance.PlayEffectSound(SOUND_INDEX.BUTTON_BASE);

        giftBox.SetActive(false);
        ribonBox.SetActive(true);
        openEffect.SetActive(false);
        button_ok.SetActive(false);

        SetShowCount(GetShowCount() - 1);
        Refresh();
    }

    void Update()
    {
        UpdateAdCount();        
    }
}
