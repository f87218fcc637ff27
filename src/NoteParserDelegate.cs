/*
 * Callback receiving a parse result string, a mode list and audio names keyed by integer.
 */
using UnityEngine;
using System.Collections.Generic;


public interface NoteParserDelegate
{
    void OnResultNoteParser(string result, List<ModeInfo> listMode, Dictionary<int, string> dicAudioName);
}
