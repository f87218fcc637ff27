/*
 * Plays a song preview. CheckFile sets fileName and reports whether the mp3 exists locally, so it
 * must run before LoadFromClient or LoadFromServer. Both loaders share one UrlLoader, added on
 * first use. On completion the clip plays as BGM, and bytes fetched from the server are also saved
 * under fileName.
 */
using UnityEngine;

public class PreListening : MonoBehaviour , UrlLoaderDelegate{

	UrlLoader _urlLoader;
	MusicInfo _music_info;

	string fileName;
	bool _isSaveFile;

	public bool CheckFile(MusicInfo musicInfo){
		
		fileName = musicInfo.GetFileName() + ".mp3";
		return FileManager.CheckFile (fileName);
	}

	public void LoadFromClient(){

		if (_urlLoader == null) {
			_urlLoader = this.gameObject.AddComponent<UrlLoader>();
		}

		string url = "file://" + FileManager.GetPath (fileName);

		_urlLoader.LoadUrl (0, url, this);
	}

	public void LoadFromServer(){
		Indicator.I.Show (true);

		if (_urlLoader == null) {
			_urlLoader = this.gameObject.AddComponent<UrlLoader>();
		}

		string url = string.Format ("{0}{1}", MyGameInfo.I.GetURL_Preview(),fileName);

		_urlLoader.LoadUrl (0, url, this);

		_isSaveFile = true;
	}

	public void OnProgressLoad (int id, WWW www)
	{
	}

	public void OnCompleteLoad (int id, WWW www)
	{
		// Only LoadFromServer sets this flag, so a purely local load is not written back to disk.
		if (_isSaveFile) {
			FileManager.Instance.SaveBytes (fileName, www.bytes);
		}

		BGM.Instance.Play (www.GetAudioClip (false, false));
		Indicator.I.Hide ();
	}

	public void OnFailLoad (int id, string error)
	{
		Indicator.I.Hide ();
		Debug.LogError ("id: " + id + "," + error);
	}
	
}
