/*
 * Shares a stage result built from localized lines, the player's registered id, store URLs and a
 * hashtag, and logs the first share. Nothing happens until the player has a registered id.
 */
using UnityEngine;
using SocialConnector;
 
using ObveZa.MonoBehaviour.WWW.Json;
 
public class StageShareButton : MonoBehaviour
{
	const string tag = "#birdlife_game";
	string AndroidURL = string.Empty;
	string iOSURL = string.Empty;
 
	string Line2 {
		get { return LocalizationCustom.Get("274"); }
	}
	string Line3 {
		get { return LocalizationCustom.Get("275"); }
	}
 
 
 
	public int stageNo;
	public string bodyText = string.Empty;
	public bool normalStage = true;
 
	void Start()
	{
		// The URLs are read from DiamondShop at Start, so values set there later are not picked
		// up.
		AndroidURL = DiamondShop.ResultSocialURL;
		iOSURL = DiamondShop.ResultSocialURLiOS;
	}
 
	bool send;
	void OnClick()
	{
		if (SaveData.instance == null || SaveData.instance.data == null || string.IsNullOrEmpty(SaveData.instance.data.resisteredId))
		{ return; }
		string userID = SaveData.instance.data.resisteredId + "";
		string body = string.Empty;
		body = bodyText + "\n\n" + Line2;
		body += "\n\n" + Line3 + userID;
		// The iOS block is added only when iOSURL is non-empty.
		body += "\n\nAndroid\n" + AndroidURL + ((string.IsNullOrEmpty(iOSURL)) ? (string.Empty) : ("\n\niOS\n" + iOSURL)) + "\n\n" + tag;
		SocialConnector.SocialConnector.Share(body, string.Empty);
 
		//行動ログ
		if (!send)
		{
			// Logs category 201 with the stage number and normal-stage flag once per component;
			// later shares are not logged.
			var json
			= JsonManager.Create(URL.InsertUserAction,
				"device_id", Global.deviceId,
				"action_state01", stageNo.ToString(),
				"action_state02", normalStage ? "0" : "1",
				"user_state01", SaveData.instance.data.diamondPoint.ToString(),
				"user_state02", SaveData.instance.data.coinNum.ToString(),
				"user_state03", WorldManager.getStageStarsNum(WorldManager.Mode.Normal).ToString(),
				"action_category", "201",
				"app_ver", "1"
		 );
			// サーバー通信開始
			json.Start();
			send = true;
		}
	}
 
}
