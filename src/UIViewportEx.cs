/*
 * Keeps this camera's viewport rect on the screen area between two world transforms as seen by
 * sourceCamera, which defaults to the main camera. It also scales orthographicSize by the rect's
 * height.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Ex Camera") ]
public class UIViewportEx : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1.0f;

	private Camera mCam;
	// Use this for initialization
	void Start ()
	{
		mCam = GetComponent<Camera>();
		if (sourceCamera == null)
		{
			sourceCamera = Camera.main;
		}
	}
	
	// Update is called once per frame
	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);
			Rect rect;
			// On a 1000x500 screen, tl at (100,400) and br at (600,100) give rect (0.1, 0.2, 0.5,
			// 0.6); with br below the screen, the bottom clamps to 0.
			if (br.y >= 0)
			{
				rect = new Rect(tl.x/Screen.width, br.y/Screen.height, (br.x - tl.x)/Screen.width, (tl.y - br.y)/Screen.height);
			}
			else
			{
				rect = new Rect(tl.x/Screen.width, 0, (br.x - tl.x)/Screen.width, tl.y/Screen.height);
			}
			float sizeScale = fullSize * rect.height;
			if (rect != mCam.rect)
			{
				mCam.rect = rect;
			}
			if (mCam.orthographicSize != sizeScale)
			{
				mCam.orthographicSize = sizeScale;
			}
		}
	}
}
