/*
 * Extends the base tweet button. Each frame it relabels the button, and on click it shows an error
 * window when no Twitter app exists. Outside Japanese it swaps in the English text, then defers to
 * the base click. A tweet result of "-1" is reported to TwitterService with the device ID and
 * type, and the returned count can grant an incentive.
 */
using UnityEngine;
using Cross;
using ObveZa.MonoBehaviour.WWW.Json;

/// <summary>
/// ツイートボタン
/// </summary>
public class TweetButtonCustom : Cross.Android.TweetButton
{
	[SerializeField]
	private string textEn = "Enjoy Bird Life!!\nhttp://apps.example/UK/S/sawta\n\n#hamsterlife_game";
	[SerializeField]
	private int limit = 0;
	[SerializeField]
	private int type = 0;
	public UILabel buttonLabel;
	public MessageWindow errorWindow;	// エラー用
	public UILabel errorLabel;			// エラー用

	void Update()
	{
		if(Application.isPlaying == false) return;
		buttonLabel.text = LocalizationCustom.Get("460");	// ツイート
	}
	
	void OnClick()
	{
		if(Application.isPlaying == false) return;
		
		// Twitter使用可能か
		if(Cross.Android.TwitterManager.IsExistApplication == false)
		{
			errorLabel.text = LocalizationCustom.Get("461");		// Twitterが使用できない
			errorWindow.openFlag = true;
			return;
		}

		if(LocalizationCustom.Japanese() == false)
		{
			text = textEn;
		}
		base.OnClick();
	}

	private void TweetResult(string result)
	{
		// -1: app以外
		// Status: app
		if(result == "-1")
		{
			// Only the "-1" result is reported; any other result string leaves the server and the
			// incentive untouched.
			TwitterService.Tweet(Global.deviceId, type, TweetSuccess, null, null);
		}
	}
	
	private void TweetSuccess(JsonOperation jo)
	{
		if(jo == null) return;
		UtilityJsonObject obj = jo.GetJson<UtilityJsonObject>();
		if(obj == null) return;
		// A count from 1 up to limit grants the reward, so limit 3 rewards counts 1 to 3, while
		// the default limit of 0 never does.
		if(obj.count <= limit && obj.count >= 1) PresentIncentive();
	}
	
	private void PresentIncentive()
	{
		switch((TweetType)type)
		{
		// ツイートチャンス
		case TweetType.Hamster:
			// Only the Hamster type has a reward, one chance point saved immediately; other types
			// fall through the switch without effect.
			SaveData.instance.data.chancePoint++;
			SaveData.instance.Save();
			break;
		}
	}
}
