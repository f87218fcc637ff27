/*
 * Unlocks achievement 1 when the unlock turn reaches 20 or more and achievement 2 at 60 or more,
 * each only while the user has not already cleared it.
 */
using UnityEngine;

/// <summary>
/// 업적 - Unlock 턴
/// </summary>
public class AchievementUnlockTurn : AchievementBase
{
	public override void Execute()
	{
		bool achiv = BRIVONOR.Singleton<UserInfo>.I.IsClearAchievement(1);
		
		if(achiv == false)
		{
			int turn = BRIVONOR.Singleton<UserInfo>.I.GetUnlockTurn();
			
			if(turn >= 20)
			{
				NativeCall_GameCenter.Instance.UnLockAchievement(1);
			}
		}
		
		achiv = BRIVONOR.Singleton<UserInfo>.I.IsClearAchievement(2);
		
		if(achiv == false)
		{
			int turn = BRIVONOR.Singleton<UserInfo>.I.GetUnlockTurn();
			
			if(turn >= 60)
			{
				NativeCall_GameCenter.Instance.UnLockAchievement(2);
			}
		}
	}
}
