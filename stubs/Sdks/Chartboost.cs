// Stand-in for the Chartboost SDK (ChartboostSDK.Chartboost, CBLocation): no video plays here. It counts the
// cache and show requests and has a rewarded video only when a test says so; a test raises the SDK's
// callbacks itself through the delegate fields.
using System;

namespace ChartboostSDK
{
	public class CBLocation
	{
		public static readonly CBLocation Default = new CBLocation("Default");

		readonly string name;

		CBLocation(string name)
		{
			this.name = name;
		}

		public override string ToString()
		{
			return name;
		}
	}

	public static class Chartboost
	{
		public static Action<CBLocation> didCacheRewardedVideo;
		public static Action<CBLocation, int> didCompleteRewardedVideo;
		public static Action<CBLocation> didDismissRewardedVideo;
		public static Action<CBLocation> didCloseRewardedVideo;

		public static bool RewardedVideoCached;
		public static int CacheRequests;
		public static int ShowRequests;

		public static void cacheRewardedVideo(CBLocation location)
		{
			CacheRequests++;
		}

		public static bool hasRewardedVideo(CBLocation location)
		{
			return RewardedVideoCached;
		}

		public static void showRewardedVideo(CBLocation location)
		{
			ShowRequests++;
		}
	}
}
