/*
 * Each LateUpdate, fits this camera's viewport to the screen rectangle between two marker
 * transforms, as seen by a source camera. It also scales the orthographic size by the same height
 * fraction, so the content keeps the source camera's scale. It runs in edit mode too and does
 * nothing while either marker is unset.
 */
using UnityEngine;
 
/// <summary>
/// Small addition to the standard Viewport script included with NGUI. Allows the camera to be automatically resized to be restricted within the specified area.
/// </summary>
[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class UIViewportCustom : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;
	
	private Camera mCam;
 
	void Start ()
	{
		mCam = GetComponent<Camera>();
		// Falls back to the main camera when no source camera is assigned.
		if (sourceCamera == null) sourceCamera = Camera.main;
	}
 
	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 topLeftScreen = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 bottomRightScreen = sourceCamera.WorldToScreenPoint(bottomRight.position);
 
			// Viewport rects are normalized 0 to 1 from the bottom-left corner, so x comes from
			// the top-left marker and y from the bottom-right one.
			Rect rect = new Rect(
				topLeftScreen.x / Screen.width,
				bottomRightScreen.y / Screen.height,
				(bottomRightScreen.x - topLeftScreen.x) / Screen.width,
				(topLeftScreen.y - bottomRightScreen.y) / Screen.height);
			
			// A source viewport taller than wide uses the full screen height as reference;
			// otherwise its share of it. Markers 300 px apart on a 1200 px screen give
			// adjustHeight 0.25 and an ortho size of fullSize × 0.25.
			float sourceHeight = sourceCamera.rect.height > sourceCamera.rect.width ? Screen.height : Screen.height * sourceCamera.rect.height;
			float adjustHeight = (topLeftScreen.y - bottomRightScreen.y) / sourceHeight;
			
			float adjustOrthoSize = fullSize * adjustHeight;
			
			// Writes happen only on change, so an unchanged frame leaves the camera untouched.
			if (rect != mCam.rect)
			{
				mCam.rect = rect;
			}
			
			if (mCam.orthographicSize != adjustOrthoSize)
			{
				mCam.orthographicSize = adjustOrthoSize;
			}
		}
	}
}
