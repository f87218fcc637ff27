/*
 * Copies a screen region into a texture, taking coordinates in a 1280x720 layout that is scaled by
 * screen width and offset for extra height.
 */
using UnityEngine;

public class ScreenShotManager {
	
	private const float
	BASE_WIDTH = 1280f,
	BASE_HEIGHT = 720f;
	
	private static ScreenShotManager _instance;


	public static ScreenShotManager Instance{
		get{
			if(_instance == null){
				_instance = new ScreenShotManager () ;
			}
			return _instance ;
		}
	}
	
	public Texture2D ScreenShot(float x, float y, float width, float height){
		float rate = Screen.width/BASE_WIDTH;
		float screenHeight = Screen.height/rate;
		// This is half the extra height, in pixels. At 1920x1200, rate is 1.5, screenHeight is 800
		// and deadZone is 60, so y=100 reads from row 210.
		float deadZone = ((screenHeight-BASE_HEIGHT)/2)*rate;
		
		int regionX = (int)(x * rate);
		int regionY = (int)(y * rate + deadZone);
		int regionWidth = (int)(width * rate);
		int regionHeight = (int)(height * rate);
		
		Texture2D screenShot = new Texture2D(regionWidth, regionHeight, TextureFormat.RGB24, false);
		screenShot.ReadPixels(new Rect(regionX, regionY, regionWidth, regionHeight), 0, 0);
		screenShot.Apply ();		
		
		return screenShot;
	}
}
