// Stand-in for the SocialConnector plugin (SocialConnector.SocialConnector): no share sheet opens here. It
// keeps what it was asked to share.
using System.Collections.Generic;

namespace SocialConnector
{
	public static class SocialConnector
	{
		public class Shared
		{
			public string text;
			public string url;
			public string textureUrl;
		}

		public static readonly List<Shared> Shares = new List<Shared>();

		public static void Share(string text, string url)
		{
			Share(text, url, null);
		}

		public static void Share(string text, string url, string textureUrl)
		{
			Shares.Add(new Shared { text = text, url = url, textureUrl = textureUrl });
		}
	}
}
