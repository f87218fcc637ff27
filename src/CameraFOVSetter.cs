/*
 * At start, sets the camera's vertical field of view so its horizontal coverage matches what a
 * 16:9 screen would show.
 */
using UnityEngine;

public class CameraFOVSetter : MonoBehaviour {

    // Use this for initialization
    void Start () {

        Camera camera = GetComponent<Camera>();
        float aspect = 16f / 9f;    // 원하는 상/하 비율
        float rad = camera.fieldOfView * Mathf.Deg2Rad;
        // Horizontal field of view the current setting spans at 16:9.
        float newFOV = 2 * Mathf.Atan(Mathf.Tan(rad / 2) * aspect);

        aspect = (float)Screen.width / (float)Screen.height;
        rad = 2 * Mathf.Atan(Mathf.Tan(newFOV / 2) / aspect);

        camera.fieldOfView = rad * Mathf.Rad2Deg;

    }
}
