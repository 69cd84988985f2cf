// Own code: AdjustAspect, keeps a camera's view at a fixed aspect ratio on any screen by letterboxing its viewport.
using UnityEngine;

/// <summary>
/// カメラのアスペクト比設定: the camera on this object draws into the largest centred part of the
/// screen whose width:height is width:height, with bars above and below or left and right.
/// ZoomOutButton switches it between 3:5 (portrait) and 5:3 (landscape) and calls Reset.
/// </summary>
public class AdjustAspect : MonoBehaviour {

	public float width = 3f;
	public float height = 5f;

	void Awake () {
		Reset ();
	}

	/// <summary>Sets the camera's viewport rect for the current screen and ratio.</summary>
	public void Reset () {
		Camera target = GetComponent<Camera> ();
		if (target == null || width <= 0f || height <= 0f || Screen.width <= 0 || Screen.height <= 0) {
			return;
		}
		float rate = ((float)Screen.width / Screen.height) / (width / height);
		if (rate < 1f) {
			// The screen is narrower: full width, bars above and below.
			target.rect = new Rect (0f, (1f - rate) / 2f, 1f, rate);
		} else {
			// The screen is wider: full height, bars left and right.
			target.rect = new Rect ((1f - 1f / rate) / 2f, 0f, 1f / rate, 1f);
		}
	}
}
