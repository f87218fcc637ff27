/// <summary>
/// Popup-data ids (the id column of the popup table, the number PopupManager.OpenPopup takes)
/// that PopupBase and PopupPrice handle by name. Where src opens the same popup with a literal
/// id, the name has that id; the others have ids of their own from 50 up.
/// </summary>
public enum POPUP_MSG_INDEX
{
	SHOP_CONFIRM_BUY_DISC			= 19,	// price confirm: OK buys the music or shop item (PopupBuyMusic opens 19)
	RESTART_CONFIRM					= 50,	// language change: OK rebuilds the screens in args[0]'s language
	MUSIC_LOADING_FAIL				= 51,
	PROLOGUE_PLEASE					= 52,
	LOGIN_FAIL						= 53,
	MULTI_MATCHMAKE_CANCEL			= 54,
	ALBUM_DOWNLOAD_FAIL				= 55,
	ASSET_BUNDLE_DOWNLOAD_FAIL_1	= 56,
	ASSET_BUNDLE_DOWNLOAD_FAIL_2	= 57,
	GAME_CENTER_RELOGIN_FAIL		= 58,
	APP_QUIT						= 59,
	SHOP_NOT_ENOUGH_PRICE			= 60,
	PLAY_CH_1						= 61,
	NORMAL_RELOAD					= 62,
	STOP_PREPLAY					= 73,	// Music.OnPreListening: OK downloads the preview
	TAP_RATE_CANCEL					= 80,	// rating prompt: OK opens the market, Cancel resets the play count
	LOGIN_WITH_FACEBOOK				= 86,	// SettingPopup while signed in: OK signs out
	LOGOUT_WITH_FACEBOOK			= 88,	// FaceBookAction after sign-in: OK refreshes the sign-in text
	LOGIN_CONNECTED					= 94,	// CNetwork.ResAppVersion: a newer app version exists
}
