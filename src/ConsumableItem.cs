/*
 * Sets up the pre-game consumable item panel for the life and perfect items: it shows names and
 * prices from shop data and gives each item a toggle that keeps its check object and the
 * ConsumableItemInfo.I flag in step. Start clears any earlier selection, preselects both items on
 * event builds, and hides the whole panel when the current chart belongs to music ID 1001. While
 * offline, both toggles only open the connection-failure popup.
 */
using UnityEngine;

public class ConsumableItem : MonoBehaviour {

	public GameObject item_life;
	public GameObject item_perfect;
	public TextMesh life_name_text;
	public TextMesh life_price_text;
	public TextMesh perfect_name_text;
	public TextMesh perfect_price_text;

	MusicNoteData current_music_note_data;
	// Use this for initialization
	void Start () {
		// Resets the shared selection first so choices from a previous play do not carry into this
		// one.
		ConsumableItemInfo.I.CleanItem ();

		ShopItemData life_item = GameDataManager.I.GetShopItemData ((int)ConsumableItemInfo.CONSUMABLE_ITEM_ID.LIFE);
		life_name_text.text = MyGameInfo.I.GetText (life_item.name_text_id);
		life_price_text.text = life_item.pay_cost.ToString();
		
		ShopItemData perfect_item = GameDataManager.I.GetShopItemData ((int)ConsumableItemInfo.CONSUMABLE_ITEM_ID.PERFECT);
		perfect_name_text.text = MyGameInfo.I.GetText (perfect_item.name_text_id);
		perfect_price_text.text = perfect_item.pay_cost.ToString();

		// Event builds start with both items shown and selected.
		if (UserInfo.I.isEventBuild) {
			item_life.SetActive (true);
			item_perfect.SetActive (true);
			ConsumableItemInfo.I.SetLife(true);
			ConsumableItemInfo.I.SetPerfect(true);

			current_music_note_data = MyGameInfo.I.GetMusicNoteData( UserInfo.I._musicinfoCurrPlay._lCurrPlayMusicNoteID);
			
			if(current_music_note_data.music_id == 1001)
			{
				gameObject.SetActive(false);
			}
		}else{
			current_music_note_data = MyGameInfo.I.GetMusicNoteData( UserInfo.I._musicinfoCurrPlay._lCurrPlayMusicNoteID);
			// Outside event builds, music 1001 hides the panel but still selects the life item, so
			// the flag stays set although its toggle is gone.
			if(current_music_note_data.music_id == 1001)
			{
				gameObject.SetActive(false);
				ConsumableItemInfo.I.SetLife(true);
			}

		}
	}


	public void OnItemLife(){
		if(!CheckOnline())
			return;

		EffectSound.Instance.PlayEffectSound(SOUND_INDEX.BUTTON_BASE);
		// The check object's activeSelf serves as the current state, and the object and the shared
		// flag are flipped together so they never disagree.
		if (item_life.activeSelf) {
			item_life.SetActive (false);
			ConsumableItemInfo.I.SetLife(false);
		} else {
			item_life.SetActive (true);
			ConsumableItemInfo.I.SetLife(true);
		}
	}


	void OnItemPerfect(){
		if(!CheckOnline())
			return;

		EffectSound.Instance.PlayEffectSound(SOUND_INDEX.BUTTON_BASE);
		if (item_perfect.activeSelf) {
			item_perfect.SetActive (false);
			ConsumableItemInfo.I.SetPerfect(false);
		} else {
			item_perfect.SetActive (true);
			ConsumableItemInfo.I.SetPerfect(true);
		}
	}
	bool CheckOnline ()
	{
		if( !CNetwork.I.IsOnline() )
		{
			PopupManager.I.OpenPopup( POPUP_ID.FAIL_CONNECT );
			return false;
		}
		return true;
	}


}
