/*
 * Callbacks for audio loading progress and a result string with integer-keyed clips.
 */
using UnityEngine;
using System.Collections.Generic;

public interface AudioLoaderDelegate
{
    void OnResultAudioLoader(string result, Dictionary<int, AudioClip> dicAudio);
    void OnProgressAudioLoader(float progress);
}
