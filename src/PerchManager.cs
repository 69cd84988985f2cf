/*
 * While the cage reports a cat asleep in the bed, plays the FatHouse sound about once a second;
 * the timer pauses otherwise.
 */
using UnityEngine;

public class PerchManager : FurnitureManager {
	private float sePlayTime;

	private void Start () {
		Init();
	}

	private void Update () {
		if (stationaryMove == null || stationaryMove.cageManager == null) {
			return;
		}
		if (stationaryMove.cageManager.CheckBedSleepCat()) {
			if (sePlayTime > 1f) {
				MainManager.instance.PlaySound(MainManager.SoundType.FatHouse);
				sePlayTime = 0f;
			}
			sePlayTime += Time.deltaTime;
		}
	}
}
