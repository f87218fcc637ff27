/*
 * Shows the score history graph for the current song. Enabling it loads the user's Record for that
 * song and plots its scores when any exist; disabling it hides every point and line object.
 * OnBoast opens a popup when there are no scores. Otherwise it captures the graph region for
 * GraphScreenShot if a Facebook session is active, or only starts the login without capturing
 * anything.
 */
using System;
using System.Collections.Generic;
using System.Collections;


using UnityEngine;

public class GraphUI : Graph
{
	Record record;
	public GraphScreenShot graphScreenShot = null;
	public TextMesh _textRecentlyRecord;
	public TextMesh _textFaceBookBoast;

	void OnEnable()
	{
		Init();
	}

	void OnDisable()
	{
		for (int i = 0; i < pointObj.Length; i++)
		{
			pointObj[i].SetActive(false);
		}

		for (int i = 0; i < lineObj.Length; i++)
		{
			lineObj[i].SetActive(false);
		}
	}

	void Init(){

		_textRecentlyRecord.text = MyGameInfo.I.GetText (1076);
		_textFaceBookBoast.text = MyGameInfo.I.GetText (1018);

		int songID = (int)BRIVONOR.Singleton<UserInfo>.I._musicinfoCurrPlay._lCurrPlayMusicNoteID;
		MusicNoteData data = MyGameInfo.I.GetMusicNoteData(songID);

		if(data == null){
			return;
		}

		// The record is looked up by the note data's id, not directly by the play ID read above.
		LoadRecord(data.id);
	}

	void LoadRecord(int id){
		
		record = BRIVONOR.Singleton<UserInfo>.I.GetRecord (id);

		if (record == null) {
			return;
		}

		if(record.scores.Count == 0){
			return;
		}

		ShowGraph(record.scores);
	}

	int GetBest(List<int> scores){
		
		int best = 0;

		foreach(int score in scores){
			if(score > best){
				best = score;
			}
		}

		return best;
	}

	float GetAngle(float radian){
		return 180 * radian / Mathf.PI;
	}



	public void REQ_GameScoreHistory(int iMusicNoteID)
	{
	}

	void OnBoast(){
		// The record field is set by LoadRecord during Init, so this test reflects the last time
		// the graph was enabled.
		if (record == null || record.scores.Count <= 0) {
			PopupManager.I.OpenPopup (91);
			return;
		}


		// checkSession returns a string, which is compared with the literal "true".
		if (NativeCall_FaceBook.Instance.checkSession ().Equals ("true")) {
			StartCoroutine (ScreenShot ());
		} else {
			NativeCall_FaceBook.Instance.login (null);
		}

	}

	IEnumerator ScreenShot(){

		yield return new WaitForEndOfFrame ();
		// Captures the region at 280,185 with size 720x290 after rendering has finished, then
		// hands it to GraphScreenShot to compose the full image.
		graphScreenShot.Init (ScreenShotManager.Instance.ScreenShot (280, 185f, 720, 290));
	}

}
