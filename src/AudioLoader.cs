/*
 * Loads the song's mp3, which GameLoader has already written to the local file Temp.mp3, as an
 * AudioClip and reports it to an AudioLoaderDelegate. LoadAudio resets the counters and starts the
 * Loading coroutine, which starts one UrlLoader with id 2 for the first mp3 name in the list. Each
 * completion or failure raises loadingAudioCount, and once it equals loadingAudioNum the delegate
 * gets the result: "0" with the clips after a completion, "-1" after a failure or when nothing was
 * started.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AudioLoader : MonoBehaviour, UrlLoaderDelegate
{
    private AudioLoaderDelegate _audioDelegate;

    private Dictionary<int, AudioClip> dicAudio;
    private Dictionary<int, string> dicAudioName;

    /// <summary>
    /// Number of loads started by Loading; at most one, since only the first mp3 name starts a
    /// load.
    /// </summary>
    private int loadingAudioNum;
    private int loadingAudioCount;

    private IEnumerator Loading(List<string> listFileName, Dictionary<int, string> dicAudioName)
    {
        Debug.Log("loading audio");
        bool isMp3 = false;
        for(int i=0; i<listFileName.Count; i++)
        {
            string audioName = null;
            // Every mp3 entry maps to the single local file Temp.mp3, so later mp3 names are
            // skipped.
            if (!isMp3 && listFileName[i].Contains(".mp3"))
            {
                audioName = "Temp.mp3";
                isMp3 = true;
            }

            if (audioName != null)
            {
                string audioPath = FileManager.GetPath(audioName);
                string audioUrl = "file://" + audioPath;

                UrlLoader loader = gameObject.AddComponent<UrlLoader>();
                loader.LoadUrl(2, audioUrl, this);
                loadingAudioNum++;
            }

            // The 0.1 second wait runs once per list entry, so a list of 20 names takes about 2
            // seconds to walk.
            yield return new WaitForSeconds(0.1f);
        }

        // Reached only after the whole list has been walked, so the empty result is reported only
        // when no mp3 name was present.
        if (loadingAudioNum == 0)
        {
            Debug.LogError("none audio");
            if(_audioDelegate != null)
            {
                _audioDelegate.OnResultAudioLoader("-1", dicAudio);
            }
        }
    }

    public void OnProgressLoad(int id, WWW www)
    {
        if (id == 2 && _audioDelegate != null && www.url.Contains(".mp3"))
        {
            _audioDelegate.OnProgressAudioLoader(www.progress);
        }
    }

    public void OnFailLoad(int id, string error)
    {
        if (id == 2)
        {
            // Failures are counted too, and the last load to report still ends the loading.
            loadingAudioCount++;
            if (loadingAudioCount == loadingAudioNum && _audioDelegate != null)
                _audioDelegate.OnResultAudioLoader("-1", dicAudio);
        }

        Debug.Log("Failed to load a asset bundle");
    }

    public void OnCompleteLoad(int id, WWW www)
    {
        if (id == 2)
        {
            loadingAudioCount++;
			
			AudioClip audioClip = www.GetAudioClip(false, false);
           
            string audioName = null;
            // A url with no backslash splits into one element, the whole url, so the slash split
            // below runs only when the url ends in a backslash.
            string[] split = www.url.Split('\\');
            if (split.Length > 0)
                audioName = split[split.Length - 1];

            if (audioName == null || audioName.Length <= 0)
            {
                split = www.url.Split('/');
                if (split.Length > 0)
                    audioName = split[split.Length - 1];
            }

            if (audioName == null || audioName.Length <= 0)
            {
                Debug.LogError("error - none name");
                return;
            }

            // Percent-encoded spaces are turned back into spaces before comparing with the names
            // in dicAudioName.
            audioName = audioName.Replace("%20", ' '.ToString());
            int audioNameIndex = -1;
            foreach (KeyValuePair<int, string> kvp in dicAudioName)
            {
                if (audioName.Equals(kvp.Value))
                {
                    audioNameIndex = kvp.Key;
                    break;
                }
            }

            if (dicAudio == null)
            {
                dicAudio = new Dictionary<int, AudioClip>();
            }
            
            // A clip whose name matches no entry is stored under the first key whose name contains
            // ".mp3" and renamed Temp.mp3; Dictionary.Add throws if that key is already present.
            if (audioNameIndex >= 0)
            {
                audioClip.name = audioName;
                dicAudio.Add(audioNameIndex, audioClip);
            }
            else
            {
                foreach (KeyValuePair<int, string> kvp in dicAudioName)
                {
                    if (kvp.Value.Contains(".mp3"))
                    {
                        Debug.Log("It is completed to load a audio clip - index: " + kvp.Key + ", name: " + "Temp.mp3");
                        audioClip.name = "Temp.mp3";
                        dicAudio.Add(kvp.Key, audioClip);
                        break;
                    }
                }
            }

            if (loadingAudioCount == loadingAudioNum)
            {
                audioClip = null;
                foreach (KeyValuePair<int, AudioClip> kvp in dicAudio)
                {
                    if (kvp.Value.name.Contains(".mp3"))
                    {
                        audioClip = kvp.Value;
                        break;
                    }
                }
                
                // Keys that got no clip are filled with null so the delegate receives an entry for
                // every name in dicAudioName.
                foreach (KeyValuePair<int, string> kvp in dicAudioName)
                {
                    if (!dicAudio.ContainsKey(kvp.Key))
                    {
                        dicAudio.Add(kvp.Key, null);
                    }
                } 

                if (_audioDelegate != null)
                {
                    _audioDelegate.OnResultAudioLoader("0", dicAudio);
                }
            }
        }
    }

    /// <summary>
    /// The caller's dictionary is filled in place by OnCompleteLoad, which creates a new one only
    /// if null was passed.
    /// </summary>
    public void LoadAudio(Dictionary<int, AudioClip> _dicAudio, List<string> listFileName, Dictionary<int, string> _dicAudioName, AudioLoaderDelegate audioDelegate)
    {
        _audioDelegate = audioDelegate;
        dicAudio = _dicAudio;
        dicAudioName = _dicAudioName;

        loadingAudioNum = 0;
        loadingAudioCount = 0;

        StartCoroutine(Loading(listFileName, dicAudioName));
    }
}
