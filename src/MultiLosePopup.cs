/*
 * Shows the multiplayer loss popup and routes the player back to the album scene. Init fills the
 * labels and registers the popup with the popup manager, and retry also starts multiplayer from
 * the album. GameEnd clears notes at most once, then either restarts through a timed start
 * animation or returns to the album.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

public class MultiLosePopup : MonoBehaviour, Popup{
	public NoteController noteController;

	public TextMesh msgText;
	public GameObject startAniObj;

	public GameObject _goPlayAgain;
	public GameObject _goQuit;

	private bool _bPlayAgain = false;
	private bool _isGameStart = false;
	private bool _isRemoveNote = false;

	public void Init(bool isGameStart){
		gameObject.SetActive(true);

		msgText.text = MyGameInfo.I.GetText(1058);
		EffectSound.Instance.PlayEffectSound(SOUND_INDEX.RESULT_LOSE);

		Defines.SetText( _goPlayAgain , MyGameInfo.I.GetText(1051));
		Defines.SetText( _goQuit , MyGameInfo.I.GetText(1053));

		PopupManager.I.AddPopup(this);
		// Recorded so that GameEnd removes notes only when a game was actually running.
		_isGameStart = isGameStart;
	}

	public void Close(){
		OnOk();
	}

	void OnOk(){
		MainSystemManager.I.MoveScene(MainSystemManager.PREFAB_INDEX.ALBUM);
	}

	void OnRetry(){
		MainSystemManager.I.MoveScene(MainSystemManager.PREFAB_INDEX.ALBUM);

		// The album is found by its instantiated clone name, so this depends on MoveScene having
		// already created it.
		GameObject albumObj = GameObject.Find("Album(Clone)");
		Album album = albumObj.GetComponent<Album>();
		
		album.OnMultiPlay();
	}

	IEnumerator GameEnd()
	{

		if (_isGameStart && !_isRemoveNote) {
			yield return StartCoroutine(noteController.RemoveNoteAll());
			// Set so that a repeated GameEnd does not remove the notes twice.
			_isRemoveNote = true;
		}
		
		if(_bPlayAgain)
		{
			BGM.Instance.Play(BGM_INDEX.BASE);
			EffectSound.Instance.PlayEffectSound(SOUND_INDEX.GAME_START);

			startAniObj.SetActive(true);
			EffectMgr.Instance.Wait(1.0f , StartAniOver);

			Mask.I.View();
		}
		else{
			MainSystemManager.I.MoveScene(MainSystemManager.PREFAB_INDEX.ALBUM);
		}
	}

	void StartAniOver(){
		Mask.I.Hide();

		NativeCall_MultiPlay.Instance.startQuickGame();
		Indicator.Instance.Show(true);
	}
}
