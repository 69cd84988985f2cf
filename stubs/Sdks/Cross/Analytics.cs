// Stand-in for the Cross framework's analytics (Cross.Android.Analytics.AnalyticsManager/AnalyticsButton),
// which reports to Google Analytics on the device: nothing is sent here; it keeps the events and screens.
using System.Collections.Generic;
using UnityEngine;

namespace Cross.Android.Analytics
{
	public static class AnalyticsManager
	{
		public static readonly List<string[]> Events = new List<string[]>();
		public static readonly List<string> ScreenViews = new List<string>();

		public static void SendEvent(string category, string action, string label)
		{
			Events.Add(new[] { category, action, label });
		}

		public static void SendScreenView(string screenName)
		{
			ScreenViews.Add(screenName);
		}
	}

	// A button that reports its event when clicked (NGUI sends OnClick).
	public class AnalyticsButton : MonoBehaviour
	{
		public string category;
		public string action;
		public string label;

		void OnClick()
		{
			AnalyticsManager.SendEvent(category, action, label);
		}
	}
}
