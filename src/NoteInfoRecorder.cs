/*
 * Walks through a fixed list of song names one at a time, downloading each package, unpacking it,
 * parsing its first ".jam" entry and writing note counts to a text file. Start opens the writer
 * and requests the first song. Each outcome (parsed chart, failed download, failed unpacking or no
 * chart) ends in OnResultNoteParser, which writes the song's lines and advances count. Update sees
 * that count has moved past curCount and requests the next song, so only one load is pending at a
 * time. The writer is closed once every name has a result.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class NoteInfoRecorder : MonoBehaviour, UrlLoaderDelegate, NoteParserDelegate {
	
	string path = FileManager.GetPath("/noteInfo.txt");

	string[] strDiff = {"EASY", "NORMAL", "HARD"};

	private int musicNum;
	/// <summary>
	/// count is the index of the song whose result is written next; curCount is the index last
	/// requested and equals count while a load is pending.
	/// </summary>
	private int count = 0;

	private int curCount = 0;

	private StreamWriter writer;

	string[] names = { "1004_hide_seek", "1007_bride_in_dream", "1021_do_it_arcon", "1023_super_sonic_girl", "1030_booboo_memme_mix", "1032_identity", "1033_visual_dreamii_origin", "1036_time_travel", "1043_sky_of_the_ocean", "1058_cycling", 
		"1062_misplaced_shadow", "1063_persona", "1066_china_dress", "1125_cherry_blossom", "1131_pray_for_the_ed", "1175_bs_power_explosion", "1181_goat_fantasia",
		};

	void Start () {
		musicNum = names.Length;
		SetText ();
		// Opening the writer this way replaces any existing file at path rather than appending to
		// it.
		writer = new StreamWriter(path);
		OmpLoadByname(count);
	}

	void OmpLoadByIndex(int index) {
		string strLoadURL = string.Format("{0}{1}.omp", MyGameInfo.I.GetURL_Omp(), BRIVONOR.Singleton<GameDataManager>.I._listMusicData[index].file_name);
		UrlLoader omploader = this.gameObject.AddComponent<UrlLoader>();
		omploader.LoadUrl(1, strLoadURL, this);
	}

	void OmpLoadByname(int index) {
		string strLoadURL = MyGameInfo.I.GetURL_Music(names[index]);
		UrlLoader omploader = this.gameObject.AddComponent<UrlLoader>();
		omploader.LoadUrl(1, strLoadURL, this);
	}

	void Update() {
		// Both indices start at zero, so the song Start already requested isn't requested twice;
		// count == musicNum stops requests after the last name.
		if (curCount == count || count == musicNum) {
			return;
		}

		OmpLoadByname (count);
		curCount = count;
	}

	public void OnProgressLoad(int id, WWW www) {
	}
	
	public void OnCompleteLoad(int id, WWW www) {
		LoadOMP(www.bytes);
	}
	
	public void OnFailLoad(int id, string error) {
		Debug.LogError("id: " + id + "," + error);
		// A song that fails is recorded with no modes, so the next one is still requested.
		OnResultNoteParser(error, new List<ModeInfo>(), null);
	}
	
	void LoadOMP(byte[] bytes) {
		List<string> listFileNames;
		List<int> listFileSizes;
		List<byte[]> listOutBytes;
		
		ObroRel.ObroRelMusicPacking pack = new ObroRel.ObroRelMusicPacking();
		
		if(pack.UnpackingFile(bytes, out listFileNames, out listFileSizes, out listOutBytes)) {
			ParseJam(listFileNames, listOutBytes);
		} else {
			OnResultNoteParser("unpacking", new List<ModeInfo>(), null);
		}
	}
	
	void ParseJam(List<string> listFileNames, List<byte[]> listOutBytes) {
		for(int index = 0; index < listFileNames.Count; ++index) {
			// Only the first entry whose name contains ".jam" is parsed, and the parser reports
			// back through OnResultNoteParser.
			if(listFileNames[index].Contains(".jam")) {
				string strDecodedNoteData = System.Text.Encoding.ASCII.GetString(listOutBytes[index]);
				
				NoteParser noteParser = this.gameObject.AddComponent<NoteParser>();
				noteParser.ParseNote(strDecodedNoteData, this);
				
				return;
			}
		}
		OnResultNoteParser("no jam", new List<ModeInfo>(), null);
	}
	
	ModeInfo GetModeInfo(List<ModeInfo> listMode, int keyCount, int difficulty) {
		foreach(ModeInfo modeInfo in listMode) {
			if(keyCount == modeInfo.keyCount && difficulty == modeInfo.difficulty)
				return modeInfo;
		}
		
		return null;
	}
	
	/// <summary>
	/// After the song name, writes exactly seven counts: 3-key difficulty 0, then 4-key and 5-key
	/// at difficulties 0, 1 and 2. A missing mode writes 0, so every song takes eight lines.
	/// </summary>
	public void OnResultNoteParser(string result, List<ModeInfo> listMode, Dictionary<int, string> dicAudioName) {
		writer.WriteLine (names[count]);
		ModeInfo modeInfo = GetModeInfo(listMode, 3, 0);
		RecordNoteCount(modeInfo, 3, 0);
		for(int i = 0; i < 3; ++i) {
			modeInfo = GetModeInfo(listMode, 4, i);
			RecordNoteCount(modeInfo, 4, i);
		}

		for(int i = 0; i < 3; ++i) {
			modeInfo = GetModeInfo(listMode, 5, i);
			RecordNoteCount(modeInfo, 5, i);
		}

		count++;
		SetText ();

		if (musicNum == count) {
			writer.Close ();
			Debug.LogError ("RECORD_END");
		}
	}

	void RecordNoteCount(ModeInfo modeInfo, int key, int difficulty) {
		if (modeInfo == null) {
			writer.WriteLine (0);
			return;
		}

		int noteCount = 0;

		GetNoteNum (modeInfo, ref noteCount);
		writer.WriteLine(noteCount);
	}

	void SetText() {
	}

	/// <summary>
	/// Only tracks of type NOTE add to the count, and other track types contribute nothing; e.g.
	/// two NOTE tracks of 10 and 5 notes give 15.
	/// </summary>
	void GetNoteNum(ModeInfo modeInfo, ref int noteCount) {
		noteCount = 0;

		foreach (TrackInfo trackInfo in modeInfo.listTrack) {
			switch (trackInfo.type) {
			case (int)TRACK_TYPE.NOTE:
				noteCount += trackInfo.listNote.Count;
				break;
			}
		}
	}
}
