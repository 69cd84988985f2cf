/*
 * Static helpers that each build a JsonOperation for one server endpoint, start it at once and
 * return it as a handle. The success, failure and finally callbacks are passed straight to
 * JsonManager.Create. Post data goes in as alternating key and value strings.
 */
using ObveZa.MonoBehaviour.WWW.Json;
using System.Collections.Generic;
using System;
using System.IO;
using UnityEngine;
using Cross;
public static class Service
{
	public static JsonOperation UpdateUserStatus(Action<JsonOperation> success, Action<JsonOperation> failure, Action<JsonOperation> @finally,
	 string appVer,
		string deviceId,
		string country,
		string userName,
		int stage,
		double playTime,
		int eventStars,
		int star,
		int level,
		int tapPoints,
		int eventId,
		int diamondNum,
		int coinNum,
		string userAchieve,
		string userEvent,
		string userDifficult,
		string userItems,
		bool notificationFlag,
		string comment,
		int catId,
		int bedId,
		int appUpdate,
		int trainingLevel,
		int strokeNum,
		int eatNum)
	{
		// The list is filled as key and value pairs in order, so every key added is followed by
		// exactly one value.
		List<string> jsonPostValues = new List<string>();
		jsonPostValues.Add("app_ver");
		// The app_ver value comes from the Android version code, not from the appVer argument.
		jsonPostValues.Add(AndroidVersion.GetVersionCode().ToString());
		jsonPostValues.Add("device_id");
		jsonPostValues.Add(deviceId);
		jsonPostValues.Add("country_code");
		jsonPostValues.Add(country);
		// Optional keys are left out entirely rather than sent empty: an empty name, and an
		// eventId, strokeNum, eatNum, catId or bedId of 0 or less. For example, eventId 0 sends no
		// user_state08.
		if (!string.IsNullOrEmpty(userName))
		{
			jsonPostValues.Add("user_name");
			jsonPostValues.Add(userName);
		}
		jsonPostValues.Add("user_state01");
		jsonPostValues.Add(stage.ToString());
		jsonPostValues.Add("user_state04");
		jsonPostValues.Add(star.ToString());
		jsonPostValues.Add("user_state05");
		jsonPostValues.Add(level.ToString());
		if (eventId > 0)
		{
			jsonPostValues.Add("user_state08");
			jsonPostValues.Add(eventId.ToString());
		}
		jsonPostValues.Add("user_state10");
		jsonPostValues.Add(diamondNum.ToString());
		jsonPostValues.Add("user_state11");
		jsonPostValues.Add(coinNum.ToString());
		jsonPostValues.Add("user_state12");
		jsonPostValues.Add(trainingLevel.ToString());
		if (strokeNum > 0)
		{
			jsonPostValues.Add("user_state13");
			jsonPostValues.Add(strokeNum.ToString());
		}
		if (eatNum > 0)
		{
			jsonPostValues.Add("user_state14");
			jsonPostValues.Add(eatNum.ToString());
		}
		jsonPostValues.Add("user_state15");
		// This value is read from SaveData rather than from a parameter, so SaveData.instance and
		// its data must be set before the call.
		jsonPostValues.Add(SaveData.instance.data.itemPack.ToString());
		jsonPostValues.Add("user_achieve");
		jsonPostValues.Add(userAchieve);
		jsonPostValues.Add("user_event");
		jsonPostValues.Add(userEvent);
		jsonPostValues.Add("user_difficult");
		jsonPostValues.Add(userDifficult);
		jsonPostValues.Add("user_items");
		jsonPostValues.Add(userItems);
		jsonPostValues.Add("push_flag");
		// The flag is sent as "1" or "0".
		jsonPostValues.Add((notificationFlag) ? ("1") : ("0"));
		// catId is sent under icon_id, and bedId under user_level.
		if (catId > 0)
		{
			jsonPostValues.Add("icon_id");
			jsonPostValues.Add(catId.ToString());
		}
		if (bedId > 0)
		{
			jsonPostValues.Add("user_level");
			jsonPostValues.Add(bedId.ToString());
		}
		var json = JsonManager.Create(URL.UpdateUserStatus, success, failure, @finally, jsonPostValues.ToArray());
		json.Start();
		return json;
	}
 
	/// <summary>
	/// ユーザー状態更新、とゲームジョインフラグを0に戻す
	/// </summary>
	public static JsonOperation UpdateUserStatusDeleteFlg(
		Action<JsonOperation> success, Action<JsonOperation> failure, Action<JsonOperation> @finally,
		string deviceId
	)
	{
		// Uses the same endpoint as UpdateUserStatus but posts only the device id and delete_flg
		// "0".
		var json = JsonManager.Create(URL.UpdateUserStatus, success, failure, @finally,
			"device_id", deviceId,
			"delete_flg", "0"
		);
		json.Start();
		return json;
	}
 
 
	/// <summary>
	/// 	LoadUserStatusJoin　を呼び出す
	/// </summary>
	public static JsonOperation LoadUserStatusJewel12(
		Action<JsonOperation> success, Action<JsonOperation> failure, Action<JsonOperation> @finally,
		string deviceId
	)
	{
		var json = JsonManager.Create(URL.LoadUserStatusJoin, success, failure, @finally,
			"device_id", deviceId
		);
		json.Start();
		return json;
	}
 
	/// <summary>
	/// 転送コード発行
	/// </summary>
	public static JsonOperation DeviceLoadChangeCode(
		Action<JsonOperation> success, Action<JsonOperation> failure, Action<JsonOperation> @finally,
		string deviceId
	)
	{
		var json = JsonManager.Create(URL.DeviceLoadChangeCode, success, failure, @finally,
			"device_id", deviceId
		);
		json.Start();
		return json;
	}
 
	/// <summary>
	/// 転送コードから転送
	/// </summary>
	public static JsonOperation DeviceExecuteDeviceChange(
		Action<JsonOperation> success, Action<JsonOperation> failure, Action<JsonOperation> @finally,
		string deviceId, string invitationCode, string changeCode
	)
	{
		// Sends the device id together with the invitation code and the change code in one
		// request.
		var json = JsonManager.Create(URL.DeviceExecuteDeviceChange, success, failure, @finally,
			"device_id", deviceId,
			"invitation_code", invitationCode,
			"change_code", changeCode
		);
		json.Start();
		return json;
	}
}
