/*
 * Plain info popup: SetData puts a given title and text on its labels, and both OK and Close
 * destroy it through PopupManager.
 */
using UnityEngine;

public class PopupInfo : MonoBehaviour
{
	public UILabel _labelTitle;
	public UILabel _labelContent;
	
	void Start ()
	{
	}
	
	void Update ()
	{
	}

	#region API
	public void SetData(string strTitle, string strContent)
	{
		_labelTitle.text 	= strTitle;
		_labelContent.text 	= strContent;
	}

	public void OnOK()
	{
		PopupManager.I.ClosePopup(gameObject);
	}

	public void OnClose()
	{
		PopupManager.I.ClosePopup(gameObject);
	}
	#endregion //API
}
