/*
 * Fills a music entry's UI from a chart record and a song record: title, artist, level, key and
 * difficulty texts, a row of BPM markers, and the cover sprite placed at the given position and
 * scale. Each text field is optional and is skipped when unassigned. When a PreListening component
 * is present, Init either loads the preview from local storage or, when online, shows a download
 * button that PrelisteningDown uses to fetch it.
 */
using UnityEngine;

public class Music : MonoBehaviour
{
	public GameObject downLoadButton;
	public tk2dSprite musicSprite;
	public TextMesh keyText;
	public TextMesh difficultyText;
	public TextMesh songTitleText;
	public TextMesh writerText;
	public TextMesh levelText;
	public GameObject[] bpms;

	private PreListening _prelistening;

	/// <summary>
	/// music_info is looked up from music_note_data when it is omitted, so at least one must be
	/// given. The level, key and difficulty texts read music_note_data directly, so it is needed
	/// whenever those fields are assigned.
	/// </summary>
	public void Init(Vector3 pos, Vector3 scale, MusicNoteData music_note_data = null, MusicInfo music_info = null)
	{
		if (music_info == null)
			music_info = BRIVONOR.Singleton<UserInfo>.I.GetMusicInfo(music_note_data.music_id);

		if (songTitleText != null)
		{
			// Song ID 1009 gets a fixed suffix after its title.
			if (music_info.GetMusicID() == 1009)
				songTitleText.text = music_info.GetTitle() + "  [Free2]";
			else
				songTitleText.text = music_info.GetTitle();

			ScrolledText scrolled = songTitleText.GetComponent<ScrolledText>();
			if (scrolled != null)
				scrolled.SetScroll();
		}

		if (writerText != null)
			writerText.text = music_info.GetArtist();

		if (levelText != null)
			levelText.text = string.Format("{0}{1}", MyGameInfo.I.GetText(8019), music_note_data.note_level);

		if (keyText != null)
			keyText.text = MyGameInfo.I.GetStringKeyType((KEY_TYPE)music_note_data.key_type);

		if (difficultyText != null)
			difficultyText.text = MyGameInfo.I.GetStringDifficultyType((DIFFICULTY_TYPE)music_note_data.diff_type);

		// The markers run only when there are exactly ten. All are hidden first, then bpm_grade of
		// them are shown counting from the end; for example, grade 3 shows bpms[9], bpms[8] and
		// bpms[7].
		if (bpms != null && bpms.Length == 10)
		{
			for (int i = 0; i < bpms.Length; i++)
			{
				bpms[i].SetActive(false);
			}
			for (int i = 0; i < music_info._music_data.bpm_grade; i++)
			{
				bpms[bpms.Length - 1 - i].SetActive(true);
			}
		}

		musicSprite.SetSprite(music_info.GetFileName());
		musicSprite.transform.localPosition = pos;
		musicSprite.scale = scale;

		_prelistening = GetComponent<PreListening>();
		// The button starts hidden and stays hidden when a local copy exists. It is shown only
		// when there is no local copy and the network is online.
		if (_prelistening != null)
		{
			downLoadButton.SetActive(false);
			if (_prelistening.CheckFile(music_info))
			{
				_prelistening.LoadFromClient();
			}
			else if (CNetwork.I.IsOnline())
			{
				downLoadButton.SetActive(true);
			}
		}
	}

	void OnPreListening()
	{
		PopupManager.I.OpenPopup(73);
	}

	/// <summary>
	/// Relies on Init having found a PreListening component. The button is hidden after the server
	/// copy is requested.
	/// </summary>
	public void PrelisteningDown()
	{
		_prelistening.LoadFromServer();
		downLoadButton.SetActive(false);
	}
}
