/*
 * Represents one note object on a track: SetInfo binds it to chart data and picks its sprites,
 * Update moves it each frame by how far the play position has passed the note, and PlayAudio
 * triggers its key sound once. Init must run first, because SetInfo and Update use the BaseNotePos
 * it stores, and _playSpeed must be set before SetInfo for a long note to get the right length.
 * The play position arrives only through GetRemainValue(float), which stores it for later frames;
 * Clear resets the per-note state.
 */
using System;
using UnityEngine;

public class BaseNote : MonoBehaviour
{
	public enum NOTE_SHAPE { SHORT, LONG_START, LONG_MIDDLE, LONG_END, AUTO, COUNT, }
	
	private float _endNoteTune;
	private int _keyCount;
	private AudioClip audioClip;

	private Transform _trs;
	private BaseJudgement _judgement;	
	private BaseNotePos _notePos;
	
	public tk2dSprite noteSprite;
	public tk2dSprite middleNoteSprite;
	public AudioSource audioSource;
	public GameAudio gameAudio;
	
	public int _idx;
	public int _lastIdx;
	
	public NOTE_SHAPE _noteShape { get; set; }
	public NoteInfo _noteInfo { get; set; }
	public BaseNote _longNoteFirst { get; set; }
	public int _noteTrack { get; set; }
	public float _playSpeed { get; set; }
	public float _playTune { get; set; }
	public bool _isPlayed { get; set; }
	public bool _isRendering { get; set; }
	public bool _isMp3 { get; set; }
	public bool _isInitialize { get; set; }
	
	public void Init(BaseJudgement judgement, BaseNotePos notePos, int keyCount)
	{
		_judgement = judgement;
		_notePos = notePos;
		_keyCount = keyCount;
		
		if(noteSprite != null)
		{
			noteSprite.scale = _notePos.GetNoteScale(0.0f);
		}
		
		if(middleNoteSprite != null) 
		{
			middleNoteSprite.scale = _notePos.GetNoteScale(0.0f);
		}
		
		_isInitialize = true;
	}
	
	public void SetInfo(NoteInfo noteInfo, int noteTrack, float endNoteTune, NOTE_SHAPE noteShape, bool isRendering)
	{
		gameObject.SetActive(true);
		
		_noteInfo = noteInfo;
		_noteTrack = noteTrack;
		_endNoteTune = endNoteTune;
		_noteShape = noteShape;
		_isRendering = isRendering;
		
		_trs = this.transform;
		
		if(_isRendering && _noteShape != NOTE_SHAPE.AUTO)
		{
			if(_noteShape == NOTE_SHAPE.SHORT)
			{
				noteSprite.SetSprite("note" + Defines.KeyIndex(_keyCount, _noteTrack) + "_0");
			}
			else if(_noteShape == NOTE_SHAPE.LONG_START)
			{
				SetLongNoteLength();
				noteSprite.SetSprite("note" + Defines.KeyIndex(_keyCount, _noteTrack) + "_1");
				middleNoteSprite.SetSprite("note" + Defines.KeyIndex(_keyCount, _noteTrack) + "_2");
			}
			
			if(_noteShape != NOTE_SHAPE.AUTO)
			{
				// New notes start at z -5000 until Update places them.
				_trs.localPosition = new Vector3(0.0f, 0.0f, -5000.0f);
			}
			
			renderer.enabled = true;
		}
	}
	
	void Update()
	{
		// Notes with a negative tune are never moved.
		if(_isRendering == true && _noteInfo.tune >= 0)
		{
			float lastValue = GetRemainValue() * _playSpeed;
			_trs.localPosition = _notePos.GetNotePos(lastValue, _noteTrack);
		}
	}
	
	public void SetLongNoteLength()
	{
		float perPlayTune;
		float playTune = _endNoteTune - (_noteInfo.tune + _noteInfo.grid);
		perPlayTune = playTune * _playSpeed * _notePos.TUNE_HEIGHT;
		
		// Example: end tune 3, note at 2, speed 1 and TUNE_HEIGHT 450 give 450 units; (450 - 18) /
		// 36 = 12, so the middle sprite's y scale becomes 6.
		float middleScale = (perPlayTune - 18.0f) / 36.0f;
		Vector3 curScale = middleNoteSprite.scale;
		curScale.y = 0.5f * middleScale;
		middleNoteSprite.scale = curScale;
	}
	
	public void Clear()
	{
		_noteInfo = null;
		_longNoteFirst = null;
		_noteTrack = 0;
		_playSpeed = 0;
		_isPlayed = false;
		_isRendering = false;
		_isMp3 = false;
	}
	
	public void SetAudioClip(AudioClip clip)
	{
		if (clip != null)
		{
			if (clip.name.Contains(".mp3"))
			{
				_isMp3 = true;
			}
			
			audioClip = clip;
			gameAudio.SetAudio(clip);
		}
		else
		{
			audioClip = null;
		}
	}
	
	public void DestroyAll()
	{
		Destroy(this.gameObject);
	}
	
	public bool PlayAudio(bool isCheck)
	{
		// With the check, sound starts only once the play position has reached the note; either
		// way a note sounds once until Clear.
		if (isCheck)
		{
			if (GetRemainValue() >= 0.0f && !_isPlayed)
			{
				PlayAudio();
				return true;
			}
		}
		else
		{
			if (!_isPlayed)
			{
				PlayAudio();
				return true;
			}
		}
		
		return false;
	}
	
	private void PlayAudio()
	{
		_isPlayed = true;
		
		// Mp3 notes start the song through GameAudio; other notes play their clip as a one-shot.
		if(_isMp3)
		{
			gameAudio.Play();
		}
		else
		{
			audioSource.PlayOneShot(audioClip);
		}
	}
	
	public float GetRemainValue(float playTune)
	{
		_playTune = playTune;
		return GetRemainValue();
	}
	
	/// <summary>
	/// Example: play position 10.5 with tune 10 and grid 0.25 gives 0.25; the value is negative
	/// before the note.
	/// </summary>
	protected float GetRemainValue()
	{
		return _playTune - (_noteInfo.tune + _noteInfo.grid);
	}
}
