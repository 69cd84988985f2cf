using UnityEngine;

// Attach this script to a GameObject
// The GameObject must have the Chartboost.prefab attached to it
public class ChartboostCustom : MonoBehaviour 
{
	/// <summary>
	/// Refreshed from Update about every 31 frames, so it can trail the SDK's real state by that
	/// long.
	/// </summary>
	public static bool HasRewardedVideo = false;

	private int frameCount;

	/// <summary>
	/// Static, so one handler serves every instance; they stay assigned until replaced.
	/// </summary>
	public static System.Action RewardAction;
	public static System.Action CloseAction;

	/// <summary>
	/// Paired with OnDisable so a disabled or destroyed object leaves no handlers on the static SDK
	/// events.
	/// </summary>
	void OnEnable()
	{
		// Listen to all impression-related events
		ChartboostSDK.Chartboost.didCacheRewardedVideo += didCacheRewardedVideo;
		ChartboostSDK.Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
		// We recommend listening to didDismissRewardedVideo over didCloseRewardedVideo
		// didDismissRewardedVideo gets triggered when the user exits out of the rewarded video or after receiving a reward
		// didCloseRewardedVideo gets triggered ONLY when the user exits out of the rewarded video, but not after receive a reward
		ChartboostSDK.Chartboost.didDismissRewardedVideo += didDismissRewardedVideo;
		ChartboostSDK.Chartboost.didCloseRewardedVideo += didCloseRewardedVideo;
	}
	void OnDisable()
	{
		// Remove event handlers
		ChartboostSDK.Chartboost.didCacheRewardedVideo -= didCacheRewardedVideo;
		ChartboostSDK.Chartboost.didCompleteRewardedVideo -= didCompleteRewardedVideo;
		ChartboostSDK.Chartboost.didDismissRewardedVideo -= didDismissRewardedVideo;
		ChartboostSDK.Chartboost.didCloseRewardedVideo -= didCloseRewardedVideo;
	}

	void didCacheRewardedVideo(ChartboostSDK.CBLocation location)
	{
		Debug.Log("didCacheRewardedVideo: " + location);
	}

	void didCompleteRewardedVideo(ChartboostSDK.CBLocation location, int reward)
	{
		Debug.Log(string.Format("didCompleteRewardedVideo: reward {0} at location {1}", reward, location));

		if (RewardAction != null)
			RewardAction ();
	}

	void didDismissRewardedVideo(ChartboostSDK.CBLocation location)
	{
		Debug.Log("didDismissRewardedVideo: " + location);
		if (CloseAction != null)
			CloseAction ();
	}
	
	void didCloseRewardedVideo(ChartboostSDK.CBLocation location)
	{
		Debug.Log("didCloseRewardedVideo: " + location);
		if (CloseAction != null)
			CloseAction ();
	}
	

	/// <summary>
	/// Caching is requested only once, here; HasRewardedVideo stays false until the SDK reports a
	/// cached video.
	/// </summary>
	void Start()
	{
		// Cache rewarded intersitial with explicit CBLocation.Default
		ChartboostSDK.Chartboost.cacheRewardedVideo (ChartboostSDK.CBLocation.Default);
	}

	void Update()
	{
		// For performance purposes, we only want check if a rewarded video is available every so often
		frameCount++;
		// frameCount counts 1, 2 … 31 before the check runs, then restarts from 0.
		if (frameCount > 30) {
			// Check if rewarded intersitial had been previously cached with explicit CBLocation.Default
			HasRewardedVideo = ChartboostSDK.Chartboost.hasRewardedVideo (ChartboostSDK.CBLocation.Default);
			frameCount = 0;
		}
	}
	
	/// <summary>
	/// Does not check HasRewardedVideo itself.
	/// </summary>
	public static void ShowRewardedVideo()
	{
		// Show rewarded intersitial with explicit CBLocation.Default
		ChartboostSDK.Chartboost.showRewardedVideo (ChartboostSDK.CBLocation.Default);
	}
}
