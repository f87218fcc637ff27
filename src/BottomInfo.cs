/*
 * Toggles equalizer objects in two arrays. With isMain the home set switches from _curIndex to
 * entry 3, otherwise every home entry is hidden; in both cases the regular set switches from
 * _curIndex to entry 3, and _curIndex then stores modeIndex for the next call.
 */
using UnityEngine;

public class BottomInfo : MonoBehaviour
{

    public GameObject[] equalizers;
    public GameObject[] homeEqualizers;


    private int _curIndex;

    public void SetMode(int modeIndex, bool isMain = false)
    {
        if (isMain)
        {
            homeEqualizers[_curIndex].SetActive(false);
            homeEqualizers[3].SetActive(true);
        }
        else
        {
            for (int i = 0; i < homeEqualizers.Length; ++i)
                homeEqualizers[i].SetActive(false);
        }

        equalizers[_curIndex].SetActive(false);
        equalizers[3].SetActive(true);


        _curIndex = modeIndex;
    }

}
