// Own code: BreathMove, a widget that swells and shrinks its scale in a slow pulse while it is enabled.
using UnityEngine;

/// <summary>
/// Draws the eye to a button: the scale goes up and down by amplitude (0.05 = 5%) once every
/// period seconds. Disabling or removing it puts the scale it started from back.
/// </summary>
public class BreathMove : MonoBehaviour {
	public float period = 1.2f;			// 1回の呼吸にかかる秒数
	public float amplitude = 0.05f;		// 拡大縮小の幅（元の大きさに対する割合）

	private Vector3 baseScale;
	private float timer;

	void Awake() {
		baseScale = transform.localScale;
	}

	void OnEnable() {
		timer = 0f;
	}

	void Update() {
		timer += Time.deltaTime;
		float rate = period > 0f ? 1f + amplitude * Mathf.Sin(timer / period * 2f * Mathf.PI) : 1f;
		transform.localScale = baseScale * rate;
	}

	void OnDisable() {
		transform.localScale = baseScale;
	}
}
