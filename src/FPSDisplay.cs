using UnityEngine;

/// <summary>
/// Frame rate read-out on the TextMesh of the "FPS" object, with the graphic options it was taken
/// under. NoteGame drives it only on the test server: Init and SetCurrentOption when the game
/// screen starts, SetIsPlaying when the notes start, isPlaying = false at the end. The rate is
/// measured only while isPlaying, once a second; the last value stays shown.
/// </summary>
public class FPSDisplay : MonoBehaviour
{
	public bool isPlaying;

	private string _strOption = string.Empty;
	private float _fDT;
	private int _iFrame;

	public void Init()
	{
		isPlaying = false;
		_fDT = 0;
		_iFrame = 0;
		GetComponent<TextMesh>().text = string.Empty;
	}

	public void SetCurrentOption()
	{
		_strOption = string.Format("Quality:{0} Effect:{1}", BRIVONOR.Singleton<UserInfo>.I.GetGraphicQuality(), BRIVONOR.Singleton<UserInfo>.I.GetGraphicEffect());
	}

	public void SetIsPlaying()
	{
		isPlaying = true;
	}

	void Update()
	{
		if (!isPlaying)
			return;

		_fDT += Time.deltaTime;
		_iFrame++;
		if (_fDT >= 1f)
		{
			GetComponent<TextMesh>().text = string.Format("FPS:{0:F1} {1}", _iFrame / _fDT, _strOption);
			_fDT = 0;
			_iFrame = 0;
		}
	}
}
