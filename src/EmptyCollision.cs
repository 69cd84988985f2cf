// Own code: EmptyCollision, the collider behind the cage's birds and furniture that catches a press held on empty space.
using UnityEngine;

/// <summary>
/// 何もない所の当たり判定: a press held still on the empty cage (TouchEventCamera's messages, the
/// same hold as StationaryMove) catches it; while caught the birds ignore touches. It lets go when
/// the touch ends or a bird is stroked (CageManager.InitStationaryNotCat).
/// </summary>
public class EmptyCollision : MonoBehaviour {

	public CageManager cageManager;

	public bool catchFlag;

	private float count;
	/// <summary>Seconds a touch must stay still before the empty space is caught.</summary>
	private const float CatchLimit = 0.6f;

	void Update () {
		if (!catchFlag) {
			return;
		}
		if (Input.touchCount == 0) {
			InitStationary ();
			return;
		}
		TouchPhase phase = Input.GetTouch (0).phase;
		if (phase == TouchPhase.Ended || phase == TouchPhase.Canceled) {
			InitStationary ();
		}
	}

	private void TouchEventDown () {
		count = 0;
	}

	private void TouchEventStationary () {
		// Anything else caught, or a window open, restarts the hold.
		if (catchFlag || cageManager.CheckWindowOpen () || cageManager.CheckCatsCatch () || cageManager.CheckItemCatch ()) {
			count = 0;
			return;
		}
		count += Time.deltaTime;
		if (count >= CatchLimit) {
			count = 0;
			catchFlag = true;
		}
	}

	private void TouchEventUp () {
		InitStationary ();
	}

	public void InitStationary () {
		count = 0;
		catchFlag = false;
	}
}
