using UnityEngine;

/// <summary>
/// Mirrors the input window's label into a display label every frame, so the display always shows
/// the current typed text.
/// </summary>
public class InputName : MonoBehaviour {
	public UILabel textMesh;							// テキスト読み込み先
	public UILabel uiLabel;								// 入力ウィンドウ
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start () {
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update () {
		UpdateInput ();
	}
	
	/// <summary>
	/// Updates the input.
	/// </summary>
	private void UpdateInput () {
		textMesh.text = uiLabel.text;
	}
}
