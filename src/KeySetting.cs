/*
 * Converts between one index from 0 to 6 and a pair of key count and difficulty. SetDifficulty
 * reads key_type into the shared static keyMode and difficulty, and GetIndexKeyType turns enum
 * values back into that index.
 */
using UnityEngine;

public class KeySetting
{
	public static int keyMode;
	public static int difficulty;
	public static byte key_type;
	
	public static void SetDifficulty()
	{
		// A key_type above 6 matches no case and leaves keyMode and difficulty unchanged.
		switch(key_type)
		{
		case 0: // 3K Normal
			keyMode = 3;
			difficulty = 0;
			break;
		case 1: // 4K Easy
			keyMode = 4;
			difficulty = 0;
			break;
		case 2: // 4K Normal
			keyMode = 4;
			difficulty = 1;
			break;
		case 3: // 4K Hard
			keyMode = 4;
			difficulty = 2;
			break;
		case 4: // 5K Easy
			keyMode = 5;
			difficulty = 0;
			break;
		case 5: // 5K Normal
			keyMode = 5;
			difficulty = 1;
			break;
		case 6: // 5K Hard
			keyMode = 5;
			difficulty = 2;
			break;
		}
	}

	/// <summary>
	/// The 3-key mode has one slot, so it returns 0 for any difficulty. For example, 5 keys on
	/// NORMAL gives 5, and an unmatched pair returns -1.
	/// </summary>
	public static int GetIndexKeyType( KEY_TYPE eKeyType, DIFFICULTY_TYPE eDifficultyType )
	{
		if (eKeyType == KEY_TYPE._3KEY)
		{
			return 0;
		}
		else if (eKeyType == KEY_TYPE._4KEY)
		{
			switch (eDifficultyType)
			{
			case DIFFICULTY_TYPE.EASY:
				return 1;
			case DIFFICULTY_TYPE.NORMAL:
				return 2;
			case DIFFICULTY_TYPE.HARD:
				return 3;
			}
		}
		else if (eKeyType == KEY_TYPE._5KEY)
		{
			switch (eDifficultyType)
			{
			case DIFFICULTY_TYPE.EASY:
				return 4;
			case DIFFICULTY_TYPE.NORMAL:
				return 5;
			case DIFFICULTY_TYPE.HARD:
				return 6;
			}
		}

		return -1;
	}
}
