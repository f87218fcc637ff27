using UnityEngine;

/// <summary>
/// Attach to a camera that will be used with a UIPanel to avoid overlapping transparent UI widgets.
/// The resulting render queues will be: 
/// -- source cameras (3D, non-UI objects) --
/// ------ UIViewport ------
/// -- UIPanel --
/// -- camera that has this script attached --
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;

	Camera mCam;

	void Start ()
	{
		mCam = camera;
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			if (topLeft.gameObject.activeInHierarchy)
			{
				var tl = sourceCamera.WorldToScreenPoint(topLeft.position);
				var br = sourceCamera.WorldToScreenPoint(bottomRight.position);

				// Screen y grows upward, so the frame's bottom edge comes from br.y. E.g. on a
				// 1000x500 screen, tl (100,400) and br (600,100) give rect (0.1, 0.2, 0.5, 0.6).
				Rect rect = new Rect(
					tl.x / Screen.width,
					br.y / Screen.height,
					(br.x - tl.x) / Screen.width,
					(tl.y - br.y) / Screen.height);

				// Orthographic size scales with the frame's share of screen height; fullSize
				// applies when the frame fills the whole height.
				float size = fullSize * rect.height;

				// Is there a visible change?
				if (rect != mCam.rect) mCam.rect = rect;
				if (mCam.orthographicSize != size) mCam.orthographicSize = size;
				mCam.enabled = true;
			}
			else
			{
				mCam.enabled = false;
			}
		}
	}
}
