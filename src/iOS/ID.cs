/*
 * Gathers advertising identifiers in one class, with the constants grouped under a heading for
 * each provider.
 */
using UnityEngine;

namespace iOS
{
public class ID : MonoBehaviour
{
    public const string UnityAdsAppId = "YOUR_UNITY_ADS_APP_ID";

    //nend
    public const string NendUnterStitialapiKey = "YOUR_NEND_API_KEY";
    public const string NendUnterStitialspotID = "YOUR_NEND_SPOT_ID";

	//Admob
	public static string AdMobMediationID = "YOUR_ADMOB_MEDIATION_ID";
	/// <summary>
	/// These two are static fields rather than constants, so they can be reassigned at runtime and
	/// are not inlined into calling code.
	/// </summary>
	public static string AdMobInterstitialID = "YOUR_ADMOB_INTERSTITIAL_ID";
	
	//Adcolony
	public const string AdColonyAppId = "YOUR_ADCOLONY_APP_ID";
	public const string AdColonyZoneId = "YOUR_ADCOLONY_ZONE_ID";
	
	//Adtech
	public const string AdtechStudioCId = "YOUR_ADTECH_STUDIO_C_ID";
    public const string AdtechStudioDMId = "YOUR_ADTECH_STUDIO_DM_ID";
    
    //DeNA
    public const string AdstirMedia = "YOUR_ADSTIR_MEDIA_ID";
}
}
