/*
 * Keeps one entry of bgs active at a time, chosen by a MODE_INDEX value cast to an array index.
 * Awake publishes the static Instance and shows startMode, SetBG hides the current entry before
 * showing the new one, and Hide turns off the current entry.
 */
using UnityEngine;

public class BGManager : MonoBehaviour
{
    private static BGManager _instance;

    public static BGManager Instance
    {
        get
        {
            return _instance;
        }
    }

    public MODE_INDEX startMode;
    public GameObject[] bgs;

    private int _curIndex;

    private void Awake()
    {
        _instance = this;

        bgs[(int)startMode].SetActive(true);
        _curIndex = (int)startMode;
    }

    public void SetBG(MODE_INDEX modeIndex)
    {
        bgs[_curIndex].SetActive(false);
        bgs[(int)modeIndex].SetActive(true);

        _curIndex = (int)modeIndex;
    }

    public void Hide()
    {
        bgs[_curIndex].SetActive(false);
    }
}
