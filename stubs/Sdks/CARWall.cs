// Stand-in for the CA Reward offer wall plugin (CARWall): no wall opens here. It keeps the settings it was
// given and counts the walls asked for.
using System.Collections.Generic;

public static class CARWall
{
	public const int GRAVITY_RIGHT = 5;

	public static readonly Dictionary<string, string> Settings = new Dictionary<string, string>();
	public static int Executions;

	public static void setTitle(string value) { Settings["title"] = value; }
	public static void setBackButton(string value) { Settings["backButton"] = value; }
	public static void setButtonGravity(int value) { Settings["buttonGravity"] = value.ToString(); }
	public static void setBkColor(string value) { Settings["bkColor"] = value; }
	public static void setUserKey(string value) { Settings["userKey"] = value; }
	public static void setApiKey(string value) { Settings["apiKey"] = value; }
	public static void setAppKey(string value) { Settings["appKey"] = value; }
	public static void setMediaId(string value) { Settings["mediaId"] = value; }
	public static void setMediaOwnerId(string value) { Settings["mediaOwnerId"] = value; }
	public static void setLoadingMsg(string value) { Settings["loadingMsg"] = value; }
	public static void setUrl(string value) { Settings["url"] = value; }

	public static void execute()
	{
		Executions++;
	}
}
