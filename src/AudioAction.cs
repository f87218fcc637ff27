/*
 * Lets native code start game audio by message. The instance registers itself in Start, and
 * StartGame forwards to whatever GameAudio SetGameAudio stored, doing nothing while none is set.
 */
using UnityEngine;


public class AudioAction : MonoBehaviour
{
	private static AudioAction _instance;
	public static AudioAction I
	{
		get{ return _instance; }
	}
	
	private GameAudio _gameAudio;

	private void Start()
	{
		_instance = this;
	}

	public void StartGame( string result )
	{
		if( _gameAudio != null )
		{
			_gameAudio.StartGame();
		}
	}

	public void SetGameAudio( GameAudio gameAudio )
	{
		_gameAudio = gameAudio;
	}

}
