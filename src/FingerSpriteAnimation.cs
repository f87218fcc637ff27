/*
 * Blinks a finger hint by showing the children "finger_on" and "finger_off" in turn, 0.3 seconds
 * each, for as long as the coroutine runs. Both children must exist when Start runs, because
 * FindChild's result is used directly.
 */
using UnityEngine;
using System.Collections;

public class FingerSpriteAnimation : MonoBehaviour {

	GameObject finger_on;
	GameObject finger_off;
	// Use this for initialization
	void Start () {
		finger_on = gameObject.transform.FindChild("finger_on").gameObject;
		finger_off = gameObject.transform.FindChild("finger_off").gameObject;	
		StartCoroutine( PlayAnimation());
	}

	IEnumerator PlayAnimation(){
		while(true){
			finger_on.SetActive(true);
			finger_off.SetActive(false);
			yield return new WaitForSeconds(0.3f);
			finger_on.SetActive(false);
			finger_off.SetActive(true);
			yield return new WaitForSeconds(0.3f);
		}
	}
}
