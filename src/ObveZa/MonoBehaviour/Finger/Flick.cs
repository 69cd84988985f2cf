/*
 * Lets a finger drag this object with easing. When a touch begins, a temporary "Offset" pivot is
 * put at the touch's world point and the object is parented under it, so the object keeps its grab
 * offset. Each frame the pivot eases toward the latest touch point. Once the finger is lifted and
 * the pivot is within 0.01 units of its target, the object goes back to its old parent and the
 * pivot is destroyed.
 */
using UnityEngine;

namespace ObveZa.MonoBehaviour.Finger {
	public class Flick : UnityEngine.MonoBehaviour {
		public Camera mainCamera;

		/// <summary>
		/// Pivot that exists only while a flick is running; it is null or destroyed the rest of the
		/// time.
		/// </summary>
		private GameObject offset;

		/// <summary>
		/// Lerp rate per second. With speed 10 at 60 fps, t is about 0.17, so the pivot covers
		/// about 17% of the remaining distance each frame; when speed × deltaTime is 1 or more, it
		/// snaps to the target.
		/// </summary>
		public float speed;

		Vector3 oldPosition;
		Vector3 finishPosition;

		// Use this for initialization
		void Start() {

		}

		// Update is called once per frame
		void Update() {
			if(mainCamera == null) {
				mainCamera = Camera.main;
			}

			TouchFlick(0);
		}

		void TouchFlick(int index) {


			if(offset != null) {
				offset.transform.position = Vector3.Lerp(offset.transform.position, finishPosition, Time.deltaTime * speed);
				// It settles only once the finger is lifted, as MouseFlick waits for the button.
				if(Input.touchCount < index + 1 && Mathf.Abs(Vector3.Distance(offset.transform.position, finishPosition)) <= 0.01f) {
					// The object is reparented before Destroy because destroying the pivot would
					// also destroy its children, this object among them.
					gameObject.transform.parent = offset.transform.parent;
					Destroy(offset);
				}
			}

			if(Input.touchCount < index + 1) return;

			UnityEngine.Touch Finger = Input.GetTouch(index);

			if(Finger.phase == TouchPhase.Began) {
				if(offset == null) {
					offset = new GameObject("Offset");
					offset.transform.parent = gameObject.transform.parent;
					offset.transform.localPosition = Vector3.zero;
					offset.transform.localScale = Vector3.one;
				}
				// Detaching first lets the pivot jump to the touch point without carrying the
				// object; reattaching then keeps the object's world position.
				gameObject.transform.parent = offset.transform.parent;
				offset.transform.position = mainCamera.ScreenToWorldPoint(Finger.position);
				gameObject.transform.parent = offset.transform;
				finishPosition = mainCamera.ScreenToWorldPoint(Finger.position);
			}
			if(offset == null) return;

			if(Finger.phase == TouchPhase.Moved || Finger.phase == TouchPhase.Stationary) {
				finishPosition = mainCamera.ScreenToWorldPoint(Finger.position);
			}
			else if(Finger.phase == TouchPhase.Canceled || Finger.phase == TouchPhase.Ended) {
				finishPosition = mainCamera.ScreenToWorldPoint(Finger.position);
			}
		}

		/// <summary>
		/// Same steps as TouchFlick for the left mouse button, except that the pivot eases after
		/// the target is updated. After release, the target stays at the last position held.
		/// </summary>
		void MouseFlick() {
			if(Input.GetMouseButtonDown(0)) {
				if(offset == null) {
					offset = new GameObject("Offset");
					offset.transform.parent = gameObject.transform.parent;
					offset.transform.localPosition = Vector3.zero;
					offset.transform.localScale = Vector3.one;
				}
				gameObject.transform.parent = offset.transform.parent;
				offset.transform.position = mainCamera.ScreenToWorldPoint(Input.mousePosition);
				gameObject.transform.parent = offset.transform;
			}
			if(offset == null) return;

			if(Input.GetMouseButton(0)) {
				finishPosition = mainCamera.ScreenToWorldPoint(Input.mousePosition);
			}

			offset.transform.position = Vector3.Lerp(offset.transform.position, finishPosition, Time.deltaTime * speed);

			if(!Input.GetMouseButton(0) && Mathf.Abs(Vector3.Distance(offset.transform.position, finishPosition)) <= 0.01f) {
				gameObject.transform.parent = offset.transform.parent;
				Destroy(offset);
			}

		}
	}
}
