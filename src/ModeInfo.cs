using System.Collections.Generic;

/// <summary>
/// One chart of a song: its key count, its zero-based difficulty (EASY = 0) and its tracks.
/// </summary>
public class ModeInfo
{
	public int keyCount;
	public int difficulty;
	public List<TrackInfo> listTrack = new List<TrackInfo>();
}
