// The in-house framework's ad state (Cross.Android.Ad.AdManager): no ad service runs here, so no ad is
// loaded and no placement is enabled unless a test says so.
using System.Collections.Generic;

namespace Cross.Android.Ad
{
	public static class AdManager
	{
		public static bool IsLoaded;
		public static readonly HashSet<Cross.AdSetting> Enabled = new HashSet<Cross.AdSetting>();

		public static bool AdEnabled(Cross.AdSetting setting)
		{
			return Enabled.Contains(setting);
		}
	}
}
