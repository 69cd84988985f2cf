using UnityEngine;
using Cross.Android.Future;

/// <summary>
/// Sets up AppsFlyer tracking at start and reports purchases.
/// </summary>
public class AppsFlyerCustom : MonoBehaviour {
	
	// Get this from your MonoDevelop codes on you Google Play account
	private const string GooglePurchaseLicenseKey = "YOUR_GOOGLE_PLAY_LICENSE_KEY";
	
	// Replace this with your AppsFlyer API key
	private const string DevKey = "YOUR_APPSFLYER_DEV_KEY";
	
	// Replace this with your bundle ID on Unity-iPhone Settings
	private const string PackageName = "com.example.bird_life";
	
	// Replace this with your Apple App ID
	private const string AppleAppId = "YOUR_APPLE_APP_ID";
	
	// Use this method for app initialization
	void Start () {
		
		AppsFlyer.setAppsFlyerKey (DevKey); // Your AppsFlyer API Key
		
		if (SaveData.instance != null
			&& SaveData.instance.data != null) {
			// The customer user ID is set only if save data is already loaded at Start; otherwise
			// launch is tracked without it.
			AppsFlyer.setCustomerUserID (SaveData.instance.data.user_id.ToString ()); // User ID
		}
		
		AppsFlyer.setAppID (PackageName);
		
		// Receiver object and method names are passed as strings and must match the receiver
		// exactly.
		AppsFlyer.loadConversionData ("AppsFlyerTrackerCallbacks", "didReceiveConversionData", "didReceiveConversionDataWithError");
		AppsFlyer.createValidateInAppListener ("AppsFlyerTrackerCallbacks", "onInAppBillingSuccess", "onInAppBillingFailure");
		
		AppsFlyer.trackAppLaunch ();
	}

	/// <summary>
	/// Reports one item at a whole-yen price, e.g. revenue 120 is sent as af_revenue "120" with
	/// af_quantity "1".
	/// </summary>
	public static void Purchase(int revenue) {

		AppsFlyer.setCurrencyCode("JPY");
		System.Collections.Generic.Dictionary<string, string> eventValue = 
			new System.Collections.Generic.Dictionary<string, string>();
		eventValue.Add("af_currency", "JPY");
		eventValue.Add("af_revenue", revenue.ToString());
		eventValue.Add("af_quantity", "1");
		// Use the eventValues dictionary to pass event parameters
		AppsFlyer.trackRichEvent("af_purchase", eventValue);

	}
}
