/*
 * Shows one song tile in an album list: album art, the new, buy and lock badges, the best-score
 * grade, the level text and an unlock effect. SettingAlbum is the entry point: it stores the
 * MusicInfo and the key and difficulty, then sets the sprite and calls Refresh, which reads all
 * three. Refresh and SetGrade query UserInfo.I for purchases, unlock turn and best score. Refresh
 * also reads the shared unlock-effect flags on UserInfo.I, and a tile that shows the effect clears
 * _bUnlockEffect, so tiles refreshed after it skip the effect. SetTitle is called on its own and
 * shortens long titles with the static byte-weighted trim.
 */
using UnityEngine;
using UnityEngine.UI;

public class AlbumSongBox : MonoBehaviour
{
	public tk2dSprite sprite;
    public tk2dBaseSprite maskSprite;
    public tk2dSprite sprGrade;
    public Text _textMusicLevel;
	public Text _songTitle;
	public MusicInfo _music_info;
	public KEY_TYPE _eKeyType;
    public DIFFICULTY_TYPE _eDifficultyType;

	public GameObject _goNew;
	public GameObject _goLock;
	public GameObject _goBuy;
	public GameObject _goEffectUnlock;
    
    public bool isComplete { get; set; }
    public int[] grade { get; set; }

	void Awake()
	{
		// Cleared at creation so a tile shows no level until SetMusicLevel runs.
		_textMusicLevel.text = string.Empty;
	}
	
	void Start () {
	}
	
	public void SettingAlbum(MusicInfo music_info, KEY_TYPE eKeyType, DIFFICULTY_TYPE eDifficultyType)
	{
        _goNew.SetActive( false );
        _goLock.SetActive( false );
        _goBuy.SetActive( false );
		
        _music_info = music_info;
		
        // Key and difficulty are stored before Refresh because Refresh, SetGrade and SetMusicLevel
        // all look up the chart with them.
        SetKeyDifficulty( eKeyType, eDifficultyType );
        SetSprite();
        Refresh();
	}

	public void SetMessageIndex(int index)
	{
		GetComponent<tk2dButton>().messageIndex = index;
	}

	void SetSprite()
	{
        // The song's file_name is used directly as the sprite name; position and the 0.61 scale
        // are fixed for every tile.
        sprite.SetSprite( _music_info._music_data.file_name );
        
        sprite.transform.localPosition = new Vector3( 0f, 0f, -1f );
        sprite.scale = new Vector3( 0.61F, 0.61F, 1f );
    }

    // 곡의 키와 난이도가 변경되었을 때 호출됨.
    public void SetKeyDifficulty( KEY_TYPE eCurrKeyType, DIFFICULTY_TYPE eCurrDifficultyType )
    {
        _eKeyType = eCurrKeyType;
        _eDifficultyType = eCurrDifficultyType;
    }

	public void Refresh()
	{
        // All four overlays start hidden so a reused tile does not keep badges from its previous
        // song.
        _goNew.SetActive( false );
        _goBuy.SetActive( false );
        _goLock.SetActive( false );
        _goEffectUnlock.SetActive( false );
        
        if ( _music_info.IsNew() )
            _goNew.SetActive( true );

        // Paid songs show the buy badge until bought and never get the lock badge. Free songs are
        // locked while the user's unlock turn is below the chart's unlock_turn, e.g. turn 3
        // against unlock_turn 5 shows the lock.
        if ( _music_info.IsPayCost() )
        {
            if ( false == UserInfo.I.IsBuyedMusic( _music_info.GetMusicID() ) )
                _goBuy.SetActive( true );
        }
        else
        {
            MusicNoteData music_note_data = _music_info.GetMusicNoteData( _eKeyType, _eDifficultyType );
            // A song with no chart for this key/difficulty still clears its grade and level.
            if ( music_note_data == null )
            {
                SetGrade();
                SetMusicLevel();
                return;
            }

            if ( UserInfo.I.GetUnlockTurn() < music_note_data.unlock_turn )
                _goLock.SetActive( true );
        }
        
        SetGrade();
        SetMusicLevel();

        // The effect fires in two ways: the bought music ID matches this song, which clears both
        // the flag and the ID, or this chart's id is in the unlock list, which clears only the
        // flag and keeps the list.
        if ( UserInfo.I._bUnlockEffect )
        {
            if ( UserInfo.I._iBuyedMusicID != 0
                && UserInfo.I._iBuyedMusicID == _music_info.GetMusicID() )
            {
                DEBUG.Log( "[Unlock Effect:{0}]", _music_info.GetTitle() );
                _goEffectUnlock.SetActive( true );
                UserInfo.I._bUnlockEffect = false;
                UserInfo.I._iBuyedMusicID = 0;
            }
			
            if ( UserInfo.I._list_music_note_dataUnlock.Count >= 1 )
            {
				// The earlier lookup is scoped to the free-song branch, and paid songs also reach
				// this point, so the chart is looked up again.
				MusicNoteData music_note_data = _music_info.GetMusicNoteData( _eKeyType, _eDifficultyType );
				if ( music_note_data == null )
					return;
				
	            foreach ( MusicNoteData data in UserInfo.I._list_music_note_dataUnlock )
	            {
	                if ( data.id == music_note_data.id )
	                {
	                    DEBUG.Log( "[Unlock Effect:{0}]", _music_info.GetTitle() );
	                    _goEffectUnlock.SetActive( true );
	                    UserInfo.I._bUnlockEffect = false;
	                    break;
	                }
	            }
			}
        }
	}

    public void SetGrade()
    {
        // Hidden first so a missing chart, no score or an UNKNOWN grade leaves no stale grade from
        // an earlier refresh.
        sprGrade.gameObject.SetActive( false );

        MusicNoteData music_note_data = _music_info.GetMusicNoteData( _eKeyType, _eDifficultyType );
        if ( music_note_data == null )
            return;

        int iBestScore = UserInfo.I.GetBestScore( music_note_data.id );

        // Only a positive best score is turned into a grade, using the chart's note_level.
        if ( iBestScore > 0 )
        {
            GAME_SCORE_GRADE eGAME_SCORE_GRADE = (GAME_SCORE_GRADE)UserInfo.I.GetGradeByScore( iBestScore,
                                                                                               music_note_data.note_level );
            if ( eGAME_SCORE_GRADE == GAME_SCORE_GRADE.UNKNOWN )
                return;
                
            sprGrade.gameObject.SetActive( true );
            sprGrade.SetSprite( Defines.GetImgNameGrade( eGAME_SCORE_GRADE ) );
        }
    }

	public void SetMusicLevel()
	{
        // There are three outcomes. A used key with level above 0 shows text 8007 followed by the
        // number, e.g. level 7 gives that text then "7". A used key with level 0 or less clears
        // the text. An unused key shows text 8008.
        if ( _music_info.IsUsingKey( _eKeyType ) )
        {
            int iMusicLevel = _music_info.GetMusicLevel( _eKeyType, _eDifficultyType );
            
            if ( iMusicLevel > 0 )
            {
                _textMusicLevel.text = string.Format( "{0}{1}",
                                           		      MyGameInfo.I.GetText( 8007 ),
                                                      iMusicLevel );
            }
            else
            {
                _textMusicLevel.text = string.Empty;
                return;
            }
        }
        else
        {
            _textMusicLevel.text = MyGameInfo.I.GetText( 8008 );
        }
	}

    public void SetTitle()
    {
        string sTitle = _music_info.GetTitle();
        // The title is cut, and marked, only where the trim below counts it too long.
        if ( TrimStringWithLengthOfByte( sTitle, 5 ).Length < sTitle.Length )
        {
            _songTitle.text = TrimStringWithLengthOfByte( sTitle, 5 ) + "...";
        }
        else
        {
            _songTitle.text = sTitle;
        }
    }

	/// <summary>
	/// Each char weighs min(UTF-8 byte count, 2), so ASCII counts 1 and a Hangul syllable (3 UTF-8
	/// bytes) counts 2. Chars are appended until the running total exceeds iByteLength, then the
	/// last one is removed. For example, "가나다" with limit 5 totals 2, 4, then 6, so "다" is dropped,
	/// giving "가나". Empty input returns empty.
	/// </summary>
	public static string TrimStringWithLengthOfByte( string sVal, int iByteLength )
	{
	    string strTemp = string.Empty;
        string retString = string.Empty;
	    int iByteLengthTmp = 0;
	
	    for ( int i = 0; i < sVal.Length; i++ )
	    {
	        strTemp = sVal.Substring( i, 1 );
            strTemp = string.Format( "{0}", strTemp );
	        retString += strTemp;
	
	        iByteLengthTmp += Mathf.Min( System.Text.Encoding.UTF8.GetByteCount( strTemp ), 2 );
	        
	        if ( iByteLengthTmp > iByteLength )
	        {
	            retString = retString.Substring( 0, retString.Length - 1 );
	            break;
	        }
	    }
	    return retString;
	}
}
