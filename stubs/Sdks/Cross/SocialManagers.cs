// Stand-in for the Cross framework's Twitter and LINE plugins (Cross.Android.TwitterManager/LineManager):
// no app is installed unless a test says so, and nothing is posted; they keep what they were asked to send,
// with the object and method that the app's answer would reach.
using System.Collections.Generic;
using UnityEngine;

namespace Cross.Android
{
	public class SocialPost
	{
		public string text;
		public GameObject callbackTarget;
		public string callbackMethod;
	}

	public static class TwitterManager
	{
		public static bool IsExistApplication;
		public static readonly List<SocialPost> Tweets = new List<SocialPost>();

		public static void Tweet(string text, GameObject callbackTarget, string callbackMethod)
		{
			Tweets.Add(new SocialPost { text = text, callbackTarget = callbackTarget, callbackMethod = callbackMethod });
		}
	}

	public static class LineManager
	{
		public static bool IsExistApplication;
		public static readonly List<SocialPost> Messages = new List<SocialPost>();

		public static void SendMessage(string text, GameObject callbackTarget, string callbackMethod)
		{
			Messages.Add(new SocialPost { text = text, callbackTarget = callbackTarget, callbackMethod = callbackMethod });
		}
	}
}
