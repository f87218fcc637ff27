using UnityEngine;

/// <summary>
/// Background music on the "BGMAudio" object. arrayClip is indexed by BGM_INDEX. A stored
/// BgmSound of 0 means on; while it is off the clip is kept but not played.
/// </summary>
public class BGM : MonoBehaviour
{
	private static BGM _instance;

	public static BGM Instance {
		get {
			return _instance;
		}
	}

	public AudioClip[] arrayClip;

	private AudioSource _audio;
	private bool _bPrelistening;

	void Awake()
	{
		_instance = this;
		_audio = GetComponent<AudioSource>();
	}

	/// <summary>
	/// Replaces what is playing.
	/// </summary>
	public void Play(BGM_INDEX eIndex)
	{
		_Play(arrayClip[(int)eIndex], false);
	}

	/// <summary>
	/// Plays a song preview (PreListening).
	/// </summary>
	public void Play(AudioClip clip)
	{
		_Play(clip, true);
	}

	public void Stop()
	{
		_bPrelistening = false;
		_audio.Stop();
		_audio.clip = null;
	}

	public bool CheckPrelistening()
	{
		return _bPrelistening;
	}

	public void SetState(int onOff)
	{
		BRIVONOR.Singleton<UserInfo>.I.SetBgmSound(onOff);

		if (onOff != 0)
			_audio.Stop();
		else if (_audio.clip != null)
			_audio.Play();
	}

	void _Play(AudioClip clip, bool isPrelistening)
	{
		_bPrelistening = isPrelistening;
		_audio.Stop();
		_audio.clip = clip;

		if (BRIVONOR.Singleton<UserInfo>.I.GetBgmSound() == 0)
			_audio.Play();
	}
}
