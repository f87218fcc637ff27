// Stand-in for 2D Toolkit's camera (tk2dCamera, tk2dCameraSettings): keeps its settings, nothing is drawn.
using UnityEngine;

public class tk2dCameraSettings
{
	public float orthographicPixelsPerMeter = 100;
}

public class tk2dCamera : MonoBehaviour
{
	tk2dCameraSettings _cameraSettings = new tk2dCameraSettings();
	public tk2dCameraSettings CameraSettings
	{
		get { return _cameraSettings; }
	}

	public void UpdateCameraMatrix()
	{
	}
}
