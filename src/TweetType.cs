// Own code: TweetType, what a tweet button tweets about; sent to the server as a number (TwitterService.Tweet).
/// <summary>
/// TweetButtonCustom's type field holds the number; Hamster (0, the field's default) is the tweet
/// that can earn a chance point.
/// </summary>
public enum TweetType {
	Hamster = 0,
}
