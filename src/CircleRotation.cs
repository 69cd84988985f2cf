// Own code: CircleRotation, a wheel of buttons (the header's weekly, difficult and battle buttons) that turns the next one to the front every few seconds.
using UnityEngine;

/// <summary>
/// The children sit round the wheel, slot i at i * 360 / count degrees clockwise from the front
/// (the wheel at angle a has the slot at a degrees in front). Every interval seconds the
/// wheel turns on by one slot at turnSpeed degrees a second; the children turn back by the same
/// angle, so they stay upright. With onlyMode it turns to onlyIndex and stays there.
/// SetAngleFromIndexLater puts a slot in front at once on the next frame, so it may be called
/// before this object starts or while it is inactive.
/// </summary>
public class CircleRotation : MonoBehaviour {
	public int count = 3;				// 円周上のボタン数
	public float interval = 3f;			// 1つのボタンを正面に置いておく秒数
	public float turnSpeed = 180f;		// 回転の速さ（度/秒）
	public bool onlyMode = false;		// trueならonlyIndexで止める
	public int onlyIndex = 0;

	private float angle;				// 今の角度
	private float targetAngle;			// 向かう角度（回り続けるので360を越えて増える）
	private float timer;
	private int laterIndex = -1;

	private float Step {
		get {
			return count > 0 ? 360f / count : 0f;
		}
	}

	/// <summary>Puts slot index in front on the next frame, without turning, and restarts the wait.</summary>
	public void SetAngleFromIndexLater(int index) {
		laterIndex = index;
	}

	void Update() {
		if(laterIndex >= 0) {
			targetAngle = laterIndex * Step;
			angle = targetAngle;
			laterIndex = -1;
			timer = 0f;
		} else if(onlyMode) {
			targetAngle = onlyIndex * Step;
		} else if(angle == targetAngle) {
			timer += Time.deltaTime;
			if(timer >= interval) {
				timer = 0f;
				targetAngle += Step;
			}
		}
		angle = Mathf.MoveTowards(angle, targetAngle, turnSpeed * Time.deltaTime);
		if(angle == targetAngle && targetAngle >= 360f) {
			// A full turn is the same place: keep the numbers small.
			angle -= 360f;
			targetAngle -= 360f;
		}
		SetAngle(angle);
	}

	private void SetAngle(float value) {
		transform.localEulerAngles = new Vector3(0f, 0f, value);
		foreach(Transform child in transform) {
			child.localEulerAngles = new Vector3(0f, 0f, -value);
		}
	}
}
