using UnityEngine;
#if UNITY_ANDROID
using GoogleMobileAds.Api;
#endif

public class GoogleMobileShowInterstitial : MonoBehaviour {

}
