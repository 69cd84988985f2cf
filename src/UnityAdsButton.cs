// Own code: UnityAdsButton, the rewarded-video button's state that the Android back key waits on.
using UnityEngine;

/// <summary>
/// While either flag is true AndroidBackButtonCustom ignores the back key. No file in src plays
/// the video, so nothing here sets them: the button that would (and would send UnityAdsResult to
/// RouletteManager or CollectionRoulette when the video ends) has no ad service on this machine.
/// </summary>
public class UnityAdsButton : MonoBehaviour {
	/// <summary>True while the button's press animation runs, before the video starts.</summary>
	public static bool AnimationFlag = false;
	/// <summary>True while the video plays.</summary>
	public static bool VideoPlaying = false;
}
