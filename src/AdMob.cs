/*
 * Receives ad result strings from native code and always shows the indicator first. A reward goes
 * to the FreeDiaPopup found by name. A Vungle failure falls back to AdColony, and an AdColony
 * failure falls back to AdMob. Only a close or a load failure hides the indicator here.
 */
using UnityEngine;

public class AdMob : MonoBehaviour {

	public void ShowAdCallback(string result) {

		DEBUG.Log("In ShowAdCallback");
		Indicator.I.Show(true);

		if(result.Equals("onRewarded")){
			GameObject freeDiaPopup = GameObject.Find("FreeDiaPopup");
			freeDiaPopup.GetComponent<FreeDiaPopup>().RewardProcess();
		}else if(result.Equals("onRewardedClosed")){
			Indicator.I.Hide();
		}else if(result.Equals("VungleFail")){
			NativeCall_Admob.Instance.ShowAdClolony();
		}else if(result.Equals("AdcolonyFail")){
			NativeCall_Admob.Instance.ShowAdMob();
		}else if(result.Equals("onAdFailedToLoad")){
			Indicator.I.Hide();
			PopupManager.I.OpenPopup(96);
		}
	}
}
