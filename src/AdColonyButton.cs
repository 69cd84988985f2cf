/*
 * Shows the ad zone's video when the SDK reports one available; otherwise it only logs.
 */
using UnityEngine;
using UnityEngine.UI;


public class AdColonyButton : MonoBehaviour {
	public static void PlayAVideo(){

		if (AdColony.IsV4VCAvailable (AdColonyManager.ZoneId)) {
			AdColony.ShowV4VC (false,AdColonyManager.ZoneId);
		} else {
			Debug.Log ("Video Not Available");
		}

	}
}
