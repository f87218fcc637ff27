using UnityEngine;

/// <summary>
/// Effect sounds, played over each other. arrayClip is indexed by SOUND_INDEX. A stored
/// EffectSound of 0 means on.
/// </summary>
public class EffectSound : MonoBehaviour
{
	private static EffectSound _instance;

	public static EffectSound Instance {
		get {
			return _instance;
		}
	}

	public AudioClip[] arrayClip;

	private AudioSource _audio;

	void Awake()
	{
		_instance = this;
		_audio = GetComponent<AudioSource>();
	}

	/// <summary>
	/// Does nothing while effects are off.
	/// </summary>
	public void PlayEffectSound(SOUND_INDEX eIndex)
	{
		if (BRIVONOR.Singleton<UserInfo>.I.GetEffectSound() != 0)
			return;

		_audio.PlayOneShot(arrayClip[(int)eIndex]);
	}

	public void SetState(int onOff)
	{
		BRIVONOR.Singleton<UserInfo>.I.SetEffectSound(onOff);

		if (onOff != 0)
			_audio.Stop();
	}
}
