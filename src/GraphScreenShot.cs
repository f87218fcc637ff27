/*
 * Builds a shareable graph image. Init shows this object with the song display and a thumbnail of
 * the given texture. After the frame is drawn, it captures the 1280x720 area, hands the capture to
 * FacebookBoastPopup as a GRAPH boast, then hides itself and destroys the thumbnail.
 */
using UnityEngine;
using System.Collections;

public class GraphScreenShot : MonoBehaviour {

	public FacebookBoastPopup facebookBoastPopup;
	public Music music;
	tk2dSprite sprite;

	// Use this for initialization
	public void Init(Texture2D texture){
		gameObject.SetActive (true);

		MusicNoteData data = MyGameInfo.I.GetMusicNoteData ((int)BRIVONOR.Singleton<UserInfo>.I._musicinfoCurrPlay._lCurrPlayMusicNoteID);
		music.Init (new Vector3 (-419, 75, 0), new Vector3 (0.7f, 0.7f, 1.0f), data);

		float scale = 1280f / Screen.width;

		sprite = ThumbnailMgr.Instance.GetSprite(texture,transform,new Vector3(202,5,-10),new Vector3(scale,scale,1));
		StartCoroutine (ScreenShot ());
	}

	IEnumerator ScreenShot(){

		// Waiting for the end of the frame lets the capture include the song display and thumbnail
		// that Init just activated.
		yield return new WaitForEndOfFrame ();
		facebookBoastPopup.Init (ScreenShotManager.Instance.ScreenShot (0.0f, 0.0f, 1280.0f, 720.0f),BOAST_TYPE.GRAPH);

		gameObject.SetActive (false);
		Destroy(sprite.Collection);
		Destroy (sprite.gameObject);
	}
}
