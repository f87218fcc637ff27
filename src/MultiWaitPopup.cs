using UnityEngine;

/// <summary>
/// Holds no logic; present only as an attachable component.
/// </summary>
public class MultiWaitPopup : MonoBehaviour {

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
