/*
 * Toggles one animator state between playing forward and backward by flipping the MovementSpeed
 * parameter between 1 and -1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class InterchangeButton : MonoBehaviour {
	[SerializeField]
	private Animator animator;

	private const string SpeedParamName = "MovementSpeed";

	private void OpenInterchange () {
		AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);
		float value = animator.GetFloat(SpeedParamName);

		if (value < 1f) {
			// Open
			animator.SetFloat(SpeedParamName, 1f);
			// A clip parked at its start is replayed from 0 so the new direction begins at once;
			// closing does the same from 1.
			if (info.normalizedTime <= 0f) {
				animator.Play(info.fullPathHash, 0, 0f);
			}
		}
		else {
			// Close
			animator.SetFloat(SpeedParamName, -1f);
			if (info.normalizedTime >= 1f) {
				animator.Play(info.fullPathHash, 0, 1f);
			}
		}
	}
}
