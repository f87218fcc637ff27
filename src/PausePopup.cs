/*
 * Drives the pause popup. It registers with PopupManager when enabled, fills localized labels on
 * start, and lets the player change note speed between 1 and 10. From there it resumes, quits to
 * the album, or spends a disc to replay. Quit and replay both stop play and wait for every note to
 * be removed before leaving. Replay adds a start animation, and StartAniOver runs after a
 * one-second wait to load the game again.
 */
using UnityEngine;
using System.Collections;
using BRIVONOR;

public class PausePopup : MonoBehaviour, Popup 
{
	public TextMesh speedText;
    public TextMesh syncText;
    public NoteGame noteGame;
    public NoteController noteController;
    public GameObject startAniObj;

    /// <summary>
    /// Set only by OnPlayAgain; it chooses the replay branch in GameEnd.
    /// </summary>
    private bool _bPlayAgain = false;

    public TextMesh _textTitle;
    public TextMesh _textContent;
    public GameObject _goNoteSpeed;
    public GameObject _goBtnPlayAgain;
    public GameObject _goBtnResume;
    public GameObject _goBtnQuit;

    private void OnEnable() {
        // The matching RemovePopup is in OnResume.
        PopupManager.I.AddPopup(this);
    }

	// Use this for initialization
	void Start () {

        _textTitle.text = MyGameInfo.I.GetText((int)TEXTID.PAUSE_TITLE);
        _textContent.text = MyGameInfo.I.GetText((int)TEXTID.PAUSE_CONTENTS);
        speedText.text = string.Format( "X {0}", Singleton<UserInfo>.I.GetGameSpeed() );

        Defines.SetText(_goNoteSpeed, MyGameInfo.I.GetText((int)TEXTID.PAUSE_NOTE_SPEED), null);
        Defines.SetText(_goBtnPlayAgain, MyGameInfo.I.GetText((int)TEXTID.PAUSE_BTN_PLAYAGAIN), null);
        Defines.SetText(_goBtnResume, MyGameInfo.I.GetText((int)TEXTID.PAUSE_BTN_RESUME), null);
        Defines.SetText(_goBtnQuit, MyGameInfo.I.GetText((int)TEXTID.PAUSE_BTN_QUIT), null);
	}

    public void Close() {
        OnResume();
    }

    // 0 감소, 그 외 증가
    void OnSpeed( int index )
    {
        int speed = Singleton<UserInfo>.I.GetGameSpeed();
        if ( index == 0 ) {
            if ( speed > 1 ) {
                speed -= 1;
                Singleton<UserInfo>.I.SetGameSpeed ( speed );
            }
        } else if ( speed < 10 ) {
            speed += 1;
            Singleton<UserInfo>.I.SetGameSpeed ( speed );
        }

        speedText.text = string.Format( "X {0}", Singleton<UserInfo>.I.GetGameSpeed() );
    }

    void OnQuit()
    {
        StartCoroutine (GameEnd ());
    }

    private void OnResume()
    {
        // Applies any speed change made while paused before the game becomes ready again.
        noteGame._noteController.PlaySpeed = Singleton<UserInfo>.I.GetGameSpeed();
        gameObject.SetActive( false );
        noteGame.SetReadyStatus( true );
        MyGameInfo.Save();
        PopupManager.I.RemovePopup(this);
    }

    public void OnPlayAgain()
    {
        // Without a disc, the error popup opens and the game stays paused.
        if ( !Singleton<UserInfo>.I.UseDisc() ) {
            PopupManager.I.OpenPopup((int)POPUP.DISC_EMPTY_POPUP, new object[0]);
            return;
        }

        _bPlayAgain = true;
        StartCoroutine (GameEnd ());
    }

    void StartAniOver(){
        // Runs after the one-second wait started in GameEnd; it hides the mask shown there and
        // loads the game scene.
        Mask.I.Hide ();
        noteGame.Release();

        MainSystemManager.ChangePrefab(MainSystemManager.PREFAB_INDEX.GAMELOAD);
    }

    private IEnumerator GameEnd()
    {
        noteController.EndPlay();

        // Waits until every note is removed before choosing the next scene.
        yield return StartCoroutine(noteController.RemoveNoteAll());

        if (_bPlayAgain) {            
            BGM.Instance.Play( BGM_INDEX.BASE );
            EffectSound.Instance.PlayEffectSound( SOUND_INDEX.GAME_START );
            startAniObj.SetActive(true);
            EffectMgr.Instance.Wait ( 1f , StartAniOver );
            Mask.I.View ();
        }
        else{
            noteGame.Release();    
            MainSystemManager.I.MoveScene(MainSystemManager.PREFAB_INDEX.ALBUM);
        }
    }
}
