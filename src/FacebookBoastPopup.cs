/*
 * Shows a share popup for a captured screenshot. Init registers it with PopupManager, fills its
 * texts according to the boast type, builds a thumbnail sprite from the texture and saves the
 * texture as PNG under "ScreenShot.png". OnBoast posts that saved file through
 * NativeCall_FaceBook, while Close only dismisses the popup. Both paths unregister the popup and
 * destroy the thumbnail, so Init must run first.
 */
using UnityEngine;
public class FacebookBoastPopup : MonoBehaviour ,Popup {

	public TextMesh titleText;
	public TextMesh messageText;
	public TextMesh cancelText;
	public TextMesh boastText;

	private tk2dSprite sprite;

	public void Init(Texture2D texture, BOAST_TYPE type){

		PopupManager.I.AddPopup (this);
		gameObject.SetActive (true);

		titleText.text = MyGameInfo.I.GetText (1018);
		// For any type other than GRAPH or RESULT, messageText keeps whatever text it already had.
		if (type == BOAST_TYPE.GRAPH) {
			messageText.text = MyGameInfo.I.GetText (1040);
		} else if(type == BOAST_TYPE.RESULT){
			messageText.text = MyGameInfo.I.GetText (1039);
		}
		cancelText.text = MyGameInfo.I.GetText (1037);
		boastText.text = MyGameInfo.I.GetText (1038);

		// The thumbnail scale shrinks as the screen widens. For example, a 1280 px wide screen
		// gives 665.6 / 1280 = 0.52.
		float scale = 665.6f / Screen.width;
		sprite = ThumbnailMgr.Instance.GetSprite (texture, transform, new Vector3 (0, 30, -3), new Vector3 (scale, scale, 1));


		byte[] bytes = texture.EncodeToPNG();

		FileManager.Instance.SaveBytes ("ScreenShot.png", bytes);
			
	}


	public void Close(){
		OnCancel ();
	}


	private void OnCancel(){
		PopupManager.I.RemovePopup (this);
		gameObject.SetActive (false);

		Destroy(sprite.Collection);
		Destroy (sprite.gameObject);
	}

	private void OnBoast(){

		NativeCall_FaceBook.Instance.screenshotPostDialog (FileManager.GetPath ("ScreenShot.png"),"자랑하기");
		PopupManager.I.RemovePopup (this);
		gameObject.SetActive (false);

		Destroy(sprite.Collection);
		Destroy (sprite.gameObject);
	}

}
