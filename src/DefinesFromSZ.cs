/*
 * Static helpers that turn cost types, score grades and skin parts into sprite names, format a
 * price by system language, and step an index forward or back with wraparound. Each method works
 * on its arguments alone and shares no state.
 */
using System;
using UnityEngine;


public partial class Defines
{
	public static string GetImgNameCostType(int iCostType)
	{
		// Only cost type 1 has an image; any other value returns "None".
		string strImgName = "None";
		switch(iCostType) {
			case 1: strImgName = "money_dia_50px"; break;
		}
		
		return strImgName;
	}
	
	public static string GetImgNameGrade(GAME_SCORE_GRADE eGrade)
	{
		string strImgName = string.Empty;
		switch(eGrade) {
		case GAME_SCORE_GRADE.STAR:		strImgName = "Rank0";						break;
		case GAME_SCORE_GRADE.SSS:		strImgName = "Rank1";						break;
		case GAME_SCORE_GRADE.SS:		strImgName = "Rank2";						break;
		case GAME_SCORE_GRADE.S:		strImgName = "Rank3";						break;
		case GAME_SCORE_GRADE.A:		strImgName = "Rank4";						break;
		case GAME_SCORE_GRADE.B:		strImgName = "Rank5";						break;
		case GAME_SCORE_GRADE.C:		strImgName = "Rank6";						break;
		case GAME_SCORE_GRADE.D:		strImgName = "Rank7";						break;
		case GAME_SCORE_GRADE.E:		strImgName = "Rank8";						break;
		// UNKNOWN gives an empty name on purpose; an unlisted grade also returns empty, but logs
		// an error first.
		case GAME_SCORE_GRADE.UNKNOWN:	strImgName = string.Empty;					break;
		default:						DEBUG.LogError("[GetImgNameGrade][Grade:{0} is failed]", (int)eGrade); break;
		}
		
		return strImgName;
	}
	
	public static string GetImgNameSkin(SKIN_TYPE eSkinType, SKIN_PARTS eSkinParts)
	{
		string strImgName = "None";
		// The parts enum counts from zero while sprite names count from one, so DRAGON with part
		// value 0 gives "skin101_1".
		int iParts = ((int)eSkinParts) + 1;
		switch(eSkinType) {
		case SKIN_TYPE.BASE:	strImgName = string.Format("skin100_{0}", iParts);	break;
		case SKIN_TYPE.DRAGON:	strImgName = string.Format("skin101_{0}", iParts);	break;
		case SKIN_TYPE.RAINBOW:	strImgName = string.Format("skin102_{0}", iParts);	break;
		case SKIN_TYPE.SNOW:	strImgName = string.Format("skin103_{0}", iParts);	break;
		}
		return strImgName;
	}
	
	/// <summary>
	/// Formats the price.
	/// </summary>
	/// <returns>The price.</returns>
	/// <param name="fPrice">Price.</param>
	/// <param name="sysLanguage">Sys language.</param>
	public static string FormatPrice(float fPrice, SystemLanguage sysLanguage) {
		string strRet	= string.Empty;
		// Every language except Korean falls back to the en-US currency format.
		switch(sysLanguage) {
		case SystemLanguage.English:	strRet = string.Format(System.Globalization.CultureInfo.CreateSpecificCulture("en-US"), "{0:C}", fPrice); break;
		case SystemLanguage.Korean:		strRet = string.Format(System.Globalization.CultureInfo.CreateSpecificCulture("ko-KR"), "{0:C}", fPrice); break;
		default:						strRet = string.Format(System.Globalization.CultureInfo.CreateSpecificCulture("en-US"), "{0:C}", fPrice); break;
		}
		
		return strRet;
	}

	public static int GetNextAddress(Array __array, int __idx)
	{
		// On a length-4 array, index 3 or any larger index wraps to 0; otherwise it returns idx +
		// 1.
		if(__idx >= __array.Length -1) return 0;
		return __idx + 1;
	}
	
	public static int GetPrevAddress(Array __array, int __idx)
	{
		// Index 0 or any negative index wraps to the last slot, 3 for a length-4 array.
		if(__idx <= 0) return __array.Length - 1;
		return __idx - 1;
	}
	
	/// <summary>
	/// Same wraparound as the Array overloads, but the caller passes the length directly.
	/// </summary>
	public static int GetNextAddress(int __arrayLength, int __idx)
	{
		if(__idx >= __arrayLength -1) return 0;
		return __idx + 1;
	}
	
	public static int GetPrevAddress(int __arrayLength, int __idx)
	{
		if(__idx <= 0) return __arrayLength - 1;
		return __idx - 1;
	}
}
