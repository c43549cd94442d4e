/*
 * After updates each frame, fits this camera's viewport to the screen area between two world
 * markers seen by sourceCamera, scaling orthographic size with that area's height.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent (typeof(UnityEngine.Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
	public class UIViewport : MonoBehaviour
{
	public UnityEngine.Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;
	Camera mCam;

	void Start ()
	{
		mCam = GetComponent<Camera>();
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);
			// In viewport fractions: screen points (100,500) and (300,200) on 1000 by 1000 give x
			// 0.1, y 0.2, width 0.2, height 0.3.
			Rect subsection = new Rect(tl.x / Screen.width, br.y / Screen.height,
				(br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);
			
			float size = fullSize * subsection.height;

			if (subsection != mCam.rect) mCam.rect = subsection;
			if (mCam.orthographicSize != size) mCam.orthographicSize = size;
		}
	}
}
