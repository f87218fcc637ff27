/*
 * Shows details of the song about to be played: its labels, the song graphic, the best score with
 * its grade sprite, and the current game speed. OnSpeed steps the stored speed within the range 1
 * to 10. OnYoutube opens the song's video link when one is set.
 */
using UnityEngine;

public class SongInfoUI : MonoBehaviour {

	public Music music;
	public TextMesh speedText;

	private PreListening _preListening;

	private MusicNoteData _music_note_data;

	public TextMesh _textBPM;
	public TextMesh _textSpeed;
	public TextMesh _textBestScore;
	public TextMesh _textScore;
	public tk2dSprite _sprGrade;

	public GameObject _objYoutubeLink;
	private string _strYoutubeLink;
	
	protected float scale = 1.17f;

	// Use this for initialization
	void Start () 
	{
		DEBUG.Log("[SongInfoUI.Start]");
		_textBPM.text = MyGameInfo.I.GetText(1010);
		_textSpeed.text = MyGameInfo.I.GetText(1011);
		_textBestScore.text = MyGameInfo.I.GetText(1012);
		_textScore.text = MyGameInfo.I.GetText(1013);

		SetMusicInfo ();
	}

	protected void SetMusicInfo(){

		MusicNoteData data = MyGameInfo.I.GetMusicNoteData ((int)BRIVONOR.Singleton<UserInfo>.I._musicinfoCurrPlay._lCurrPlayMusicNoteID);
		music.Init (new Vector3 (-20, -1, -1), new Vector3 (scale, scale, 1), data);
		_strYoutubeLink = data.youtube_link;

		MusicInfo musicInfo = BRIVONOR.Singleton<UserInfo>.I.GetMusicInfo (data.music_id);

		// Without a MusicInfo for this song, the score, grade and speed parts are skipped, and
		// speedText keeps its previous text.
		if (musicInfo == null) {
			return;
		}

		_textScore.text = MyGameInfo.I.GetText (1013);
		_sprGrade.gameObject.SetActive (false);
		// A best score of 0 or less counts as no score: the label text stays and the grade sprite
		// stays hidden.
		int score = BRIVONOR.Singleton<UserInfo>.I.GetBestScore ((int)BRIVONOR.Singleton<UserInfo>.I._musicinfoCurrPlay._lCurrPlayMusicNoteID);

		if (score > 0) {
			_textScore.text = Defines.GetStringCommaNum(score);

			_sprGrade.gameObject.SetActive (true);
			GAME_SCORE_GRADE grade = (GAME_SCORE_GRADE)BRIVONOR.Singleton<UserInfo>.I.GetGradeByScore (score, data.note_level);

			// A score that maps to an UNKNOWN grade keeps the grade sprite hidden even though a
			// score exists.
			if(grade == GAME_SCORE_GRADE.UNKNOWN)
			{
				_sprGrade.gameObject.SetActive (false);
			}else{
				_sprGrade.SetSprite (Defines.GetImgNameGrade(grade));
			}
		}


		int gameSpeed = BRIVONOR.Singleton<UserInfo>.I.GetGameSpeed ();
		BRIVONOR.Singleton<UserInfo>.I.SetGameSpeed (gameSpeed);
		
		speedText.text = string.Format("X {0}", gameSpeed);	
	}

	void OnYoutube()
	{
		// A value of "0" means no link. Any other value is appended to the youtu.be base to form
		// the URL.
		if(_strYoutubeLink != "0" && _strYoutubeLink != null)
		{
			Application.OpenURL("https://youtu.be/" + _strYoutubeLink);
		}
	}

	protected void OnSpeed(int index)
	{
		EffectSound.Instance.PlayEffectSound (SOUND_INDEX.BUTTON_BASE);
		int speed =BRIVONOR.Singleton<UserInfo>.I.GetGameSpeed();

		// Index 0 lowers the speed and any other index raises it. At a bound the tap only plays
		// the sound; for example, raising at 10 leaves the speed at 10.
		if (index == 0)
		{
			if (speed > 1)
			{
				speed --;
				BRIVONOR.Singleton<UserInfo>.I.SetGameSpeed(speed);
			}
		}
		else
		{
			if (speed < 10)
			{
				speed ++;
				BRIVONOR.Singleton<UserInfo>.I.SetGameSpeed(speed);
			}
		}

		speedText.text = string.Format("X {0}" , BRIVONOR.Singleton<UserInfo>.I.GetGameSpeed());	
	}
}
