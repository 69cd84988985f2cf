/*
 * Plays the FatHouse sound repeatedly while the cage reports a cat sleeping in the bed, and starts
 * or stops a scale tween on the bed.
 */
using UnityEngine;

public class BedManager : FurnitureManager {

	public TweenScale tweenScale;
	private float sePlayTime;

	void Start () {
		Init ();
		ChangeSprite (itemNo);
	}

	void Update () {
		if (stationaryMove == null || stationaryMove.cageManager == null) {
			return;
		}
		if (stationaryMove.cageManager.CheckBedSleepCat ()) {
			// The timer grows only while a cat sleeps and resets after each play, so the sound
			// repeats about once per second.
			if (sePlayTime > 1f) {
				MainManager.instance.PlaySound (MainManager.SoundType.FatHouse);
				sePlayTime = 0f;
			}
			sePlayTime += Time.deltaTime;
		}
	}

	public void Reset() {
		tweenScale.enabled = true;
		MainManager.instance.PlaySound (MainManager.SoundType.FatHouse);
	}

	public void End() {
		// Restoring scale and the tween's start point makes the next Reset tween from normal size.
		this.transform.localScale = Vector3.one;
		tweenScale.from = Vector3.one;
		tweenScale.enabled = false;
	}
}
