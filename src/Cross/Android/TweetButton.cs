// The in-house framework's tweet button base (Cross.Android.TweetButton): posts text through the Twitter
// app, whose answer comes back to TweetResult by name.
using UnityEngine;

namespace Cross.Android
{
	public class TweetButton : MonoBehaviour
	{
		public string text;

		protected void OnClick()
		{
			TwitterManager.Tweet(text, gameObject, "TweetResult");
		}
	}
}
