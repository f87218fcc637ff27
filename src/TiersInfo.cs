/*
 * Maps a tier experience value stored in PlayerPrefs to a tier, and to the height of a progress
 * bar within that tier.
 */
using UnityEngine;

public class TiersInfo : BRIVONOR.Singleton<TiersInfo> {

	public enum TIERS
	{
		NON, // 0
		BRONZ_THREE, // 1
		BRONZ_TWO, // 2
		BRONZ_ONE, // 3
		SILVER_THREE, // 4
		SILVER_TWO, // 5
		SILVER_ONE, // 6
		GOLD_THREE, // 7
		GOLD_TWO, // 8
		GOLD_ONE, // 9
		GOLD_STAR, // 10
		NOT_AVAILABLE = NON,
	}

	/// <summary>
	/// Bar height that a completely filled tier reaches.
	/// </summary>
	private float maxBarSize = 200f;

	//티어 익스
	public void SetTiersExp( int exp) {

		PlayerPrefs.SetInt("TiersExp", exp);
	}

	public int GetTiersExp() {

		return PlayerPrefs.GetInt ("TiersExp");
	}

	//현재 티어
	public TiersInfo.TIERS GetTires() {

		// A missing key reads as 0, and any value under 10, negatives included, is BRONZ_THREE, so
		// NON is never returned. Each later threshold doubles, from 20 up to 2560.
		int exp = GetTiersExp ();

		if (exp < 10) {
			return TiersInfo.TIERS.BRONZ_THREE;

		} else if (exp < 20) {
			return TiersInfo.TIERS.BRONZ_TWO;

		} else if (exp < 40) {
			return TiersInfo.TIERS.BRONZ_ONE;

		} else if (exp < 80) {
			return TiersInfo.TIERS.SILVER_THREE;

		} else if (exp < 160) {
			return TiersInfo.TIERS.SILVER_TWO;

		} else if (exp < 320) {
			return TiersInfo.TIERS.SILVER_ONE;
			
		} else if (exp < 640) {
			return TiersInfo.TIERS.GOLD_THREE;
			
		} else if (exp < 1280) {
			return TiersInfo.TIERS.GOLD_TWO;

		} else if (exp < 2560) {
			return TiersInfo.TIERS.GOLD_ONE;

		} else {
			return TiersInfo.TIERS.GOLD_STAR;

		}

	}

	public float GetBarSize() {//y size

		float tieresSize = 0;

		switch (GetTires ()) {
		case TiersInfo.TIERS.BRONZ_THREE :
			// Each case takes the experience above the tier's lower bound and divides by the
			// tier's span, so a full tier fills maxBarSize. For a value of 25 in BRONZ_ONE the bar
			// is 200 / 20 * (25 - 20) = 50. GOLD_STAR has no upper bound, so its bar passes 200
			// once the value passes 5120.
			tieresSize = maxBarSize / 10 * I.GetTiersExp();
			break;

		case TiersInfo.TIERS.BRONZ_TWO :
			tieresSize = maxBarSize / 10 * (I.GetTiersExp() - 10);
			break;

		case TiersInfo.TIERS.BRONZ_ONE :
			tieresSize = maxBarSize / 20 * (I.GetTiersExp() - 20);
			break;

		case TiersInfo.TIERS.SILVER_THREE :
			tieresSize = maxBarSize / 40 * (I.GetTiersExp() - 40);
			break;

		case TiersInfo.TIERS.SILVER_TWO :
			tieresSize = maxBarSize / 80 * (I.GetTiersExp() - 80);
			break;

		case TiersInfo.TIERS.SILVER_ONE :
			tieresSize = maxBarSize / 160 * (I.GetTiersExp() - 160);
			break;

		case TiersInfo.TIERS.GOLD_THREE :
			tieresSize = maxBarSize / 320 * (I.GetTiersExp() - 320);
			break;

		case TiersInfo.TIERS.GOLD_TWO :
			tieresSize = maxBarSize / 640 * (I.GetTiersExp() - 640);
			break;

		case TiersInfo.TIERS.GOLD_ONE :
			tieresSize = maxBarSize / 1280 * (I.GetTiersExp() - 1280);
			break;

		case TiersInfo.TIERS.GOLD_STAR :
			tieresSize = maxBarSize / 2560 * (I.GetTiersExp() - 2560);
			break;
		}

		return tieresSize;
	}
}
