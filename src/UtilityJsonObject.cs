// Own code: UtilityJsonObject, the server's answer to a tweet report (TwitterService.Tweet), read with LitJson.
/// <summary>
/// count: how many tweets of that type the server holds for the device, this one included.
/// </summary>
public class UtilityJsonObject {
	public int count;
}
