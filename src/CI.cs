using UnityEngine;

public class CI : MonoBehaviour {
	
	private float startTime;
	private tk2dSprite sprite;
	private float alpha=0f;

	public float viewTime = 0f;
	// Use this for initialization
	void Start () {

		sprite = this.GetComponent<tk2dSprite>();
		startTime = Time.time;
	}
	
	// Update is called once per frame
	void Update () {
		ViewIntro();
	}

	void ViewIntro(){

		// When viewTime is 0, the fraction becomes infinite once any time passes, so LOAD is
		// requested on the next frame.
		float fracComplete = (Time.time-startTime)/viewTime;
		if(fracComplete>=1f){
			MainSystemManager.ChangePrefab(MainSystemManager.PREFAB_INDEX.LOAD);
		}
		
		
	}
}
