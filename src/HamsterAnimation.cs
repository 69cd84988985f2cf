// Own code: HamsterAnimation, the cage bird moved by Animators instead of sprite frames (CatManager with animationFlag).
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The animated bird of the cage (CageManager.hamsterAnimation; its prefab sets animationFlag).
/// CatManager runs its motions as for any bird but skips the sprite frames; here each motion
/// plays its own Animator instead: the one of the motion shows, started from the beginning, and
/// the others hide. A motion without one plays the None (idle) motion's.
/// </summary>
public class HamsterAnimation : CatManager {

	/// <summary>The Animator of each motion, by MotionType number (null: none).</summary>
	public List<Animator> motionAnimatorList = new List<Animator>();

	private bool animatorInit;

	protected override void ChangeAnimator () {
		if (!animatorInit) {
			animatorInit = true;
			for (int i = 0, max = Mathf.Min (catMotion.Count, motionAnimatorList.Count); i < max; i++) {
				catMotion[i].animator = motionAnimatorList[i];
			}
		}

		Animator current = catMotion[(int)motionType].animator;
		if (current == null) {
			current = catMotion[(int)MotionType.None].animator;
		}
		for (int i = 0, max = catMotion.Count; i < max; i++) {
			Animator animator = catMotion[i].animator;
			if (animator != null && animator != current) {
				animator.gameObject.SetActive (false);
			}
		}
		if (current == null) {
			return;
		}
		current.gameObject.SetActive (true);
		// Setting the controller again starts its state over.
		RuntimeAnimatorController controller = current.runtimeAnimatorController;
		current.runtimeAnimatorController = null;
		current.runtimeAnimatorController = controller;
		current.enabled = true;
	}
}
