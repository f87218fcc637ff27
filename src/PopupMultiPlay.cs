/*
 * Popup for choosing a multiplayer difficulty and starting matchmaking. Start fills the labels and
 * the player's tier, nickname and exp bar. Init registers the popup, and Refresh shows the entry
 * cost as 1 disc or 2 diamonds depending on UserInfo.I.MultiPlayIsDisc. StartMultiPlay holds
 * touchLock while it checks connection, nickname and balance. On success, ShowMultiPlayUI sets the
 * match group, starts a quick game and releases the lock.
 */
using System.Collections;
using UnityEngine;

public class PopupMultiPlay : MonoBehaviour, Popup
{
	DelegateHandler _popupCloseHandler;

	public GameObject touchLock;

	public tk2dSprite[] cost_sprite;
	public TextMesh[] cost_text;
	public TextMesh title_text;
	public TextMesh[] difficulty_text;

	public GameObject[] diskEffect;

	public tk2dSprite tiers_sprits;
	public TextMesh nicname_text;
	public TextMesh exp_text;
	
	public tk2dSlicedSprite bar;


	/// <summary>
	/// These costs are only displayed; the diamond check in StartMultiPlay compares against a
	/// literal 2.
	/// </summary>
	int costPay_disc = 1;

	int costPay_dia = 2;

	// Use this for initialization
	void Start () {

		title_text.text = MyGameInfo.I.GetText( 1098 );
		difficulty_text [0].text = MyGameInfo.I.GetText (1099);
		difficulty_text [1].text = MyGameInfo.I.GetText (1100);
		difficulty_text [2].text = MyGameInfo.I.GetText (1101);
		
		// The tier enum's name, lowercased, is used as the sprite name.
		tiers_sprits.SetSprite (TiersInfo.I.GetTires().ToString().ToLower());
		
		string nicName = UserInfo.I.GetNickName ();
		
		// Names longer than 9 characters are cut to 9 plus "..", e.g. a 12-character name shows
		// its first 9 then "..".
		if (nicName.Length > 9) 
			nicName = nicName.Substring (0,9) + "..";
		
		nicname_text.text = nicName;
		
		exp_text.text = TiersInfo.I.GetTiersExp ().ToString ();
		
		float barValue = TiersInfo.I.GetBarSize ();
		
		// Bar width is capped at 200 units.
		if (barValue > 200)
			barValue = 200;
		
		bar.dimensions = new Vector2 (barValue,bar.dimensions.y);
		
	}

	public void Init( DelegateHandler popupCloseHandler = null )
	{
		PopupManager.I.AddPopup(this);
		
		_popupCloseHandler = popupCloseHandler;
		
		Refresh(); 
		
		gameObject.SetActive(true);
	}

	void Refresh ()
	{
		if (UserInfo.I.MultiPlayIsDisc ()) {
						for (int i = 0; i < cost_sprite.Length; i++) {
								cost_sprite [i].SetSprite ("disk");
								cost_text [i].text = costPay_disc.ToString ();
						}
				} else {
						for (int i = 0; i < cost_sprite.Length; i++) {
								cost_sprite [i].SetSprite ("money_dia_50px");
								cost_text [i].text = costPay_dia.ToString();
						}
				}
	}


	void StartMultiPlay (int index)
	{
		// Locked on entry; every failing check releases the lock before returning, and success
		// releases it at the end of the coroutine.
		touchLock.SetActive (true);
		if (CNetwork.I.IsOnline () == false) {
			PopupManager.I.OpenPopup (POPUP_ID.FAIL_CONNECT);
			touchLock.SetActive (false);
			return;
		}
		
		if (CNetwork.I._strNickName == string.Empty || CNetwork.I._strNickName == null) {
			PopupManager.I.OpenPopup (85);
			touchLock.SetActive (false);
			return;
		}

				

		if (UserInfo.I.MultiPlayIsDisc ()) {
			// Disc mode needs at least one disc; diamond mode needs at least two diamonds.
			if (UserInfo.I.GetDisc () <= 0) {
				PopupManager.I.OpenPopup (67);
				touchLock.SetActive (false);
				return;
			}
		} else {
			if (UserInfo.I.GetDiamond() < 2) {
				PopupManager.I.OpenPopup (66);
				touchLock.SetActive (false);
				return;
			}
		}

		StartCoroutine (ShowMultiPlayUI (index));
		
		
	}
	
	IEnumerator ShowMultiPlayUI ( int index)
	{
		// Disc mode shows the chosen slot's disk effect for one second before matchmaking; diamond
		// mode only plays the button sound.
		if (UserInfo.I.MultiPlayIsDisc ()) {
			diskEffect [index].SetActive (true);
			EffectSound.Instance.PlayEffectSound (SOUND_INDEX.GAME_START);
			yield return new WaitForSeconds (1f);
			diskEffect[index].SetActive (false);
		} else {
			EffectSound.Instance.PlayEffectSound (SOUND_INDEX.BUTTON_BASE);
		}
		// Index 0 is easy, 1 is normal, and any other value is hard.
		if (index == 0) {
			NativeCall_MultiPlay.Instance.SetMatchGroup (NativeCall_MultiPlay.MATCHGROUP.EASY);
		} else if (index == 1) {
			NativeCall_MultiPlay.Instance.SetMatchGroup (NativeCall_MultiPlay.MATCHGROUP.NORMAL);
		} else {
			NativeCall_MultiPlay.Instance.SetMatchGroup (NativeCall_MultiPlay.MATCHGROUP.HARD);
		}
		
		NativeCall_MultiPlay.Instance.startQuickGame ();
		Indicator.Instance.SetIndicatorTime (30);
		Indicator.Instance.Show (true);
		touchLock.SetActive (false);
	}



	public void Close()
	{
		OnClose();
	}
	
	public void OnClose()
	{
		if ( _popupCloseHandler != null )
			_popupCloseHandler();
		EffectSound.Instance.PlayEffectSound(SOUND_INDEX.POPUP_CLOSE);
		PopupManager.I.RemovePopup(this);
		gameObject.SetActive(false);	
	}
	// Update is called once per frame
	void Update () {
	
	}
}
