/*
 * Checks play-related achievements and unlocks those newly met through NativeCall_GameCenter,
 * skipping any index UserInfo already marks cleared. Index 13 depends on whether the music now
 * being played reports IsPayCost. Indexes 14 to 16 compare the played-music count with 50, 100 and
 * 200, and 17 and 18 compare the best-music count with 10 and 20.
 */
using UnityEngine;

public class AchievementPlayMusic : AchievementBase
{
	public override void Execute()
	{
		bool bClear = UserInfo.I.IsClearAchievement(13);
		
		if(bClear == false)
		{
			// The note data is found by the current play's note ID, and its music_id then selects
			// the MusicInfo. Both lookups run only while achievement 13 is still open.
			MusicNoteData currMusicNoteData = MyGameInfo.I.GetMusicNoteData(UserInfo.I._musicinfoCurrPlay._lCurrPlayMusicNoteID);
			MusicInfo currMusicInfo = UserInfo.I.GetMusicInfo(currMusicNoteData.music_id);
			
			if(currMusicInfo.IsPayCost() == true)
			{
				NativeCall_GameCenter.Instance.UnLockAchievement(13);
			}
		}	
		
		
		for(int i = 14; i <= 18; i++)
		{
			bClear = UserInfo.I.IsClearAchievement(i);
			
			if(bClear == false)
			{ 
				switch(i)
				{
				case 14:
					int playMusicCount_1 = UserInfo.I.GetCountPlayedMusic();
					if(playMusicCount_1 >= 50)
					{
						NativeCall_GameCenter.Instance.UnLockAchievement(i);
					}
					break;
					
				case 15:
					int playMusicCount_2 = UserInfo.I.GetCountPlayedMusic();
					if(playMusicCount_2 >= 100)
					{
						NativeCall_GameCenter.Instance.UnLockAchievement(i);
					}
					break;
					
				case 16:
					int playMusicCount_3 = UserInfo.I.GetCountPlayedMusic();
					if(playMusicCount_3 >= 200)
					{
						NativeCall_GameCenter.Instance.UnLockAchievement(i);
					}
					break;
					
				case 17:
					int bestMusicCount_1 = UserInfo.I.GetCountBestMusic();
					if(bestMusicCount_1 >= 10)
					{
						NativeCall_GameCenter.Instance.UnLockAchievement(i);
					}
					break;
					
				case 18:
					int bestMusicCount_2 = UserInfo.I.GetCountBestMusic();
					if(bestMusicCount_2 >= 20)
					{
						NativeCall_GameCenter.Instance.UnLockAchievement(i);
					}
					break;
				}
			}
		}
		return;
	}
}
