/*
 * Popup that previews a song and either offers it for diamonds or announces a chart unlock. Init
 * registers it with PopupManager, hides every section, and loads the art and the 4-key easy chart
 * into the Music preview. It then shows either the unlock text and OK button, or the preview info
 * and buy button. OnBuyMusic checks connection and balance before opening purchase popup 19 with
 * the price and song. OnOK and OnClose both call the stored close handler before removing the
 * popup.
 */
using UnityEngine;

public class PopupBuyMusic : MonoBehaviour, Popup
{
    public tk2dBaseSprite _spriteAlbum;
    public Music music;

	public TextMesh _textMusicInfo;
	public TextMesh _textBPM;
	public TextMesh _textBuy;
	public TextMesh _textPrice;
	public TextMesh _textPreview;
    
    MusicInfo _music_info;
    
    public GameObject _goPreviewInfo;
    public GameObject _goButtonBuy;
    public GameObject _goUnlockInfo;
    public GameObject _goButtonOK;
    
    DelegateHandler _popupCloseHandler;

    void Awake()
    {
        DEBUG.Log("[PopupBuyMusic.Awake]");

        // Fixed labels are set once here; Init fills only the song-specific parts.
        _textBPM.text = MyGameInfo.I.GetText(1010);

        Defines.SetText(_goButtonOK, MyGameInfo.I.GetText(1009));
    }

    void Start()
    {
        DEBUG.Log("[PopupBuyMusic.Start]");
    }
    
    public void Close()
    {
        OnClose();
    }

    public void Init(MusicInfo music_info,
                     bool bUnlockMusic = false,
                     DelegateHandler popupCloseHandler = null)
    {
        // Registration comes first, so even the early returns below leave the popup registered and
        // visible.
        PopupManager.I.AddPopup(this);

        _popupCloseHandler = popupCloseHandler;

        _goPreviewInfo.SetActive(false);
        _goButtonBuy.SetActive(false);
        _goUnlockInfo.SetActive(false);
        _goButtonOK.SetActive(false);
        
        _music_info = music_info;
        
        gameObject.SetActive(true);

        _spriteAlbum.SetSprite(music_info.GetFileName());
        // The preview always uses the song's 4-key easy chart, whichever chart is being unlocked.
        music.Init( new Vector3( -10.5f, -1f, -1f ),
                    new Vector3( 0.6f, 0.6f, 1 ),
                    music_info.GetMusicNoteData( KEY_TYPE._4KEY,
                    DIFFICULTY_TYPE.EASY ),
                    null );

		_textPreview.text = MyGameInfo.I.GetText(1065);

                        
        // In unlock mode the message depends on the key_type of the first unlocked chart: 3, 4 and
        // 5 each have their own text ID, and any other value gives an empty message.
        if ( bUnlockMusic )
        {
            _goUnlockInfo.SetActive(true);
            _goButtonOK.SetActive(true);

            // An empty list returns before the price line below, so the price text keeps whatever
            // it held before.
            if ( UserInfo.I._list_music_note_dataUnlock.Count < 1 )
            {
                DEBUG.LogError("[MusicNoteData is failed.]");
                bUnlockMusic = false;
                return;
            }

            MusicNoteData music_note_data = UserInfo.I._list_music_note_dataUnlock[0];
            if ( music_note_data == null )
                return;

            switch ( music_note_data.key_type )
            {
                case 3: Defines.SetText(_goUnlockInfo, MyGameInfo.I.GetText(1067)); break;
                case 4: Defines.SetText(_goUnlockInfo, MyGameInfo.I.GetText(1068)); break;
                case 5: Defines.SetText(_goUnlockInfo, MyGameInfo.I.GetText(1070)); break;
                default:
                        Defines.SetText(_goUnlockInfo, string.Empty); break;
            }
        }
        else
        {
			_textMusicInfo.text = MyGameInfo.I.GetText( 1066 );
            _goPreviewInfo.SetActive(true);
            _goButtonBuy.SetActive(true);
        }
        
        _textPrice.text = Defines.GetStringCommaNum(music_info.GetPrice());
    }

    void Update()
    {
    }
    
    void OnBuyMusic()
    {
        DEBUG.Log("[OnBuyMusic:{0}]",_music_info.GetTitle());

        // Checks run in order: offline opens popup 77, a balance below the price opens popup 66,
        // and a balance equal to the price passes.
        if ( false == CNetwork.I.IsOnline() )
        {
            PopupManager.I.OpenPopup(77);
            return;
        }

        if ( UserInfo.I.GetDiamond() < _music_info.GetPrice() )
        {
            PopupManager.I.OpenPopup(66);
            return;
        }

        PopupManager.I.OpenPopup(19, _music_info.GetPrice(), null, _music_info);
    }

    public void OnPreview()
    {
        DEBUG.Log("[OnPreview]");
    }
    
    /// <summary>
    /// OK leaves the popup without the BGM restore that OnClose does.
    /// </summary>
    public void OnOK()
    {
        DEBUG.Log("[OnOK]");

        if ( _popupCloseHandler != null )
            _popupCloseHandler();

        PopupManager.I.RemovePopup(this);
        gameObject.SetActive(false);
    }
    
    public void OnClose()
    {
        // Base BGM resumes only when a preview was playing.
        if ( BGM.Instance.CheckPrelistening() )
            BGM.Instance.Play(BGM_INDEX.BASE);

        if ( _popupCloseHandler != null )
            _popupCloseHandler();

        PopupManager.I.RemovePopup(this);
        gameObject.SetActive(false);
    }
}
