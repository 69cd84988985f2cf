// The in-house framework's ad placement (Cross.Android.Ad.AdController), on an object in the scene: no ad
// service runs here, so Play and Close only keep what was asked, for a test to read.
using System.Collections.Generic;
using UnityEngine;

namespace Cross.Android.Ad
{
	public class AdController : MonoBehaviour
	{
		public static readonly List<string> Requests = new List<string>();

		public Cross.AdSetting adSetting;

		public void Play()
		{
			Requests.Add("Play " + adSetting);
		}

		public void Close()
		{
			Requests.Add("Close " + adSetting);
		}
	}
}
