/// <summary>
/// One note of a track. Its place in the song is tune + grid (BaseNote); a negative tune is not
/// drawn.
/// </summary>
public class NoteInfo
{
	public NOTE_TYPE type;
	public float tune;
	public float grid;
}
