// Stand-in for the AppsFlyer plugin (AppsFlyer): nothing is sent. It keeps the settings and the events it
// was given.
using System.Collections.Generic;

public static class AppsFlyer
{
	public static string AppsFlyerKey;
	public static string CustomerUserId;
	public static string AppId;
	public static string CurrencyCode;
	public static string ConversionDataCallbackObject;
	public static string ValidateInAppCallbackObject;
	public static int LaunchCount;
	public static readonly List<KeyValuePair<string, Dictionary<string, string>>> Events = new List<KeyValuePair<string, Dictionary<string, string>>>();

	public static void setAppsFlyerKey(string key) { AppsFlyerKey = key; }
	public static void setCustomerUserID(string id) { CustomerUserId = id; }
	public static void setAppID(string appId) { AppId = appId; }
	public static void setCurrencyCode(string code) { CurrencyCode = code; }

	/// <summary>
	/// The callback method names are ignored and no conversion data ever arrives here, unlike the
	/// plugin, which answers through those methods.
	/// </summary>
	public static void loadConversionData(string callbackObject, string callbackMethod, string callbackFailedMethod)
	{
		ConversionDataCallbackObject = callbackObject;
	}

	public static void createValidateInAppListener(string callbackObject, string callbackMethod, string callbackFailedMethod)
	{
		ValidateInAppCallbackObject = callbackObject;
	}

	public static void trackAppLaunch()
	{
		LaunchCount++;
	}

	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
	{
		Events.Add(new KeyValuePair<string, Dictionary<string, string>>(eventName, eventValues));
	}
}
