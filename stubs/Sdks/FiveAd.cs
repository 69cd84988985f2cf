// Stand-in for the Five ad SDK (FiveAd, FiveAdConfig, FiveAdFormat): no ad loads here. It keeps the
// configuration and switches it was given.
using System.Collections.Generic;
using UnityEngine;

public enum FiveAdFormat
{
	INTERSTITIAL_PORTRAIT,
	INTERSTITIAL_LANDSCAPE,
	IN_FEED,
	W320_H180
}

public class FiveAdConfig
{
	public readonly string appId;
	public HashSet<FiveAdFormat> formats;
	public bool isTest;

	public FiveAdConfig(string appId)
	{
		this.appId = appId;
	}
}

public static class FiveAd
{
	public static FiveAdConfig Config;
	public static GameObject AdObject;
	public static bool LoadingEnabled;
	public static bool SoundEnabled;

	public static void Initialize(FiveAdConfig config, GameObject adObject)
	{
		Config = config;
		AdObject = adObject;
	}

	public static void EnableLoading(bool enabled)
	{
		LoadingEnabled = enabled;
	}

	public static void EnableSound(bool enabled)
	{
		SoundEnabled = enabled;
	}
}
