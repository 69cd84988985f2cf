// Stand-in for the AdColony SDK (AdColony): no video plays here. It keeps its configuration and the videos
// asked for, and has a video only when a test says so.
using System.Collections.Generic;

public static class AdColony
{
	public static string AppId;
	public static string[] ZoneIds;
	public static bool VideoAvailable;
	public static readonly List<string> ShownZones = new List<string>();

	public static void Configure(string appVersion, string appId, string[] zoneIds)
	{
		AppId = appId;
		ZoneIds = zoneIds;
	}

	public static bool IsV4VCAvailable(string zoneId)
	{
		return VideoAvailable;
	}

	public static void ShowV4VC(bool popup, string zoneId)
	{
		ShownZones.Add(zoneId);
	}
}
