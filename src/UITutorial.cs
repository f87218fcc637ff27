/*
 * Walks the user through UI tutorial pages, advancing on each mouse release or Close. It ends when
 * the next page is the one named "Skin", which is never shown, or when OnSkinShop opens the shop.
 * Both endings hide and unregister the popup, restore the scroll bar area hidden in Start, and
 * mark the UI tutorial complete.
 */
using UnityEngine;

public class UITutorial : MonoBehaviour ,Popup
{
	public GameObject[] TutorialList;
	public GameObject scrollBarAread;

	public TextMesh[] text_Arr;

	public TextMesh goShop_text;

	int current_index;
	// Use this for initialization

	void Start () {
		PopupManager.I.AddPopup (this);
		scrollBarAread.SetActive (false);

		for (int i = 1; i < TutorialList.Length; i++) {
			TutorialList[i].AddComponent<FingerSpriteAnimation>();
		}

		for(int i=0; i<text_Arr.Length; i++)
		{
			// Text IDs run upward from 9101 by array index.
			text_Arr[i].text = MyGameInfo.I.GetText(9101+ i); 
		}

		goShop_text.text = MyGameInfo.I.GetText (9109);
	}

	void OnSkinShop(){
		DEBUG.Log ("OnSkinShop");
		gameObject.SetActive (false);
		PopupManager.I.RemovePopup (this);
		// Relies on objects named "MainInfo(Clone)" and "ChargePopup" being in the scene; it calls
		// OnShop(2) and then NextPage twice.
		GameObject.Find ("MainInfo(Clone)").GetComponent<MainInfo> ().OnShop (2);
		GameObject.Find ("ChargePopup").GetComponent<ChargePopup> ().NextPage ();
		GameObject.Find ("ChargePopup").GetComponent<ChargePopup> ().NextPage ();
		UserInfo.I.SetUITutorialComplete ();
		scrollBarAread.SetActive (true);
	}

	public void Close()
	{
		NextTotorial ();
	}

	void NextTotorial ()
	{
		// On the last page further advances do nothing, so the tutorial ends only through a "Skin"
		// page or OnSkinShop.
		if (current_index + 1 >= TutorialList.Length)
						return;
		EffectSound.Instance.PlayEffectSound (SOUND_INDEX.POPUP_CLOSE);
		TutorialList [current_index].SetActive (false);
		current_index++;
		
		if (TutorialList [current_index].name == "Skin") {
						gameObject.SetActive (false);
						PopupManager.I.RemovePopup (this);
			scrollBarAread.SetActive(true);
						UserInfo.I.SetUITutorialComplete ();
		} else {
						TutorialList [current_index].SetActive (true);
		}
	}
	// Update is called once per frame
	void Update () {
		if (Input.GetMouseButtonUp (0)) {
						NextTotorial ();
				}
	}
}
