/*
 * Unlocks achievements 3 to 6 from skins, skipping any the user has already cleared. Achievement 3
 * needs any owned part of skin kinds 1 to 3. Achievements 4, 5 and 6 each need the full DRAGON,
 * RAINBOW or SNOW set equipped.
 */
using UnityEngine;

/// <summary>
/// 업적 - 스킨 갖춤
/// </summary>
public class AchievementSkin : AchievementBase
{
	public override void Execute()
	{
		
		for(int i = 3; i <= 6; i++)
		{
			bool achiv = BRIVONOR.Singleton<UserInfo>.I.IsClearAchievement(i);
			if(achiv == false)
			{
				switch(i)
				{
				case 3:
					bool isOwn = false;
					for(int kindx = 1; kindx < 4; kindx++)
					{
						// The count is one less than the number of SKIN_PARTS names, so the last
						// enum member is never checked.
						for(int sidx = 0; sidx < System.Enum.GetNames(typeof(SKIN_PARTS)).Length - 1; sidx++)
						{
							isOwn = BRIVONOR.Singleton<UserInfo>.I.IsOwnSkin((SKIN_TYPE)kindx, (SKIN_PARTS)sidx);
							if(isOwn)
							{
								NativeCall_GameCenter.Instance.UnLockAchievement(i);
								// This break leaves only the parts loop, so the next skin kind is
								// still scanned.
								break;
							}
						}
					}
					break;
					
				case 4:
					bool isEquip = BRIVONOR.Singleton<UserInfo>.I.IsEquipedSkinSetAll(SKIN_TYPE.DRAGON);
					if(isEquip)
					{
						NativeCall_GameCenter.Instance.UnLockAchievement(i);
					}
					break;
					
				case 5:
					bool isEquip2 = BRIVONOR.Singleton<UserInfo>.I.IsEquipedSkinSetAll(SKIN_TYPE.RAINBOW);
					if(isEquip2)
					{
						NativeCall_GameCenter.Instance.UnLockAchievement(i);
					}
					break;
					
				case 6:
					bool isEquip3 = BRIVONOR.Singleton<UserInfo>.I.IsEquipedSkinSetAll(SKIN_TYPE.SNOW);
					if(isEquip3)
					{
						NativeCall_GameCenter.Instance.UnLockAchievement(i);
					}
					break;
				}
			}
		}
	}
}
