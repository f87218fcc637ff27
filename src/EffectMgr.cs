using System.Collections;
using UnityEngine;

/// <summary>
/// Calls a screen back when an Animation it started has finished, or after a wait. Made on a new
/// "EffectMgr" object when the scene has none.
/// </summary>
public class EffectMgr : MonoBehaviour
{
	private static EffectMgr _instance = null;

	public static EffectMgr Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = FindObjectOfType(typeof(EffectMgr)) as EffectMgr;

				if(_instance == null)
				{
					GameObject container = new GameObject("EffectMgr");
					_instance = container.AddComponent<EffectMgr>();
				}
			}
			return _instance;
		}
	}

	/// <summary>
	/// Plays anim and calls onEnd on the first frame after it that anim is no longer playing.
	/// </summary>
	public void Play(Animation anim, DelegateHandler onEnd)
	{
		anim.Play();
		StartCoroutine(WaitAnimation(anim, onEnd));
	}

	public void Wait(float seconds, DelegateHandler onEnd)
	{
		StartCoroutine(WaitSeconds(seconds, onEnd));
	}

	IEnumerator WaitAnimation(Animation anim, DelegateHandler onEnd)
	{
		yield return null;
		while (anim.isPlaying)
			yield return null;

		onEnd();
	}

	IEnumerator WaitSeconds(float seconds, DelegateHandler onEnd)
	{
		yield return new WaitForSeconds(seconds);

		onEnd();
	}
}
