/*
 * Shows the failure popup with retry and quit buttons. Init registers it with PopupManager and, in
 * multiplayer, leaves the room at once. Quitting returns to the album. Retry waits one second
 * behind a mask and then either reloads the game or, in multiplayer, returns to the album and
 * starts matching again.
 */
using UnityEngine;

public class FailPopup : MonoBehaviour,Popup 
{
	public TextMesh 		msgText;
	public GameObject		startAniObj;

	public GameObject _goPlayAgain;
	public GameObject _goQuit;
	
	public void Init()
	{
		gameObject.SetActive(true);
		msgText.text = MyGameInfo.I.GetText(1054);
		EffectSound.Instance.PlayEffectSound(SOUND_INDEX.RESULT_FAIL_LIGHT);
		EffectSound.Instance.PlayEffectSound(SOUND_INDEX.RESULT_LOSE);
		Defines.SetText( _goPlayAgain, MyGameInfo.I.GetText(1051));
		Defines.SetText( _goQuit, MyGameInfo.I.GetText(1053));

		if( BRIVONOR.Singleton<UserInfo>.I._eCurrGameMode == GAME_MODE.MULTI )
		{
			NativeCall_MultiPlay.Instance.leaveRoom();
		}

		PopupManager.I.AddPopup(this);
	}

	/// <summary>
	/// Closing the popup has the same effect as quitting to the album.
	/// </summary>
	public void Close()
	{
		OnOk();
	}
	
	void OnOk()
	{
		MainSystemManager.I.MoveScene(MainSystemManager.PREFAB_INDEX.ALBUM);
	}
	
	void OnRetry()
	{
		Debug.Log("[FailPopup.OnRetry]" );

		// Only single play spends a disc on retry; multiplayer retries skip the disc check.
		if( BRIVONOR.Singleton<UserInfo>.I._eCurrGameMode == GAME_MODE.SINGLE &&
		    !BRIVONOR.Singleton<UserInfo>.I.UseDisc() )
		{
			PopupManager.I.OpenPopup(POPUP.DISC_EMPTY_POPUP);
			return;
		}
		
		BGM.Instance.Play(BGM_INDEX.BASE);
		EffectSound.Instance.PlayEffectSound(SOUND_INDEX.GAME_START);
		EffectMgr.Instance.Wait(1.0f, StartAniOver);
		Mask.I.View ();
	}

	void StartAniOver()
	{
		Mask.I.Hide ();
		
		if( BRIVONOR.Singleton<UserInfo>.I._eCurrGameMode == GAME_MODE.MULTI )
		{
			MainSystemManager.I.MoveScene(MainSystemManager.PREFAB_INDEX.ALBUM);
			GameObject albumObj = GameObject.Find("Album(Clone)");
			Album album = albumObj.GetComponent<Album>();
			album.OnMultiPlay();
		}
		else
		{
			MainSystemManager.ChangePrefab(MainSystemManager.PREFAB_INDEX.GAMELOAD);
		}
	}
}
