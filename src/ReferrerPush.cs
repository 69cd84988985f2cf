/*
 * On start, sends a user-type referrer report for the stored device ID, unless that ID is null or
 * empty.
 */
using UnityEngine;
using UnityEngine.UI;
using Cross;

/// <summary>
/// 端末IDでリファラ情報を送信する
/// </summary>
public class ReferrerPush : MonoBehaviour
{
	void Start()
	{
		string deviceId = Global.deviceId;
		if(string.IsNullOrEmpty(deviceId) == true) return;
		CF.Referrer referrer = new CF.Referrer();
		referrer.SendReferrerTypeUser(deviceId);
	}
}
