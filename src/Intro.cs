/*
 * On start, sets the screen orientation from the stored rotation, records the native screen size
 * in UserInfo, applies a default sync value and a resolution scaled by the graphic-quality
 * setting, then shows ci after half a second and loads the next scene. Graphic quality 0 means
 * automatic: GetPerformance picks a tier, which is applied and then saved in place of 0.
 */
using UnityEngine;
using System.Collections;

public class Intro : MonoBehaviour
{
    public GameObject ci;


    AsyncOperation async;
    float temp_percent;

    void Start()
    {
        // Rotation 0 maps to LandscapeLeft, and any other value maps to LandscapeRight.
        if (BRIVONOR.Singleton<UserInfo>.I.GetRotation() == 0)
            Screen.orientation = ScreenOrientation.LandscapeLeft;
        else
            Screen.orientation = ScreenOrientation.LandscapeRight;

        // These stored sizes are the base for every scale factor in SetDefoultGraphicQuality, so
        // they must be recorded before it runs.
        BRIVONOR.Singleton<UserInfo>.I._screenWidth = Screen.width;
        BRIVONOR.Singleton<UserInfo>.I._screenHeight = Screen.height;

        SetDefaultSync();
        SetDefoultGraphicQuality();
        StartCoroutine(LoadScenes());
    }

    #region Graphic

    private void SetDefoultGraphicQuality()
    {
        int graphicIndex = BRIVONOR.Singleton<UserInfo>.I.GetGraphicQuality();

        int orignWidth = BRIVONOR.Singleton<UserInfo>.I._screenWidth;
        int orignHeight = BRIVONOR.Singleton<UserInfo>.I._screenHeight;

        // Scale factors for tiers 2 and 3. At widths of 1920 or more they drop to 0.6 and 0.4, so
        // 1920x1080 at tier 3 becomes 768x432, while 1280x720 at tier 2 becomes 1024x576.
        float res_rate_high = 0.8f;
        float res_rate_mid = 0.6f;

        if (orignWidth >= 1920)
        {
            res_rate_high = 0.6f;
            res_rate_mid = 0.4f;
        }

        switch (graphicIndex)
        {
            // Automatic case: tier 1 keeps the native size, while tiers 2 and 3 scale down and
            // also set graphic effect 1. The chosen tier replaces 0 in the saved setting.
            case 0:
                int perform = GetPerformance();
                if (perform == 1)
                {
                    Screen.SetResolution(orignWidth, orignHeight, true);
                    BRIVONOR.Singleton<UserInfo>.I.SetGraphicQuality(1);
                }
                else if (perform == 2)
                {
                    Screen.SetResolution((int)(orignWidth * res_rate_high), (int)(orignHeight * res_rate_high), true);
                    BRIVONOR.Singleton<UserInfo>.I.SetGraphicQuality(2);
                    BRIVONOR.Singleton<UserInfo>.I.SetGraphicEffect(1);
                }
                else
                {
                    Screen.SetResolution((int)(orignWidth * res_rate_mid), (int)(orignHeight * res_rate_mid), true);
                    BRIVONOR.Singleton<UserInfo>.I.SetGraphicQuality(3);
                    BRIVONOR.Singleton<UserInfo>.I.SetGraphicEffect(1);
                }
                break;
            case 1:
                Screen.SetResolution(orignWidth, orignHeight, true);
                break;
            case 2:
                Screen.SetResolution((int)(orignWidth * res_rate_high), (int)(orignHeight * res_rate_high), true);
                break;
            case 3:
                Screen.SetResolution((int)(orignWidth * res_rate_mid), (int)(orignHeight * res_rate_mid), true);
                break;
        }

        Debug.Log("ScreenWidth: " + Screen.width);
        Debug.Log("Height: " + Screen.height);
    }

    /// <summary>
    /// Parses the two characters after the first '-' in SystemInfo.operatingSystem as an integer:
    /// 23 or more gives tier 1, 21 or 22 gives tier 2, and anything lower gives tier 3. A string
    /// with no '-', fewer than two characters after it, or non-digits throws and falls to tier 3;
    /// for example, "X-21.3" yields "21" and tier 2.
    /// </summary>
    private int GetPerformance()
    {
        try
        {
            string os = SystemInfo.operatingSystem;
            string[] os_spilt = os.Split('-');
            string os_num = os_spilt[1].Substring(0, 2);
            int os_int = int.Parse(os_num);
            if (os_int >= 23)
                return 1;
            else if (os_int >= 21)
                return 2;
            else
                return 3;
        }
        catch (System.Exception)
        {
            return 3;
        }
    }


    /// <summary>
    /// Skipped when the user has set a custom sync. Otherwise a device model containing one of the
    /// listed substrings gets a fixed sync value, and every other model keeps its current value.
    /// </summary>
    private void SetDefaultSync()
    {
        if (BRIVONOR.Singleton<UserInfo>.I.GetCustomSync())
            return;

        string model_name = SystemInfo.deviceModel;

        if (model_name.Contains("SM-N900") || model_name.Contains("SM-G906") || model_name.Contains("SM-N910") || model_name.Contains("Nexus 7") || model_name.Contains("Nexus 5"))
            BRIVONOR.Singleton<UserInfo>.I.SetSync(100);
        else if (model_name.Contains("HW-SCL-L32"))
            BRIVONOR.Singleton<UserInfo>.I.SetSync(200);
    }


    #endregion

    /// <summary>
    /// Runs as a coroutine after Start returns; ci is activated just before the scene load is
    /// requested.
    /// </summary>
    IEnumerator LoadScenes()
    {
        yield return new WaitForSeconds(0.5f);
        ci.SetActive(true);
        Application.LoadLevel("ObroRel0.1ver");
    }



}
