using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Reads the .jam chart text, one line at a time, and reports the modes and the sound table at once,
/// before ParseNote returns (GameLoader waits on that callback).
///
/// The .jam format, line by line (words are split by spaces or tabs):
///   # ...                           a comment; blank lines are skipped too
///   SOUND index name                one entry of the sound table: a file of the .omp, e.g. "SOUND 2 key0.wav".
///                                   A note of a mode's n-th track (counting from 1) sounds entry n, so entry 1
///                                   is the .mp3 on the first track and the key sounds follow the lanes.
///   MODE keyCount difficulty        starts a chart: 3, 4 or 5 keys; difficulty 0 EASY, 1 NORMAL, 2 HARD
///   TRACK type                      starts a track of that chart: the TRACK_TYPE ordinal, 2 NOTE (a lane;
///                                   lanes come in order 0..keyCount-1) or 3 AUTONOTE (played by itself)
///   type tune grid                  one note of that track: the NOTE_TYPE ordinal (0 NORMAL, 1 LONG_MIDDLE,
///                                   2 LONG_START, 3 LONG_END), the bar (tune) and the place in the bar from 0
///                                   to below 1 (grid). A bar is 4 beats, so at 120 BPM it lasts 2 seconds and
///                                   tune 1 grid 0.25 is heard 2.5 seconds after tune 0 grid 0.
/// A long note is a LONG_START, the LONG_MIDDLE notes it passes (each one judged while the key is held)
/// and a LONG_END, in that order on one track. Notes of a track are in time order.
/// </summary>
public class NoteParser : MonoBehaviour
{
	public void ParseNote(string noteData, NoteParserDelegate callback)
	{
		List<ModeInfo> listMode = new List<ModeInfo>();
		Dictionary<int, string> dicAudioName = new Dictionary<int, string>();

		ModeInfo modeInfo = null;
		TrackInfo trackInfo = null;

		string[] strLines = noteData.Split('\n');

		for(int i = 0; i < strLines.Length; i++)
		{
			string strLine = strLines[i].Trim();

			if(strLine.Length == 0 || strLine.StartsWith("#"))
			{
				continue;
			}

			// At most three words: a sound's name is the rest of its line, so it may hold spaces.
			string[] strWords = strLine.Split(new char[] { ' ', '\t' }, 3, StringSplitOptions.RemoveEmptyEntries);

			switch(strWords[0])
			{
			case "SOUND":
				dicAudioName[int.Parse(strWords[1])] = strWords[2];
				break;

			case "MODE":
				modeInfo = new ModeInfo();
				modeInfo.keyCount = int.Parse(strWords[1]);
				modeInfo.difficulty = int.Parse(strWords[2]);
				listMode.Add(modeInfo);
				break;

			case "TRACK":
				trackInfo = new TrackInfo();
				trackInfo.type = int.Parse(strWords[1]);
				modeInfo.listTrack.Add(trackInfo);
				break;

			default:
				NoteInfo noteInfo = new NoteInfo();
				noteInfo.type = (NOTE_TYPE)int.Parse(strWords[0]);
				noteInfo.tune = int.Parse(strWords[1]);
				noteInfo.grid = float.Parse(strWords[2], CultureInfo.InvariantCulture);
				trackInfo.listNote.Add(noteInfo);
				break;
			}
		}

		DEBUG.Log("[NoteParser.ParseNote][Mode:{0}][Sound:{1}]", listMode.Count, dicAudioName.Count);

		callback.OnResultNoteParser("0", listMode, dicAudioName);
	}
}
