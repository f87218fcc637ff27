/*
 * Steps through tutorial panels as a popup. Init registers the popup, adds a finger animation to
 * every panel except the first, and fills the texts from consecutive text IDs, with a line break
 * after each period. Each mouse release or Close advances one panel; after the last panel the
 * tutorial is marked complete and the popup hides.
 */
using UnityEngine;

public class ReadyUITutorial : MonoBehaviour , Popup{
	public GameObject[] TutorialList;
	public TextMesh[] text_List;
	int current_index = 0;

	public void Init()
	{
		PopupManager.I.AddPopup (this);
		
		for(int i = 1 ; i < TutorialList.Length ; i++)
		{
			  TutorialList[i].AddComponent<FingerSpriteAnimation> ();
		}

		for(int i = 0 ; i < text_List.Length ; i++)
		{
			  text_List[i].text = MyGameInfo.I.GetText (9110 + i).Replace(".", ".\n");
		}
		
		gameObject.SetActive(true);
		
	}

	public void Close()
	{
		NextTutorial ();
	}

	void NextTutorial()
	{
		EffectSound.Instance.PlayEffectSound(SOUND_INDEX.POPUP_CLOSE);
		
		if(current_index + 1 >= TutorialList.Length)
		{
			BRIVONOR.Singleton<UserInfo>.I.SetReadyUITutorialComplete();
			PopupManager.I.RemovePopup (this);
			gameObject.SetActive(false);
		}else
		{
			TutorialList[current_index].SetActive(false);
			
			current_index ++;
			TutorialList[current_index].SetActive(true);
		}
	}

	// Update is called once per frame
	void Update () {
		if(Input.GetMouseButtonUp(0))
		{
			NextTutorial();
		}
	}
}
