/*
 * Shows the quit-confirmation popup. It registers with PopupManager when created, and SetData
 * fills the title, body and three button labels from the game's text table. The callbacks quit the
 * application, open the more-games page through the native bridge, or close the popup; the back
 * button and Cancel share one close path.
 */
using UnityEngine;
public class PopupAppQuit : MonoBehaviour, Popup
{
	public UILabel _labelTitle;
	public UILabel _labelContent;

	public UIButton _btnOK;
	public UIButton _btnCancel;
	public UIButton _btnMoreGames;

	private void Awake()
	{
		// Registering in Awake puts this popup in PopupManager's list, so RemoveCurPopup can reach
		// it through Close while it is the last entry.
		PopupManager.I.AddPopup(this);
	}
	
	#region API

	/// <summary>
	/// Close process when Popup back button is pressed..
	/// </summary>
	public void Close()
	{
		OnCancel();
	}

	public virtual void SetData()
	{
		_labelTitle.text    = MyGameInfo.I.GetText(1077);            // Title
		_labelContent.text  = MyGameInfo.I.GetText(1078);	// Content
		
		Defines.SetLabel(_btnCancel.gameObject, MyGameInfo.I.GetText(1079), null);
		Defines.SetLabel(_btnOK.gameObject, MyGameInfo.I.GetText(1080), null);
		Defines.SetLabel(_btnMoreGames.gameObject,	MyGameInfo.I.GetText(1081), null);		
	}
	#endregion //API

	#region Callback

	public virtual void OnOK()
	{
		DEBUG.Log("[PopupAppQuit.OnOK]");
		Application.Quit();
	}
	
	public virtual void OnCancel()
	{
        EffectSound.Instance.PlayEffectSound(SOUND_INDEX.BUTTON_BASE);

		DEBUG.Log("[PopupAppQuit.OnCancel]");
		// ClosePopup only removes a PopupBase component from the list, and this class is not one,
		// so the entry is removed here before the object is destroyed.
		PopupManager.I.RemovePopup(this);
		PopupManager.I.ClosePopup(gameObject);
	}

	public virtual void OnMoreGames()
	{
		DEBUG.Log("[PopupAppQuit.OnMoreGames]");
		NativeCall_Velrovo.Instance.CallHome();
	}
	#endregion //Callback

	#region UIEvents
	
	public void OnPress(GameObject goBtn)
	{
		DEBUG.Log("[OnPress]");
		
		GameObject goLabel = Defines.GetGameObjectFindChild(goBtn, "Label");
		if (goLabel)
		{
			goLabel.GetComponent<UILabel>().color = new Color(1.0f, 1.0f, 1.0f);
		}
	}
	
	public void OnRelease(GameObject goBtn)
	{
		DEBUG.Log("[OnRelease]");
		
		GameObject goLabel = Defines.GetGameObjectFindChild(goBtn, "Label");
		if (goLabel)
		{
			goLabel.GetComponent<UILabel>().color = new Color(0.1647f, 0.7333f, 0.9921f, 1.0f);
		}
	}

	#endregion //UIEvents
	
}
