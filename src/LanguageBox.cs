/*
 * Builds a scrollable language list at Start by cloning the selectBox row eight times, each row
 * with two LanguageButtons, giving indices 0 to 15. Index plus one is the LANGUAGE value. Update
 * slides the scroll bar with the content, and OnTap opens the reload popup for a different
 * language.
 */
using UnityEngine;
using System.Collections.Generic;

public class LanguageBox : MonoBehaviour
{
	public GameObject selectBox;
    public tk2dUIScrollableArea scrollArea;
	private int _curIndex;

    public GameObject scrollBar;

	List<LanguageButton> boxList = new List<LanguageButton>();
    
    void Start()
    {
        // Rows sit 91 units apart, from y 91 down to -546. The content length counts rows past the
        // first three: (8 - 3) * 91 = 455.
        int Length = 8;

        //스크롤창 세팅
        scrollArea.ContentLength = (Length - 3) * 91;

		for(int i=0 ; i< Length; ++i)
		{
			GameObject go = Instantiate(selectBox) as GameObject;
			go.transform.parent = selectBox.transform.parent;
			go.transform.localPosition = new Vector3(0, (float)(91 - 91 * i),-1);
			go.SetActive(true);

			LanguageButton button0 = go.transform.FindChild("LanguageButton0").GetComponent<LanguageButton>();
            LanguageButton button1 = go.transform.FindChild("LanguageButton1").GetComponent<LanguageButton>();

            button0.Init(2 * i);
			boxList.Add(button0);

            if (2 * i + 1 < 16)
            {
                button1.Init(2 * i + 1);
                boxList.Add(button1);
            }
            else
            {
                button1.gameObject.SetActive(false);
            }
		}		

		// Reverses the plus-one mapping to light the current language's button.
		_curIndex = (int)BRIVONOR.Singleton<UserInfo>.I.GetLanguage() - 1;
		boxList[_curIndex].SetOn();
	}

	void Update()
	{
        //업데이트하면서 게이지바 이동
        float percent = scrollArea.contentContainer.transform.localPosition.y / scrollArea.ContentLength;
        // A scroll fraction of 0 puts the bar at x 103, and a fraction of 1 puts it at x -103.
        scrollBar.transform.localPosition = new Vector3(103 - 206 * percent, 0, -1);
    }

	void OnTap(int iIndex)
	{
        EffectSound.Instance.PlayEffectSound(SOUND_INDEX.BUTTON_BASE);
        
		LANGUAGE language = LANGUAGE.NONE;
		language = (LANGUAGE)(iIndex + 1);

		if (language == BRIVONOR.Singleton<UserInfo>.I.GetLanguage() || language == LANGUAGE.NONE)
			return;

		PopupManager.I.OpenPopup(POPUP_TYPE.POPUP_RELOAD, (int)language);
	}
}
