/*
 * Unlocks platform achievements 7 to 12 from the user's stored battle results: 7, 8, 9 and 10 need
 * at least 10, 50, 100 and 500 wins, while 11 and 12 need at least 10 and 50 losses.
 */
using UnityEngine;

/// <summary>
/// 업적 - 대결승패
/// </summary>
public class AchievementMulti : AchievementBase
{
	public override void Execute()
	{
		int nWinCount = BRIVONOR.Singleton<UserInfo>.I.GetWinPoint();
		int nLoseCount = BRIVONOR.Singleton<UserInfo>.I.GetLosePoint();

		// Unlike the skin and unlock-turn achievements, no IsClearAchievement check is made, so
		// every threshold that is met calls UnLockAchievement again each time Execute runs.
		for(int i = 7; i <= 12; i++)
		{
			switch(i)
			{
			case 7:
				if(nWinCount >= 10)
				{
					NativeCall_GameCenter.Instance.UnLockAchievement(i);
				}
				break;

			case 8:
				if(nWinCount >= 50)
				{
					NativeCall_GameCenter.Instance.UnLockAchievement(i);
				}
				break;

			case 9:
				if(nWinCount >= 100)
				{
					NativeCall_GameCenter.Instance.UnLockAchievement(i);
				}
				break;

			case 10:
				if(nWinCount >= 500)
				{
					NativeCall_GameCenter.Instance.UnLockAchievement(i);
				}
				break;

			case 11:
				if(nLoseCount >= 10)
				{
					NativeCall_GameCenter.Instance.UnLockAchievement(i);
				}
				break;

			case 12:
				if(nLoseCount >= 50)
				{
					NativeCall_GameCenter.Instance.UnLockAchievement(i);
				}
				break;
			}
		}
	}
}
