/*
 * Plays the song through the native sound player and keeps its own play clock, _playTime, which
 * advances by Time.time deltas only while music has started and is not paused. Play and Resume
 * pause the notes and leave the clock stopped after asking the native player to start; StartGame
 * restarts both.
 */
using UnityEngine;
using System.Collections;

public class GameAudio : MonoBehaviour
{
	private NoteController _noteController;
	private AudioSource _audioSource;
	
	private bool _isMusicStart;
	private bool _isPause;
	
	private float _playTime;
	private float _lastTime;
	
	void Start()
	{
		AudioAction.I.SetGameAudio(this);
		_noteController = GetComponent<NoteController>();
		_audioSource = GetComponent<AudioSource>();
		_playTime = 0.0f;
		_isMusicStart = false;
	}
	
	void Update()
	{
		if (!_isMusicStart || _isPause)
		{
			return;
		}
		
		float curTime = Time.time;
		// _lastTime is reset on every start or resume, so time spent paused is never added.
		float diffTime = curTime - _lastTime;
		
		_lastTime = curTime;
		
		_playTime += diffTime;
	}
	
	public void SetAudio(AudioClip audioClip)
	{
	}
	
	public void Play()
	{
        float sync = 0.0f;
        // The sync setting is in milliseconds; -200 becomes -0.2 seconds.
        sync = UserInfo.I.GetSync()/1000.0f;
		
		_isMusicStart = true;
		_lastTime = Time.time;
		StartCoroutine(Play(sync));
	}
	
	private IEnumerator Play(float sync)
	{
        // Negative sync delays the native start from position 0 by that many seconds; positive
        // sync starts the native player that far in, for example 0.15 seconds sent as 150, and
        // sets the clock to match.
        if (sync < 0.0f)
        {
			yield return new WaitForSeconds(-sync);
            _noteController.GamePause();
            _isMusicStart = false;
            NativeManager.Instance.Call("sound.play", 0);

			yield return new WaitForSeconds(0.1f);
			NativeManager.Instance.Call("sound.volumeOn");
            _playTime = 0.0f;
        }
        else
        {
            _noteController.GamePause();
            _isMusicStart = false;
            NativeManager.Instance.Call("sound.play", (int)(sync * 1000.0f));
			
			yield return new WaitForSeconds(0.1f);
			NativeManager.Instance.Call("sound.volumeOn");
            _playTime = sync;
        }
	}
	
	public void StartGame()
	{
		_isMusicStart = true;
		_isPause = false;
		_noteController.GameResume();
		_lastTime = Time.time;
	}
	
	public void Pause()
	{
		_isPause = true;
		NativeManager.Instance.Call("sound.pause");
	}
	
	public void Resume()
	{
		_isPause = false;
		_lastTime = Time.time;
		StartCoroutine(AndroidResume());
	}
	
	/// <summary>
	/// Resumes native playback at the clock's position, for example 2.5 seconds sent as 2500, and
	/// pauses the notes again until StartGame.
	/// </summary>
	private IEnumerator AndroidResume()
	{
		if (_isMusicStart)
		{
			_isPause = true;
			_noteController.GamePause();
			NativeManager.Instance.Call("sound.resume", (int)(_playTime * 1000.0f));
			yield return new WaitForSeconds(0.1f);
			NativeManager.Instance.Call("sound.volumeOn");
		}
	}
	
	public void Stop()
	{
		NativeManager.Instance.Call("sound.stop");
	}
	
	public void Release()
    {
        _audioSource.clip = null;
        _audioSource = null;
	}
}
