using UnityEngine;

public class AdColonyManager : MonoBehaviour {

	public static string AppId = "YOUR_ADCOLONY_APP_ID";
	// set ZoneIds here, if you haven't already programmatically.
	public static string ZoneId = "YOUR_ADCOLONY_ZONE_ID";

	// Use this for initialization
	void Start () {
		// Options string holds comma-separated key:value pairs: app version and store.
		AdColony.Configure("version:1.6.6,store:google", AppId, new string[]{ ZoneId, ZoneId });
	}
}
