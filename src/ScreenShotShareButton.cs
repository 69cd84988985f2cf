/*
 * Shares the text, url and image path that ScreenShotButton fills in. Every click then logs a
 * category 105 action with the player's diamonds, coins and normal-mode stars.
 */
using UnityEngine;
using SocialConnector;
 
using ObveZa.MonoBehaviour.WWW.Json;
 
public class ScreenShotShareButton : MonoBehaviour
{
	public string text = string.Empty;
	public string url = string.Empty;
	public string textureUrl = string.Empty;
 
	void OnClick()
	{
		SocialConnector.SocialConnector.Share(text, url, textureUrl);
 
		//行動ログ
		var json
		= JsonManager.Create(URL.InsertUserAction,
			"device_id", Global.deviceId,
		 "user_state01", SaveData.instance.data.diamondPoint.ToString(),
		"user_state02", SaveData.instance.data.coinNum.ToString(),
		"user_state03", WorldManager.getStageStarsNum(WorldManager.Mode.Normal).ToString(),
		"action_category", "105",
		"app_ver", "1"
			);
		// サーバー通信開始
		json.Start();
	}
}
