/*
 * Loads everything one song needs and publishes it into UserInfo. The .omp package is read from
 * the local cache or downloaded, unpacked, and its .jam chart handed to a NoteParser; the parser's
 * result supplies the mode and the audio name table, after which wav entries become AudioClips and
 * the mp3 is saved as Temp.mp3 for the native player and an AudioLoader. The audio result then
 * starts a SkinLoader, whose result ends loading. _loadingStatus is the index of the current
 * stage, and each stage adds its LOADING_PROGRESS_VALUE share to loadingPercent.
 */
using System;
using System.IO;
using System.Collections.Generic;
using BRIVONOR;
using UnityEngine;
using ObroRel;

public class GameLoader : MonoBehaviour, UrlLoaderDelegate, SkinLoaderDeleagte, AudioLoaderDelegate, NoteParserDelegate
{
	public int bpm;
	public string musicAssetName;
	
	/// <summary>
	/// Share of loadingPercent for each stage, indexed by _loadingStatus: package read or download,
	/// unpack, jam parse, note parser result, audio parse, mp3 load, skins; they sum to 50.
	/// </summary>
	private float[] LOADING_PROGRESS_VALUE = new float[] { 10, 5, 5, 5, 5, 10, 10 };
	private int _loadingStatus;
    private float _lastPercent;

    private Dictionary<int, string> _dicAudioName = new Dictionary<int, string>();
	private Dictionary<int, UnityEngine.Object> _dicSkin = new Dictionary<int, UnityEngine.Object>();

	private List<ModeInfo> _listMode = new List<ModeInfo>();
	private ModeInfo _modeInfo;

	private Dictionary<int, AudioClip> _dicAudio = new Dictionary<int, AudioClip>();
	
	public float loadingPercent { get; set; }

	/// <summary>
	/// Clears the previous song's results from UserInfo before loading; LoadComplete sets them
	/// again only at the end.
	/// </summary>
	public void Init()
	{
		UserInfo.Instance.modeInfo = null;
		UserInfo.Instance.dicAudio?.Clear();
		UserInfo.Instance.dicAudio = null;
		UserInfo.Instance.dicAudioName?.Clear();
		UserInfo.Instance.dicAudioName = null;
		UserInfo.Instance.dicSkin?.Clear();
		UserInfo.Instance.dicSkin = null;
		
		MusicData data = UserInfo.I._musicinfoCurrPlay._music_data;
		musicAssetName = data.file_name;
		
		UserInfo.I._iGameSlowRate = 1;
		
		LoadMusicAssetBundles();
		BGManager.Instance.Hide();
	}

	private void LoadMusicAssetBundles()
	{
		_loadingStatus = 0;
        loadingPercent = 0;

		// Paid songs use the local .omp copy when present; other songs are always downloaded from
		// the music URL.
		if (UserInfo.I._musicinfoCurrPlay.IsPayCost())
		{
			if (FileManager.CheckFile(musicAssetName + ".omp"))
			{
				byte[] bytes = FileManager.Instance.LoadBytes(musicAssetName + ".omp");
                loadingPercent += LOADING_PROGRESS_VALUE[_loadingStatus++];
				LoadOMP(bytes);
			}
			else
			{
                string url = string.Format("{0}{1}.omp", MyGameInfo.I.GetURL_Omp(), musicAssetName);
				UrlLoader loader = gameObject.AddComponent<UrlLoader>();
				loader.LoadUrl(1, url, this);
			}
		}
		else
		{
            string url = MyGameInfo.I.GetURL_Music(musicAssetName);
			UrlLoader loader = gameObject.AddComponent<UrlLoader>();
			loader.LoadUrl(1, url, this);
		}
	}
	
	public void OnProgressLoad(int id, WWW www)
	{
		if (id == 1)
		{
			// Download progress fills stage 0: halfway gives 5 of its 10.
			loadingPercent = www.progress * LOADING_PROGRESS_VALUE[_loadingStatus];
		}
	}
	
	public void OnCompleteLoad(int id, WWW www)
	{
		if (id == 1)
		{
			// Stage 0 always ends at its full share, even if progress reports stopped below it.
			if (loadingPercent < LOADING_PROGRESS_VALUE[_loadingStatus])
			{
				loadingPercent = LOADING_PROGRESS_VALUE[_loadingStatus];
			}
			_loadingStatus++;
			
			if (www.isDone)
			{
				if (UserInfo.I._musicinfoCurrPlay.IsPayCost())
				{
					// Only paid songs are cached, and only when no copy exists yet.
					if (!FileManager.CheckFile(musicAssetName + ".omp"))
					{
						FileManager.Instance.SaveBytes(musicAssetName + ".omp", www.bytes);
					}
				}
			}
			
			LoadOMP(www.bytes);
		}
	}
	
	public void OnFailLoad(int id, string error)
	{
        Debug.LogError("id: " + id + "," + error);
	}
	
	private void LoadOMP(byte[] bytes)
	{
        loadingPercent += LOADING_PROGRESS_VALUE[_loadingStatus];
        _loadingStatus++;

        List<string> listFileNames;
        List<int> listIndexes;
        List<byte[]> listOutBytes;
        ObroRel.ObroRelMusicPacking p = new ObroRelMusicPacking();
        // Only a package that unpacks moves on; otherwise nothing further is started.
        if (p.UnpackingFile(bytes, out listFileNames, out listIndexes, out listOutBytes))
        {
            ParseJam(listFileNames, listOutBytes);
			// ParseAudio needs the audio name table, which OnResultNoteParser stores as it raises
			// _loadingStatus to 4.
			while (_loadingStatus != 4) {}
            ParseAudio(listFileNames, listOutBytes);
        }
	}
	
	private void ParseJam(List<string> listFileNames, List<byte[]> listOutBytes)
    {
        for (int i = 0; i < listFileNames.Count; i++)
        {
            // Only the first .jam entry is parsed, as ASCII text.
            if (listFileNames[i].Contains(".jam"))
            {
                string result = System.Text.ASCIIEncoding.ASCII.GetString(listOutBytes[i]);
                loadingPercent += LOADING_PROGRESS_VALUE[_loadingStatus];
                _loadingStatus++;

                NoteParser np = gameObject.AddComponent<NoteParser>();
                np.ParseNote(result, this);
				break;
            }
        }
    }
	
	public void OnResultNoteParser(string result, List<ModeInfo> listMode, Dictionary<int, string> dicAudioName)
	{
		_listMode = listMode;
        _dicAudioName = dicAudioName;

        loadingPercent += LOADING_PROGRESS_VALUE[_loadingStatus];
        _loadingStatus++;
		
		MusicNoteData noteData = MyGameInfo.I.GetMusicNoteData(UserInfo.I._musicinfoCurrPlay._lCurrPlayMusicNoteID);
		// The chart's diff_type is lowered by one to match ModeInfo.difficulty; _modeInfo stays
		// null if no mode matches.
		_modeInfo = GetModeInfo(noteData.key_type, noteData.diff_type - 1);
	}
	
	private void ParseAudio(List<string> listFileNames, List<byte[]> listOutBytes)
	{
        bool isMp3Exist = false;
        for (int i = 0; i < listFileNames.Count; i++)
        {
            // The '%' replacement is made in the list itself, so AudioLoader later sees the
            // changed names.
            listFileNames[i] = listFileNames[i].Replace("%", "_");
            string audioName = null;
            
            if (!isMp3Exist && listFileNames[i].Contains(".mp3"))
            {
                audioName = "Temp.mp3";
                isMp3Exist = true;
            }
            else if (listFileNames[i].Contains(".wav") && !listFileNames[i].Contains("none.wav"))
            {
                // Wav entries whose names do not contain "none.wav" are decoded into an AudioClip
                // named after the file.
                WAV wav = new WAV(listOutBytes[i]);
                AudioClip audioClip = AudioClip.Create(listFileNames[i], wav.SampleCount, wav.ChannelCount, wav.Frequency, false, false);
                audioClip.SetData(wav.Buffer, 0);

                int index = -1;
                foreach (KeyValuePair<int, string> kvp in _dicAudioName)
                {
                    if (listFileNames[i].Equals(kvp.Value))
                    {
                        index = kvp.Key;
                        break;
                    }
                }

                // An unmatched file name leaves index at -1, and its clip is dropped.
                if (index > 0) 
                {
                    _dicAudio.Add(index, audioClip);
                }
            }

            // Only the first mp3 is written, replacing any earlier Temp.mp3, and handed to the
            // native player.
            if (audioName != null)
            {
                string path = FileManager.GetPath(audioName);
                if (FileManager.CheckFile(audioName)) FileManager.Instance.Delete(path);
                FileManager.Instance.SaveBytes(path, listOutBytes[i], true);
                NativeManager.Instance.Call("sound.mediaLoad", FileManager.GetPath("Temp.mp3"));
            }
        }

        loadingPercent += LOADING_PROGRESS_VALUE[_loadingStatus];
        _loadingStatus++;

        _lastPercent = loadingPercent;
        // With no mp3 the audio loader step is credited directly, then the skins are loaded.
        if (isMp3Exist)
        {
            AudioLoader al = gameObject.AddComponent<AudioLoader>();
            al.LoadAudio(_dicAudio, listFileNames, _dicAudioName, this);
        }
        else
        {
            float newPercent = _lastPercent + LOADING_PROGRESS_VALUE[_loadingStatus];
            if (loadingPercent < newPercent) loadingPercent = newPercent;
            _lastPercent = loadingPercent;
            _loadingStatus++;
            SkinLoad();
        }
	}
	
	private ModeInfo GetModeInfo(int keyCount, int difficulty)
	{
		foreach (ModeInfo m in _listMode)
		{
			if (keyCount == m.keyCount && difficulty == m.difficulty)
			{
				return m;
			}
		}
		
		return null;
	}
	
	public void OnProgressAudioLoader(float progress)
	{
        // Example: with _lastPercent 30 and the stage 5 share of 10, progress 0.4 shows 34.
        loadingPercent = _lastPercent + (progress * LOADING_PROGRESS_VALUE[_loadingStatus]);
	}
	
	public void OnResultAudioLoader(string result, Dictionary<int, AudioClip> dicAudio)
	{
		_dicAudio = dicAudio;
        // The full stage share is applied even when progress reports stopped short of it.
        float newPercent = _lastPercent + LOADING_PROGRESS_VALUE[_loadingStatus];
        if (loadingPercent < newPercent) loadingPercent = newPercent;
        _lastPercent = loadingPercent;
		_loadingStatus++;

		SkinLoad();
	}
	
	private void SkinLoad()
	{
		SkinLoader sl = gameObject.AddComponent<SkinLoader>();
		sl.LoadSkin(this);
	}
	
	public void OnProgressSkinLoader(float progress)
	{
        loadingPercent = _lastPercent + (progress * LOADING_PROGRESS_VALUE[_loadingStatus]);
	}
	
	public void OnResultSkinLoader(Dictionary<int, UnityEngine.Object> dicSkin)
	{
		// Loading ends at 50 once every stage has added its share; _loadingStatus is not raised
		// further.
		float newPercent = _lastPercent + LOADING_PROGRESS_VALUE[_loadingStatus];
        if (loadingPercent < newPercent) loadingPercent = newPercent;
		
		_dicSkin = dicSkin;
		LoadComplete();
	}
	
	/// <summary>
	/// UserInfo's fields stay null from Init until this runs.
	/// </summary>
	private void LoadComplete()
	{
		UserInfo.Instance.modeInfo = _modeInfo;
		UserInfo.Instance.dicAudio = _dicAudio;
		UserInfo.Instance.dicAudioName = _dicAudioName;
		UserInfo.Instance.dicSkin = _dicSkin;
	}
}
