/// <summary>
/// Text-table ids (MyGameInfo.GetText) of the pause popup. Speed, play again and quit reuse the
/// ids other screens show for the same words (SongInfoUI, FailPopup, AlbumResult).
/// </summary>
public enum TEXTID
{
	PAUSE_NOTE_SPEED		= 1011,
	PAUSE_TITLE				= 1045,
	PAUSE_CONTENTS			= 1046,
	PAUSE_BTN_RESUME		= 1047,
	PAUSE_BTN_PLAYAGAIN		= 1051,
	PAUSE_BTN_QUIT			= 1053,
}
