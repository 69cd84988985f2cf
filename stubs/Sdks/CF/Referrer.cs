// Stand-in for the CF framework's install referrer (CF.Referrer), which reads the Play Store referrer on the
// device and reports it with the device id: there is no referrer here; it keeps the device ids it was given.
using System.Collections.Generic;

namespace CF
{
	public class Referrer
	{
		public static readonly List<string> SentDeviceIds = new List<string>();

		public void SendReferrerTypeUser(string deviceId)
		{
			SentDeviceIds.Add(deviceId);
		}
	}
}
