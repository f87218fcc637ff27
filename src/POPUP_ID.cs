/// <summary>
/// Popup-data ids passed to PopupManager.OpenPopup(int, ...) as plain ints. POPUP is kept in this
/// file too: a POPUP.cs would clash with Popup.cs on case-insensitive file systems and in MSBuild.
/// </summary>
public static class POPUP_ID
{
	public const int FAIL_CONNECT		= 69;	// offline: the popup src opens as 69 elsewhere
}

public static class POPUP
{
	public const int DISC_EMPTY_POPUP	= 23;	// no disc left to play again (AlbumResult and FailPopup open 23)
	public const int ME_CONNECTED		= 63;	// matchmaking paired the player with their own account
}
