using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BRIVONOR;

/// <summary>
/// Plays one chart. The clock counts tunes (one tune is a bar of four beats, 2 seconds at 120 BPM) from
/// PlayNote, held while paused and while the native player starts the music. Notes come out of a pool as
/// they come into view, are judged through O2Judgement and go back once done. The play ends one tune after
/// the last note.
/// </summary>
public class NoteController : MonoBehaviour, JudgementDelegate
{
	private const float BEAT_PER_TUNE = 4.0f;
	private const float END_DELAY_TUNE = 1.0f;

	private BaseJudgement _judgement;
	private BaseNotePos _notePos;
	private GameAudio _gameAudio;
	private NoteGame _noteGame;

	private ModeInfo _modeInfo;
	private Dictionary<int, AudioClip> _dicAudio;

	private List<BaseNote> _listPlayNote = new List<BaseNote>();
	private List<BaseNote> _listPoolNote = new List<BaseNote>();
	private List<BaseNote> _listEndNote = new List<BaseNote>();

	/// <summary>
	/// Per track of the mode: its lane (-1 for a track that plays by itself) and its next note to show.
	/// </summary>
	private int[] _arrayTrackLane;
	private int[] _arrayNextNote;

	/// <summary>
	/// Per lane: the head of the long note being shown and the count of its middle notes so far.
	/// </summary>
	private BaseNote[] _arrayLongNoteFirst;
	private int[] _arrayLongNoteIdx;

	private float _timePerTune;
	private float _endTune;
	private float _playTime;
	private float _lastTime;
	private int _playSpeed;
	private bool _isGamePause;

	public bool isPlaying { get; private set; }
	public bool IsPause { get; private set; }

	public int PlaySpeed
	{
		get { return _playSpeed; }
		set
		{
			_playSpeed = value;

			for(int i = 0; i < _listPlayNote.Count; i++)
			{
				_listPlayNote[i]._playSpeed = value;

				if(_listPlayNote[i]._noteShape == BaseNote.NOTE_SHAPE.LONG_START)
				{
					_listPlayNote[i].SetLongNoteLength();
				}
			}
		}
	}

	void Awake()
	{
		// The music clock on the same object; its Start registers it with AudioAction.
		_gameAudio = GetComponent<GameAudio>();
	}

	public void PlayNote(float bpm, int playSpeed, ModeInfo modeInfo, Dictionary<int, AudioClip> dicAudio, NoteGame noteGame, float screenRate)
	{
		_modeInfo = modeInfo;
		_dicAudio = dicAudio;
		_noteGame = noteGame;
		_playSpeed = playSpeed;
		_timePerTune = 60.0f / bpm * BEAT_PER_TUNE;

		_notePos = new O2NotePos3D(modeInfo.keyCount, screenRate, bpm);

		_arrayTrackLane = new int[modeInfo.listTrack.Count];
		_arrayNextNote = new int[modeInfo.listTrack.Count];
		_arrayLongNoteFirst = new BaseNote[modeInfo.keyCount];
		_arrayLongNoteIdx = new int[modeInfo.keyCount];

		int lane = 0;
		int wholeNote = 0;
		_endTune = 0;

		for(int i = 0; i < modeInfo.listTrack.Count; i++)
		{
			TrackInfo trackInfo = modeInfo.listTrack[i];
			_arrayTrackLane[i] = -1;

			if(trackInfo.type == (int)TRACK_TYPE.NOTE)
			{
				_arrayTrackLane[i] = lane++;
				wholeNote += trackInfo.listNote.Count;
			}
			else if(trackInfo.type != (int)TRACK_TYPE.AUTONOTE)
			{
				// Tempo and speed tracks are not played: the bpm comes from the music data.
				_arrayNextNote[i] = trackInfo.listNote.Count;
				continue;
			}

			if(trackInfo.listNote.Count > 0 && GetNoteTune(trackInfo.listNote[trackInfo.listNote.Count - 1]) > _endTune)
			{
				_endTune = GetNoteTune(trackInfo.listNote[trackInfo.listNote.Count - 1]);
			}
		}

		_endTune += END_DELAY_TUNE;

		_judgement = new O2Judgement(modeInfo.keyCount, wholeNote, _timePerTune, this);

		_playTime = 0;
		_lastTime = Time.time;
		_isGamePause = false;
		IsPause = false;
		isPlaying = true;

		DEBUG.Log("[NoteController.PlayNote][Time:{0}][BPM:{1}][Speed:{2}][Key:{3}][Note:{4}]", Time.time, bpm, playSpeed, modeInfo.keyCount, wholeNote);
	}

	void Update()
	{
		if(!isPlaying || IsPause || _isGamePause)
		{
			return;
		}

		UpdatePlayTime();
		float playTune = _playTime / _timePerTune;

		SpawnNote(playTune);

		for(int i = 0; i < _listPlayNote.Count; i++)
		{
			BaseNote note = _listPlayNote[i];

			bool isDone = CheckNote(note, note.GetRemainValue(playTune));

			// A miss that empties the life ends the play here; RemoveNoteAll takes the notes.
			if(!isPlaying)
			{
				return;
			}

			if(isDone)
			{
				_listEndNote.Add(note);

				// The head of a long note goes with its end.
				if(note._noteInfo.type == NOTE_TYPE.LONG_END)
				{
					_listEndNote.Add(note._longNoteFirst);
				}
			}
		}

		for(int i = 0; i < _listEndNote.Count; i++)
		{
			RemoveNote(_listEndNote[i]);
		}
		_listEndNote.Clear();

		if(_listPlayNote.Count == 0 && playTune >= _endTune)
		{
			_judgement.OnEnd(false);
		}
	}

	/// <summary>
	/// Judges what the clock alone decides and returns true when the note is done.
	/// </summary>
	private bool CheckNote(BaseNote note, float noteTune)
	{
		if(note._noteShape == BaseNote.NOTE_SHAPE.AUTO)
		{
			// The .mp3 note starts the music through GameAudio.
			return note.PlayAudio(true);
		}

		if(IsAutoTrack(note._noteTrack))
		{
			return _judgement.NoteJudgement(note) && note._noteInfo.type != NOTE_TYPE.LONG_START;
		}

		switch(note._noteInfo.type)
		{
		case NOTE_TYPE.NORMAL:
			return _judgement.KilledNoteJudgement(note, noteTune);
		case NOTE_TYPE.LONG_START:
			_judgement.LongNoteJudgemnet(note, noteTune);
			return false;
		default:
			return _judgement.LongNoteJudgemnet(note, noteTune);
		}
	}

	public void SetKeyStatus(int index, bool isDown)
	{
		if(!isPlaying || IsPause || IsAutoTrack(index))
		{
			return;
		}

		if(!isDown)
		{
			// Letting go ends the hold; the long note's middle notes from here on are missed.
			_judgement._longNoteDown[index] = false;
			return;
		}

		UpdatePlayTime();
		float playTune = _playTime / _timePerTune;

		// A key judges the first note of its lane that is still to be hit.
		for(int i = 0; i < _listPlayNote.Count; i++)
		{
			BaseNote note = _listPlayNote[i];
			NOTE_TYPE type = note._noteInfo.type;

			if(note._noteTrack != index || note._isPlayed || (type != NOTE_TYPE.NORMAL && type != NOTE_TYPE.LONG_START))
			{
				continue;
			}

			if(_judgement.ShortNoteJudgement(note, note.GetRemainValue(playTune)) && type == NOTE_TYPE.NORMAL)
			{
				RemoveNote(note);
			}
			break;
		}
	}

	private bool IsAutoTrack(int lane)
	{
		return Singleton<UserInfo>.I.game_autoTrack[lane];
	}

	/// <summary>
	/// Takes out the notes within SHOWN_TUNE of the clock at speed 1 (half of that at speed 2, and so on).
	/// </summary>
	private void SpawnNote(float playTune)
	{
		for(int i = 0; i < _arrayNextNote.Length; i++)
		{
			List<NoteInfo> listNote = _modeInfo.listTrack[i].listNote;

			while(_arrayNextNote[i] < listNote.Count && (GetNoteTune(listNote[_arrayNextNote[i]]) - playTune) * _playSpeed <= _notePos.SHOWN_TUNE)
			{
				// A note of the n-th track (from 1) sounds entry n of the chart's sound table.
				SetNote(listNote, _arrayNextNote[i], _arrayTrackLane[i], i + 1, playTune);
				_arrayNextNote[i]++;
			}
		}
	}

	private void SetNote(List<NoteInfo> listNote, int index, int lane, int soundIndex, float playTune)
	{
		NoteInfo noteInfo = listNote[index];
		BaseNote note = GetNote();
		BaseNote.NOTE_SHAPE noteShape = BaseNote.NOTE_SHAPE.AUTO;
		float endNoteTune = 0;

		AudioClip clip = null;
		_dicAudio.TryGetValue(soundIndex, out clip);

		if(lane >= 0)
		{
			switch(noteInfo.type)
			{
			case NOTE_TYPE.NORMAL:
				noteShape = BaseNote.NOTE_SHAPE.SHORT;
				break;

			case NOTE_TYPE.LONG_START:
				noteShape = BaseNote.NOTE_SHAPE.LONG_START;

				// The body reaches the end note; _lastIdx is the index of the last middle note.
				int end = index + 1;
				while(listNote[end].type != NOTE_TYPE.LONG_END)
				{
					end++;
				}
				endNoteTune = GetNoteTune(listNote[end]);
				note._lastIdx = end - index - 2;

				_arrayLongNoteFirst[lane] = note;
				_arrayLongNoteIdx[lane] = 0;
				break;

			case NOTE_TYPE.LONG_MIDDLE:
				noteShape = BaseNote.NOTE_SHAPE.LONG_MIDDLE;
				note._longNoteFirst = _arrayLongNoteFirst[lane];
				note._idx = _arrayLongNoteIdx[lane]++;
				clip = null;
				break;

			case NOTE_TYPE.LONG_END:
				noteShape = BaseNote.NOTE_SHAPE.LONG_END;
				note._longNoteFirst = _arrayLongNoteFirst[lane];
				clip = null;
				break;
			}
		}

		bool isRendering = (noteShape == BaseNote.NOTE_SHAPE.SHORT || noteShape == BaseNote.NOTE_SHAPE.LONG_START);
		note.noteSprite.gameObject.SetActive(isRendering);
		note.middleNoteSprite.gameObject.SetActive(noteShape == BaseNote.NOTE_SHAPE.LONG_START);

		note._playSpeed = _playSpeed;
		note.SetInfo(noteInfo, lane, endNoteTune, noteShape, isRendering);
		note.SetAudioClip(clip);
		note.GetRemainValue(playTune);
	}

	private BaseNote GetNote()
	{
		BaseNote note;

		if(_listPoolNote.Count > 0)
		{
			note = _listPoolNote[_listPoolNote.Count - 1];
			_listPoolNote.RemoveAt(_listPoolNote.Count - 1);
		}
		else
		{
			note = CreateNote();
		}

		_listPlayNote.Add(note);
		return note;
	}

	private BaseNote CreateNote()
	{
		GameObject noteObj = new GameObject("note");
		noteObj.transform.parent = transform;
		noteObj.transform.eulerAngles = _notePos.GetNoteRotation();

		tk2dSprite noteSprite = CreateSprite("noteSprite", noteObj.transform);
		tk2dSprite middleNoteSprite = CreateSprite("middleNoteSprite", noteObj.transform);
		AudioSource audioSource = noteObj.AddComponent<AudioSource>();

		BaseNote note = noteObj.AddComponent<BaseNote>();
		note.noteSprite = noteSprite;
		note.middleNoteSprite = middleNoteSprite;
		note.audioSource = audioSource;
		note.gameAudio = _gameAudio;
		note.Init(_judgement, _notePos, _modeInfo.keyCount);

		return note;
	}

	private tk2dSprite CreateSprite(string name, Transform parent)
	{
		GameObject spriteObj = new GameObject(name);
		spriteObj.transform.parent = parent;

		return spriteObj.AddComponent<tk2dSprite>();
	}

	private void RemoveNote(BaseNote note)
	{
		_listPlayNote.Remove(note);
		note.Clear();
		note.gameObject.SetActive(false);
		_listPoolNote.Add(note);
	}

	private static float GetNoteTune(NoteInfo noteInfo)
	{
		return (float)(noteInfo.tune + noteInfo.grid);
	}

	private void UpdatePlayTime()
	{
		float curTime = Time.time;

		if(!IsPause && !_isGamePause)
		{
			_playTime += curTime - _lastTime;
		}

		_lastTime = curTime;
	}

	public float GetGameProgress()
	{
		return _playTime / (_endTune * _timePerTune);
	}

	public void Pause()
	{
		UpdatePlayTime();
		IsPause = true;
		_gameAudio.Pause();
	}

	public void Resume()
	{
		IsPause = false;
		_lastTime = Time.time;
		_gameAudio.Resume();
	}

	/// <summary>
	/// GameAudio holds the clock while the native player starts or resumes the music, and lets it go
	/// from AudioAction.StartGame.
	/// </summary>
	public void GamePause()
	{
		UpdatePlayTime();
		_isGamePause = true;
	}

	public void GameResume()
	{
		_isGamePause = false;
		_lastTime = Time.time;

		DEBUG.Log("[NoteController.GameResume][Time:{0}][PlayTime:{1}]", Time.time, _playTime);
	}

	public void EndPlay()
	{
		isPlaying = false;
		_gameAudio.Stop();
	}

	/// <summary>
	/// The judgement reports to the controller, which logs each grade with its lane and the note's time from the
	/// music start, and passes everything on to NoteGame.
	/// </summary>
	public void OnJudgement(BaseNote note, JUDGE_GRADE judgeGrade, int judgeChangeIndex)
	{
		DEBUG.Log("[NoteController.OnJudgement][Lane:{0}][Note:{1:0.00}][{2}][{3}]", note._noteTrack, GetNoteTune(note._noteInfo) * _timePerTune, note._noteInfo.type, judgeGrade);
		_noteGame.OnJudgement(note, judgeGrade, judgeChangeIndex);
	}

	public void OnScore(double totalScore, int comboCount)
	{
		_noteGame.OnScore(totalScore, comboCount);
	}

	public void OnLife(float lifePoint, float maxLife)
	{
		_noteGame.OnLife(lifePoint, maxLife);
	}

	public void OnFever(float feverPoint, bool isReset)
	{
		_noteGame.OnFever(feverPoint, isReset);
	}

	public void OnEndGame(bool isGameOver)
	{
		_noteGame.OnEndGame(isGameOver);
	}

	public IEnumerator RemoveNoteAll()
	{
		// One frame first: the judgement that ended the play may still be reporting on its note.
		yield return null;

		for(int i = 0; i < _listPlayNote.Count; i++)
		{
			_listPlayNote[i].DestroyAll();
		}

		for(int i = 0; i < _listPoolNote.Count; i++)
		{
			_listPoolNote[i].DestroyAll();
		}

		_listPlayNote.Clear();
		_listPoolNote.Clear();
	}
}
