/*
 * Steps through the item tutorial pages. Init registers it as a popup, fills the page texts and
 * shows it. Each mouse release or Close hides the current page and shows the next; after the last
 * page it marks the item tutorial complete and closes.
 */
using UnityEngine;

public class ConsumableItemTutorial : MonoBehaviour,Popup {

	public GameObject[] TutorialList;
	public TextMesh[] text_List;
	
	int current_index;
	
	public void Init()
	{
		PopupManager.I.AddPopup (this);

		// Pages from index 1 onward get the blinking finger; page 0 does not.
		for (int i = 1; i < TutorialList.Length; i++) {
			TutorialList[i].AddComponent<FingerSpriteAnimation>();
		}

		for(int i=0; i<text_List.Length; i++)
		{
			// Text IDs run upward from 9119 by array index, with each period turned into a line
			// break.
			text_List[i].text = MyGameInfo.I.GetText(9119 + i ).Replace(".","\n");
		}
		gameObject.SetActive (true);
		
	}

	public void Close()
	{
		NextTutorial ();
	}

	void NextTutorial ()
	{
		EffectSound.Instance.PlayEffectSound (SOUND_INDEX.POPUP_CLOSE);

		// With three pages, for example, the index goes 0 to 1 to 2, and the next step from 2
		// finishes the tutorial.
		if (current_index + 1 >= TutorialList.Length) {
			UserInfo.I.SetItemUITutorialComplete();
			PopupManager.I.RemovePopup (this);
			gameObject.SetActive (false);
			return;
		} 
		
		TutorialList [current_index].SetActive (false);
		current_index++;
		
		TutorialList [current_index].SetActive (true);
		
		
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetMouseButtonUp (0)) {
			NextTutorial ();
		}
	}
}
