/*
 * Moves a GameObject named "Point" with W, A, S and D inside a fixed rectangle and keeps this
 * camera centred on it, while the arrow keys change the tk2d camera's pixels-per-meter setting.
 * Update reads zoom input, then point input, then copies the point's position to the camera, so
 * the camera follows the movement made in the same frame.
 */
using UnityEngine;

public class CameraMove : MonoBehaviour
{
    private int addSight = 0;
    private float sight;
    private float BASESIGHT = 1.0f;
    private tk2dCamera cam;
    private GameObject point;
    private float speed = 20;
    private float OUTHEIGHT = 670;
    private float OUTWIDTH = 1230;

    void Start()
    {
        cam = GetComponent<tk2dCamera>();
        // SetSight uses cam, so the component must be fetched first.
        SetSight();

        point = GameObject.Find("Point");
    }

    void Update()
    {
        SightInput();
        PointInput();
        UpdateCamPos();
    }

    void SetSight()
    {
        // addSight works as a percentage: at 100 sight is 1 / 2 = 0.5, at -50 it is 1 / 0.5 = 2,
        // and at 0 it equals BASESIGHT.
        sight = BASESIGHT / (1.0f + (float)addSight / 100.0f);
        cam.CameraSettings.orthographicPixelsPerMeter = sight;
        // The new pixels-per-meter value is applied only once the camera matrix is rebuilt.
        cam.UpdateCameraMatrix();

        Debug.Log(addSight + " : " + sight);
    }

    void PointInput()
    {
        // Each held key moves the point by speed units every frame and then clamps it, so with
        // speed 20 a y of 660 becomes 680 and is cut back to 670.
        if (Input.GetKey(KeyCode.W))
        {
            Vector3 pos = point.transform.position;
            pos.y += speed;

            if (pos.y > OUTHEIGHT)
            {
                pos.y = OUTHEIGHT;
            }

            point.transform.position = pos;
        }

        if (Input.GetKey(KeyCode.S))
        {
            Vector3 pos = point.transform.position;
            pos.y -= speed;

            if (pos.y < -OUTHEIGHT)
            {
                pos.y = -OUTHEIGHT;
            }
            point.transform.position = pos;
        }

        if (Input.GetKey(KeyCode.A))
        {
            Vector3 pos = point.transform.position;
            pos.x -= speed;

            if (pos.x < -OUTWIDTH)
            {
                pos.x = -OUTWIDTH;
            }
            point.transform.position = pos;
        }

        if (Input.GetKey(KeyCode.D))
        {
            Vector3 pos = point.transform.position;
            pos.x += speed;


            if (pos.x > OUTWIDTH)
            {
                pos.x = OUTWIDTH;
            }
            point.transform.position = pos;
        }
    }

    void UpdateCamPos()
    {
        Vector3 pos = point.transform.position;
        // Only x and y follow the point, and the camera stays at z -10.
        pos.z = -10;
        transform.position = pos;
    }

    void SightInput()
    {
        if (Input.GetKey(KeyCode.UpArrow))
        {
            addSight++;
            SetSight();
        }

        // At -100 the divisor in SetSight reaches zero, so the zoom stops one step before.
        if (Input.GetKey(KeyCode.DownArrow) && addSight > -99)
        {
            addSight--;
            SetSight();
        }
    }
}
