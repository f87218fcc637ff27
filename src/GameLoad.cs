/*
 * Drives the loading screen shown before a game. Start sets up the song display and GameLoader,
 * picks a random tip, clears consumable items unless GetIsReadStart is true, and fills the versus
 * panel in multiplayer. Each frame, ViewLoadBar eases the shown value toward
 * gameLoader.loadingPercent, turns two half-circle sprites and a marker to match, and switches to
 * the game prefab once the value reaches 1. LoadStop freezes this loop and opens a popup.
 */
using UnityEngine;

public class GameLoad : MonoBehaviour {

	/// <summary>
	/// Together these add 50 percentage points over 5 seconds once the bar passes half, so the
	/// second half can fill on elapsed time alone.
	/// </summary>
	const float waitProgress = 50;
	const float waitTime = 5f;

	public GameLoader gameLoader;
	public TextMesh tip;

	public GameObject pointCircle;
	public GameObject[] circles;
	public TextMesh percentText;

	public Music music;
	public tk2dSprite musicSprite;

	private float radius;
	private float curPercent;
	private float viewPercent;
	private float targetPercent;
	private float progress;

	private float waitPercent;
	private float curTime;

	private bool isLoadStop = false;




	public tk2dSprite background_sprite;
	public GameObject multi;
	public tk2dSprite[] multi_falg_sprite;
	public tk2dSprite[] multi_tiers_sprite;
	public TextMesh[] multi_nicname;
	public TextMesh[] winpoint_text;

	private tk2dSprite[] cardSprites = new tk2dSprite[2];


	// Use this for initialization
	void Start () {

		MusicNoteData data = MyGameInfo.I.GetMusicNoteData ((int)BRIVONOR.Singleton<UserInfo>.I._musicinfoCurrPlay._lCurrPlayMusicNoteID);
		music.Init (new Vector3 (5, 73, 1), new Vector3 (1.33f, 1.33f, 1), data);

		gameLoader.Init ();

		int min = 0;
		int max = 0;

		MyGameInfo.I.GetTextIndex_Tip (out min, out max);

		// The int overload of Random.Range excludes its upper bound, so max + 1 lets the tip at
		// max be chosen.
		int index = Random.Range (min, max + 1);
		tip.text = MyGameInfo.I.GetText (index);

		if (!BRIVONOR.Singleton<ConsumableItemInfo>.I.GetIsReadStart ()) {
			BRIVONOR.Singleton<ConsumableItemInfo>.I.CleanItem ();
		}

		if(BRIVONOR.Singleton<UserInfo>.I._eCurrGameMode == GAME_MODE.MULTI)
		{
			SetMultiInfo();
			
			multi.SetActive(true);
		}
	}
	
	// Update is called once per frame
	void Update () {

		if(isLoadStop){
			return;
		}
		ViewLoadBar ();
	}

	void ViewLoadBar(){

		float percent = gameLoader.loadingPercent / 100.0f;

		// A new target restarts the easing from the value currently drawn, so the bar continues
		// from where it is instead of jumping.
		if (targetPercent != percent) {
			targetPercent = percent;
			curPercent = viewPercent;
			progress = 0.0f;
		}

		// This test reads the previous frame's viewPercent, so the prefab change happens on the
		// frame after the bar first shows 100%.
		if (viewPercent >= 1) {
			BGM.Instance.Stop();
			MainSystemManager.ChangePrefab (MainSystemManager.PREFAB_INDEX.GAME);
		} else if (viewPercent >= 0.5f) {
			// curTime is 0 only until the first frame past half, so the timer starts once. For
			// example, 2.5 s later waitPercent is 50 * 2.5 / 5 / 100 = 0.25.
			if(curTime == 0){
				curTime = Time.time;
			}
			waitPercent = waitProgress * (Time.time - curTime) / waitTime / 100.0f;
		} else {
			// Below half, progress grows by 0.01 per frame, so a new target is reached after 100
			// frames. From half onward only waitPercent advances the bar.
			progress += 0.01f;
		}
		
		viewPercent = Mathf.Lerp (curPercent, targetPercent, progress) + waitPercent;

		if (viewPercent < 0.5f) {
			// Each circle covers half of the bar. At 0.25 the first circle is turned -90 degrees;
			// past 0.5 it is hidden and the second circle turns, reaching -180 degrees at 1.
			circles [0].transform.eulerAngles = new Vector3 (0, 0, -180 * (viewPercent * 2.0f));			
		} else {
			circles[0].SetActive(false);
			circles [1].transform.eulerAngles = new Vector3 (0,0,-180 * (viewPercent - 0.5f) * 2.0f);
		}

		float angle = 360 * viewPercent;  
		// The marker moves on a circle of radius 155. It starts at the left (x = -155 at 0%),
		// passes the top at 25% and reaches the right at 50%.
		pointCircle.transform.localPosition = new Vector3 (-1.0f * 155 * Mathf.Cos (GetRadian (angle)), 155 * Mathf.Sin (GetRadian (angle)) , -5);
		percentText.text = (int)(viewPercent * 100f) + "%";
	}

	float GetRadian(float angle){

		return angle * Mathf.PI / 180f;
	}


	public void LoadStop(){
		isLoadStop = true;
		
		PopupManager.I.OpenPopup(65);
	}

	void SetMultiInfo()
	{
		background_sprite.SetSprite("game_loading_bg_1");
		
		multi_falg_sprite[0].SetSprite(BRIVONOR.Singleton<UserInfo>.I.nationName);
		multi_falg_sprite[1].SetSprite(BRIVONOR.Singleton<UserInfo>.I.enemyNationName);

		multi_tiers_sprite[0].SetSprite(BRIVONOR.Singleton<TiersInfo>.I.GetTires().ToString().ToLower());
		multi_tiers_sprite[1].SetSprite(BRIVONOR.Singleton<UserInfo>.I.enemyTiers);

		
		string playerNickName = BRIVONOR.Singleton<UserInfo>.I.GetNickName();
		// Names longer than 10 characters are cut to 10 and get "..". For example, a 12-character
		// name shows its first 10 characters plus "..".
		if(playerNickName.Length > 10)
		{
			playerNickName = playerNickName.Substring(0,10) + "..";
		}

		multi_nicname[0].text = playerNickName;
		
		string enemyNickName = BRIVONOR.Singleton<UserInfo>.I.enemyNickName;
		if(enemyNickName.Length > 10)
		{
			enemyNickName = enemyNickName.Substring(0,10) + "..";
		}

		multi_nicname[1].text = enemyNickName;

		winpoint_text[0].text = BRIVONOR.Singleton<UserInfo>.I.GetWinPoint().ToString() + " Win";

		winpoint_text[1].text = BRIVONOR.Singleton<UserInfo>.I.enemyWinPoint.ToString() + " Win";
	}
}
