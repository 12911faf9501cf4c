using UnityEngine;

/// <summary>
/// Attach to a camera, then specify two objects whose screen positions will serve as the top-left and bottom-right corners for the camera's viewport.
/// </summary>

[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
[RequireComponent(typeof(Camera))]
public class UIViewport : MonoBehaviour
{
	/// <summary>
	/// Defaults to Camera.main in Start when left empty; topLeft and bottomRight are projected
	/// through it.
	/// </summary>
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;

	Camera mCam;
	
	void Start () { mCam = camera; if (sourceCamera == null) sourceCamera = Camera.main; }

	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			// Screen-space y grows upward, so br supplies the bottom edge and tl the top edge.
			Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);

			// Viewport rect in 0..1 units, e.g. screen 1000x500, tl (100,400), br (600,100) gives
			// x 0.1, y 0.2, width 0.5, height 0.6.
			Rect rect = new Rect(tl.x / Screen.width, br.y / Screen.height,
				(br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);

			// Scaling by rect height keeps the on-screen scale that fullSize gives at full height;
			// with height 0.6 and fullSize 1 the size is 0.6.
			float size = fullSize * rect.height;

			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != size) mCam.orthographicSize = size;
		}
	}
}
