// Own code: TwitterService, reports a finished tweet to the game server, which answers how many the device has tweeted.
using System;
using ObveZa.MonoBehaviour.WWW.Json;

/// <summary>
/// A thin wrapper over the tweet endpoint, like Service: it creates the request, starts it and
/// returns it. The answer is a UtilityJsonObject.
/// </summary>
public static class TwitterService {
	/// <summary>URL.cs has no tweet endpoint; it sits beside the others on the same server.</summary>
	public static string TweetUrl {
		get {
			return URL.Main + "/twitter/tweet";
		}
	}

	/// <summary>
	/// Reports a tweet of type (a TweetType) from deviceId.
	/// </summary>
	public static JsonOperation Tweet(string deviceId, int type, Action<JsonOperation> success, Action<JsonOperation> failure, Action<JsonOperation> @finally) {
		var json = JsonManager.Create(TweetUrl, success, failure, @finally,
			"device_id", deviceId,
			"tweet_type", type.ToString()
		);
		if(json != null) {
			json.Start();
		}
		return json;
	}
}
