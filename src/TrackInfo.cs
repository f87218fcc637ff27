using System.Collections.Generic;

/// <summary>
/// One track of a chart. type holds a TRACK_TYPE ordinal (NOTE = 2 holds playable notes).
/// </summary>
public class TrackInfo
{
	public int type;
	public List<NoteInfo> listNote = new List<NoteInfo>();
}
