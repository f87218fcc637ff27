/*
 * Keeps a per-key-mode count of how often each result grade was reached and turns those counts
 * into achievement unlocks. SetMyGradeCount reads the current key type from UserInfo and adds one
 * to the matching PlayerPrefs counter, so counts persist between sessions. Execute later reads the
 * fifteen counters and, for indexes 19 to 48, asks NativeCall_GameCenter to unlock each
 * achievement whose threshold is met. The two methods share no fields, only the PlayerPrefs keys,
 * so a new count affects unlocks only once Execute runs after SetMyGradeCount.
 */
using UnityEngine;

public class AchievementGrade : AchievementBase
{
	/// <summary>
	/// Each getter reads one PlayerPrefs integer keyed by key mode and grade, and Unity returns 0
	/// for a key never written, so a fresh install starts every count at zero. Each setter
	/// overwrites the stored value.
	/// </summary>
	private int Get3KeySTARCount() { return PlayerPrefs.GetInt("3KeySTARCount"); }
	private void Set3KeySTARCount(int count) { PlayerPrefs.SetInt("3KeySTARCount", count); }
	
	private int Get3KeySSSCount() { return PlayerPrefs.GetInt("3KeySSSCount"); }
	private void Set3KeySSSCount(int count) { PlayerPrefs.SetInt("3KeySSSCount", count); }
	
	private int Get3KeySSCount() { return PlayerPrefs.GetInt("3KeySSCount"); }
	private void Set3KeySSCount(int count) { PlayerPrefs.SetInt("3KeySSCount", count); }
	
	private int Get3KeySCount() { return PlayerPrefs.GetInt("3KeySCount"); }
	private void Set3KeySCount(int count) { PlayerPrefs.SetInt("3KeySCount", count); }
	
	private int Get3KeyACount() { return PlayerPrefs.GetInt("3KeyACount"); }
	private void Set3KeyACount(int count) { PlayerPrefs.SetInt("3KeyACount", count); }
	
	/////////////////////////////////////////////////////////////////////////////
	private int Get4KeySTARCount() { return PlayerPrefs.GetInt("4KeySTARCount"); }
	/// <summary>
	/// The 4-key and 5-key pairs follow the same pattern with their own key prefix, so the three
	/// key modes never share a count.
	/// </summary>
	private void Set4KeySTARCount(int count) { PlayerPrefs.SetInt("4KeySTARCount", count); }
	
	private int Get4KeySSSCount() { return PlayerPrefs.GetInt("4KeySSSCount"); }
	private void Set4KeySSSCount(int count) { PlayerPrefs.SetInt("4KeySSSCount", count); }
	
	private int Get4KeySSCount() { return PlayerPrefs.GetInt("4KeySSCount"); }
	private void Set4KeySSCount(int count) { PlayerPrefs.SetInt("4KeySSCount", count); }
	
	private int Get4KeySCount() { return PlayerPrefs.GetInt("4KeySCount"); }
	private void Set4KeySCount(int count) { PlayerPrefs.SetInt("4KeySCount", count); }
	
	private int Get4KeyACount() { return PlayerPrefs.GetInt("4KeyACount"); }
	private void Set4KeyACount(int count) { PlayerPrefs.SetInt("4KeyACount", count); }
	
	/////////////////////////////////////////////////////////////////////////////
	private int Get5KeySTARCount() { return PlayerPrefs.GetInt("5KeySTARCount"); }
	private void Set5KeySTARCount(int count) { PlayerPrefs.SetInt("5KeySTARCount", count); }
	
	private int Get5KeySSSCount() { return PlayerPrefs.GetInt("5KeySSSCount"); }
	private void Set5KeySSSCount(int count) { PlayerPrefs.SetInt("5KeySSSCount", count); }
	
	private int Get5KeySSCount() { return PlayerPrefs.GetInt("5KeySSCount"); }
	private void Set5KeySSCount(int count) { PlayerPrefs.SetInt("5KeySSCount", count); }
	
	private int Get5KeySCount() { return PlayerPrefs.GetInt("5KeySCount"); }
	private void Set5KeySCount(int count) { PlayerPrefs.SetInt("5KeySCount", count); }
	
	private int Get5KeyACount() { return PlayerPrefs.GetInt("5KeyACount"); }
	private void Set5KeyACount(int count) { PlayerPrefs.SetInt("5KeyACount", count); }
	
	/////////////////////////////////////////////////////////////////////////////
	public void SetMyGradeCount(GAME_SCORE_GRADE grade)
	{
		// The key type comes from UserInfo at the time of the call rather than from a parameter,
		// so the grade is filed under whichever mode is current. A key type other than 3, 4 or 5
		// keys matches no case and records nothing.
		KEY_TYPE eKeyType = UserInfo.I.GetKeyType();
		switch(eKeyType)
		{
		case KEY_TYPE._3KEY:
		{
			// Each branch reads the count, then writes it back plus one: a stored 3KeySCount of 9
			// plus an S result becomes 10, which is enough for achievement 26 on the next Execute.
			// A grade other than A, S, SS, SSS or STAR matches no branch and changes nothing.
			if(grade == GAME_SCORE_GRADE.A) Set3KeyACount(Get3KeyACount()+1);
			else if(grade == GAME_SCORE_GRADE.S) Set3KeySCount(Get3KeySCount()+1);
			else if(grade == GAME_SCORE_GRADE.SS) Set3KeySSCount(Get3KeySSCount()+1);
			else if(grade == GAME_SCORE_GRADE.SSS) Set3KeySSSCount(Get3KeySSSCount()+1);
			else if(grade == GAME_SCORE_GRADE.STAR) Set3KeySTARCount(Get3KeySTARCount()+1);
			break;
		}
		case KEY_TYPE._4KEY:
		{
			if(grade == GAME_SCORE_GRADE.A) Set4KeyACount(Get4KeyACount()+1);
			else if(grade == GAME_SCORE_GRADE.S) Set4KeySCount(Get4KeySCount()+1);
			else if(grade == GAME_SCORE_GRADE.SS) Set4KeySSCount(Get4KeySSCount()+1);
			else if(grade == GAME_SCORE_GRADE.SSS) Set4KeySSSCount(Get4KeySSSCount()+1);
			else if(grade == GAME_SCORE_GRADE.STAR) Set4KeySTARCount(Get4KeySTARCount()+1);
			break;
		}
		case KEY_TYPE._5KEY:
		{
			if(grade == GAME_SCORE_GRADE.A) Set5KeyACount(Get5KeyACount()+1);
			else if(grade == GAME_SCORE_GRADE.S) Set5KeySCount(Get5KeySCount()+1);
			else if(grade == GAME_SCORE_GRADE.SS) Set5KeySSCount(Get5KeySSCount()+1);
			else if(grade == GAME_SCORE_GRADE.SSS) Set5KeySSSCount(Get5KeySSSCount()+1);
			else if(grade == GAME_SCORE_GRADE.STAR) Set5KeySTARCount(Get5KeySTARCount()+1);
			break;
		}
		}
	}
	
	/// <summary>
	/// Evaluates every grade achievement in one pass without consulting IsClearAchievement, so each
	/// met threshold calls UnLockAchievement again on every run, which repeats the native unlock
	/// and the local clear mark.
	/// </summary>
	public override void Execute()
	{
		// Indexes follow a fixed layout. Each key mode owns ten consecutive indexes: 3 keys from
		// 19, 4 keys from 29 and 5 keys from 39. Within each block come STAR at 10 and 1, then
		// SSS, SS, S and A, each at 50 and 10. For example, index 33 is 29 + 4, the 4-key SS count
		// checked against 50.
		for(int indexAchieve = 19; indexAchieve <= 48; indexAchieve++)
		{
			// Every index from 19 to 48 has its own case, so each pass of the loop runs exactly
			// one block.
			switch(indexAchieve)
			{
				// For each grade the larger threshold takes the lower index, so index 19 (10
				// STARs) comes before index 20 (1 STAR).
				case 19:
				{
					int count = Get3KeySTARCount();
					
					// The test is >= rather than ==, so a count that has gone past the threshold,
					// such as 12, still unlocks.
					if(count >= 10)
					{
						NativeCall_GameCenter.Instance.UnLockAchievement(indexAchieve);							
					}
					break;
				}

				// With a threshold of 1, the first STAR result in 3-key mode unlocks this index.
				case 20:
				{
					int count = Get3KeySTARCount();
					
					if(count >= 1)
					{
						NativeCall_GameCenter.Instance.UnLockAchievement(indexAchieve);							
					}
					break;
				}
					
				// From SSS down to A the pair of thresholds is 50 then 10, so 30 SSS results on 3
				// keys unlock 22 but not 21.
				case 21:
				{
					int count = Get3KeySSSCount();
					
					if(count >= 50)
					{
						NativeCall_GameCenter.Instance.UnLockAchievement(indexAchieve);							
					}
					break;
				}
				
				case 22:
				{
					int count = Get3KeySSSCount();
					
					if(count >= 10)
					{
						NativeCall_GameCenter.Instance.UnLockAchievement(indexAchieve);							
					}
					break;
				}

				case 23:
				{
					int count = Get3KeySSCount();
					
					if(count >= 50)
					{
						NativeCall_GameCenter.Instance.UnLockAchievement(indexAchieve);							
					}
					break;
				}
					
				
				case 24:
				{
					int count = Get3KeySSCount();
					
					if(count >= 10)
					{
						NativeCall_GameCenter.Instance.UnLockAchievement(indexAchieve);							
					}
					break;
				}
				
				case 25:
				{
					int count = Get3KeySCount();
					
					if(count >= 50)
					{
						NativeCall_GameCenter.Instance.UnLockAchievement(indexAchieve);							
					}
					break;
				}

				case 26:
				{
					int count = Get3KeySCount();
					
					if(count >= 10)
					{
						NativeCall_GameCenter.Instance.UnLockAchievement(indexAchieve);							
					}
					break;
				}
				
					
				case 27:
				{
					int count = Get3KeyACount();
					
					if(count >= 50)
					{
						NativeCall_GameCenter.Instance.UnLockAchievement(indexAchieve);							
					}
					break;
				}
					
				
				case 28:
				{
					int count = Get3KeyACount();
					
					if(count >= 10)
					{
						NativeCall_GameCenter.Instance.UnLockAchievement(indexAchieve);							
					}
					break;
				}
					
				// Index 29 starts the 4-key block, which mirrors 19 to 28 using the 4Key counters.
				case 29:
				{
					int count = Get4KeySTARCount();
					
					if(count >= 10)
					{
						NativeCall_GameCenter.Instance.UnLockAchievement(indexAchieve);							
					}
					break;
				}
				
				case 30:
				{
					int count = Get4KeySTARCount();
					
					if(count >= 1)
					{
						NativeCall_GameCenter.Instance.UnLockAchievement(indexAchieve);							
					}
					break;
				}
					
				case 31:
				{
					int count = Get4KeySSSCount();
					
					if(count >= 50)
					{
						NativeCall_GameCenter.Instance.UnLockAchievement(indexAchieve);							
					}
					break;
				}
				
				case 32:
				{
					int count = Get4KeySSSCount();
					
					if(count >= 10)
					{
						NativeCall_GameCenter.Instance.UnLockAchievement(indexAchieve);							
					}
					break;
				}

				case 33:
				{
					int count = Get4KeySSCount();
					
					if(count >= 50)
					{
						NativeCall_GameCenter.Instance.UnLockAchievement(indexAchieve);							
					}
					break;
				}
				
				
				case 34:
				{
					int count = Get4KeySSCount();
					
					if(count >= 10)
					{
						NativeCall_GameCenter.Instance.UnLockAchievement(indexAchieve);							
					}
					break;
				}
				
				case 35:
				{
					int count = Get4KeySCount();
					
					if(count >= 50)
					{
						NativeCall_GameCenter.Instance.UnLockAchievement(indexAchieve);							
					}
					break;
				}

				case 36:
				{
					int count = Get4KeySCount();
					
					if(count >= 10)
					{
						NativeCall_GameCenter.Instance.UnLockAchievement(indexAchieve);							
					}
					break;
				}

				
				case 37:
				{
					int count = Get4KeyACount();
					
					if(count >= 50)
					{
						NativeCall_GameCenter.Instance.UnLockAchievement(indexAchieve);							
					}
					break;
				}
				
				
				case 38:
				{
					int count = Get4KeyACount();
									
					if(count >= 10)
					{
						NativeCall_GameCenter.Instance.UnLockAchievement(indexAchieve);							
					}
					break;
				}
				
				// Index 39 starts the 5-key block, with the same ten-slot pattern on the 5Key
				// counters.
				case 39:
				{
					int count = Get5KeySTARCount();
					
					if(count >= 10)
					{
						NativeCall_GameCenter.Instance.UnLockAchievement(indexAchieve);							
					}
					break;
				}

				case 40:
				{
					int count = Get5KeySTARCount();
					
					if(count >= 1)
					{
						NativeCall_GameCenter.Instance.UnLockAchievement(indexAchieve);							
					}
					break;
				}

					
				case 41:
				{
					int count = Get5KeySSSCount();
					
					if(count >= 50)
					{
						NativeCall_GameCenter.Instance.UnLockAchievement(indexAchieve);							
					}
					break;
				}

				
				case 42:
				{
					int count = Get5KeySSSCount();
					
					if(count >= 10)
					{
						NativeCall_GameCenter.Instance.UnLockAchievement(indexAchieve);							
					}
					break;
				}
					

				
				case 43:
				{
					int count = Get5KeySSCount();
					
					if(count >= 50)
					{
						NativeCall_GameCenter.Instance.UnLockAchievement(indexAchieve);							
					}
					break;
				}
					
				
				case 44:
				{
					int count = Get5KeySSCount();
					
					if(count >= 10)
					{
						NativeCall_GameCenter.Instance.UnLockAchievement(indexAchieve);							
					}
					break;
				}
				
				case 45:
				{
					int count = Get5KeySCount();
					
					if(count >= 50)
					{
						NativeCall_GameCenter.Instance.UnLockAchievement(indexAchieve);							
					}
					break;
				}
				
				case 46:
				{
					int count = Get5KeySCount();
					
					if(count >= 10)
					{
						NativeCall_GameCenter.Instance.UnLockAchievement(indexAchieve);							
					}
					break;
				}
				
				case 47:
				{
					int count = Get5KeyACount();
					
					if(count >= 50)
					{
						NativeCall_GameCenter.Instance.UnLockAchievement(indexAchieve);							
					}
					break;
				}
				
				// Index 48, the 5-key A count checked against 10, is the last slot, and the loop
				// ends after it.
				case 48:
				{
					int count = Get5KeyACount();
					
					if(count >= 10)
					{
						NativeCall_GameCenter.Instance.UnLockAchievement(indexAchieve);							
					}
					break;
				}
			}
		}
		return;
	}
}
