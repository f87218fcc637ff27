/*
 * Runs the pre-game ready screen. Start localises the labels, reads the current song's note data
 * and shows a tutorial when its conditions hold. OnStart checks diamonds and discs and sends an
 * item request when an item is chosen. OnStartProcess spends a disc, counts the play, plays
 * sounds, and after one second switches to the game loading prefab. OnTap swaps the tabbed panels.
 * Song 1001 skips the disc check, disc use and start animation.
 */
using System;
using UnityEngine;

public class Ready : MonoBehaviour {

	public GameObject[] uies;
	public tk2dSlicedSprite[] tapSprites;
	public TextMesh[] tapTexts;

	public GameObject startAniObj;
	tk2dSprite auto;

	int curIndex;
	
	TextMesh speedText;

	int shopIndex;

	public TextMesh _textMusicInfo;
	public TextMesh _textMusicRank;
	public TextMesh _textMusicRecord;
	MusicNoteData music_note_data = null;

	public ReadyUITutorial readyUITutorial;
	public ConsumableItemTutorial consumableItemTutorial;


	void Start () {		
		NativeCall_GoogleAnalytics.Instance.SetScreen (NativeCall_GoogleAnalytics.SCREENTYPE.READ);

		_textMusicInfo.text = MyGameInfo.I.GetText (1006);
		_textMusicRank.text = MyGameInfo.I.GetText (1007);
		_textMusicRecord.text = MyGameInfo.I.GetText (1008);

		music_note_data = MyGameInfo.I.GetMusicNoteData((int)BRIVONOR.Singleton<UserInfo>.I._musicinfoCurrPlay._lCurrPlayMusicNoteID);

		ShowReadyUITutorial();
		ShowItemUITutorial();

	}
	
	void OnStart()
	{
		// Song 1001 starts at once, with no item, diamond or disc check.
		if(music_note_data.music_id == 1001)
		{
			OnStartProcess();
			return;
		}


		//아이템이 선택되어있을때
		if(BRIVONOR.Singleton<ConsumableItemInfo>.I.GetIsItem())
		{
			string itemID = BRIVONOR.Singleton<ConsumableItemInfo>.I.GetUseItemID();
			int price = BRIVONOR.Singleton<ConsumableItemInfo>.I.GetPrice();
			//아이템가격보다 가진 다이아가 적을때
			if(BRIVONOR.Singleton<UserInfo>.I.GetDiamond() < price)
			{
				PopupManager.I.OpenPopup(66);
				return;
			}
			//CD가 없을때
			if(BRIVONOR.Singleton<UserInfo>.I.GetDisc() < 1)
			{
				PopupManager.I.OpenPopup(67);
				return;
			}

			// When an item is chosen, OnStart ends after sending this request and does not call
			// OnStartProcess itself.
			SendEventUseItem();
			CNetwork.I.ReqConsumableItem(BRIVONOR.Singleton<UserInfo>.I.GetAccountID(), itemID);
			
		}
		else if(BRIVONOR.Singleton<UserInfo>.I.GetDisc() < 1)
		{
			PopupManager.I.OpenPopup(67);
			return;
		}
		else
		{
			OnStartProcess();
		}
	}

	public void OnStartProcess()
	{
		// Re-reads the note data from the current play ID rather than relying on the value Start
		// stored.
		music_note_data = MyGameInfo.I.GetMusicNoteData((int)BRIVONOR.Singleton<UserInfo>.I._musicinfoCurrPlay._lCurrPlayMusicNoteID);
		MusicInfo musicInfo = BRIVONOR.Singleton<UserInfo>.I.GetMusicInfo(music_note_data.music_id);

		NativeCall_GoogleAnalytics.Instance.SetEventStartGame(musicInfo.GetTitle(), music_note_data.key_type.ToString(), music_note_data.note_level);

		if (musicInfo.GetMusicID() != 1001) {
			
				BRIVONOR.Singleton<UserInfo>.I.UseDisc ();
			
		}

		// The count is incremented and stored before it is read back for submission, so GameCenter
		// receives the new total.
		BRIVONOR.Singleton<UserInfo>.I.SetTotalPlay (BRIVONOR.Singleton<UserInfo>.I.GetTotalPlay () + 1);
		NativeCall_GameCenter.Instance.SubmitScoreTotalPlay (BRIVONOR.Singleton<UserInfo>.I.GetTotalPlay ());
		BGM.Instance.Play (BGM_INDEX.BASE);
		EffectSound.Instance.PlayEffectSound (SOUND_INDEX.GAME_START);
		// Looks up the main info object by its instance name, so an object named "MainInfo(Clone)"
		// must exist for Refresh to run.
		GameObject.Find ("MainInfo(Clone)").GetComponent<MainInfo> ().Refresh ();
		if (musicInfo.GetMusicID () != 1001) {
			startAniObj.SetActive (true);
		}
		// StartAniOver hides the mask and switches to GAMELOAD after one second, whether or not
		// the start animation was shown.
		EffectMgr.Instance.Wait(1.0f, StartAniOver);
		Mask.I.View ();
	}

	private void SendEventUseItem()
	{
		if(BRIVONOR.Singleton<ConsumableItemInfo>.I.GetIsLIfe())
		{
			NativeCall_GoogleAnalytics.Instance.SetEventConsumableLife();
		}

		if(BRIVONOR.Singleton<ConsumableItemInfo>.I.GetIsPerfect())
		{
			NativeCall_GoogleAnalytics.Instance.SetEventConsumablePerfect();
		}
	}

	void StartAniOver(){
		Mask.I.Hide ();
		MainSystemManager.ChangePrefab (MainSystemManager.PREFAB_INDEX.GAMELOAD);
	}

	void OnGUI(){
	}

	void OnTap(int index){
		EffectSound.Instance.PlayEffectSound (SOUND_INDEX.BUTTON_BASE);

		// Tapping the active tab only plays the click sound. Because curIndex starts at 0, the
		// first panel is treated as shown initially.
		if (curIndex == index) {
			return;
		}

		uies [curIndex].gameObject.SetActive (false);
		uies [index].gameObject.SetActive (true);
		
		tapSprites [curIndex].SetSprite ("btn_diagonal_off");
		tapSprites [index].SetSprite ("btn_diagonal_on");
		// The previous tab's text turns light blue and the selected tab's text turns white.
		tapTexts [curIndex].color = new Color (0, 0.8f, 1.0f ,1);
		tapTexts [index].color = new Color (1.0f, 1.0f, 1.0f , 1);
		
		curIndex = index;

	}

	void ShowReadyUITutorial()
	{
		int turn = 1;
		string songID = "1001";

		// The ready tutorial appears only on unlock turn 1 for song 1001 while it is incomplete.
		// The item tutorial below uses turn 2 and song 1243.
		if(BRIVONOR.Singleton<UserInfo>.I.GetReadyUITutorialComplete() == false && BRIVONOR.Singleton<UserInfo>.I.GetUnlockTurn() == turn && music_note_data.music_id == System.Convert.ToInt32(songID))
		{
			readyUITutorial.Init();
		}
	}

	void ShowItemUITutorial()
	{
		int turn = 2;
		string songID = "1243";

		if(BRIVONOR.Singleton<UserInfo>.I.GetItemUITutorialComplete() == false && BRIVONOR.Singleton<UserInfo>.I.GetUnlockTurn() == turn && music_note_data.music_id == System.Convert.ToInt32(songID))
		{
			consumableItemTutorial.Init();
		}
	}
}
