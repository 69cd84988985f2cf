/*
 * Runs two server flows for moving a save to another device. Issuing a code first saves the user
 * status through MainManager. Only on success does it request a change code for Global.deviceId,
 * then shows that code with the registered ID and expiry in codeWindow. Executing a change sends
 * the device ID with the entered invitation and change codes, and on success has MainManager force
 * a data reload. The load and execute flags ignore repeat requests while one is pending. Each
 * final callback clears its flag, and failures show a localized message in errorWindow.
 */
using UnityEngine;
using System.Collections.Generic;
using ObveZa.MonoBehaviour.WWW;
using ObveZa.MonoBehaviour.WWW.Json;

/// <summary>
/// 引き継ぎコード発行、端末引き継ぎ処理
/// </summary>
public class DeviceChangeCode : MonoBehaviour {
	
	/// <summary>
	/// 引き継ぎコード取得Json用クラス
	/// </summary>
	public class ChangeCode {
		public string newDeviceChangeCode;
		public string expirationDatetime;
		public bool eof;
	}
	/// <summary>
	/// 端末引き継ぎ完了Json用クラス
	/// </summary>
	public class IsComplete {
		public bool isComplete;
		public int errorCode;
		public bool eof;
	}
	
	#region インスペクタ設定項目

	public UIInput uiInputChangeCode;				// 引き継ぎコード入力ボックス
	public UIInput uiInputInvitationCode;			// 招待コード入力ボックス
	public MessageWindow changeWindow;				// 引き継ぎ時のウィンドウ
	public MessageWindow codeWindow;				// 引き継ぎコード発行時のウィンドウ
	public MessageWindow errorWindow;				// エラーウィンドウ
	public UILabel changeCodeLabel;					// 引き継ぎコード表示ラベル
	public UILabel invitationCodeLabel;				// 招待コード表示ラベル
	public UILabel expirationDateLabel;				// 引き継ぎ有効期限表示ラベル
	public UILabel errorLabel;						// エラーメッセージ表示ラベル
	public List<UILabel> changeDesLabelList;		// 引き継ぎコード入力時説明ラベルListダミー
	public List<UILabel> invitaionDesLabelList;		// 招待コード入力時説明ラベルListダミー
	public UILabel exampleChangeLabel;				// 引き継ぎコード入力時サンプルラベルダミー
	public UILabel exampleInvitationLabel;			// 招待コード入力時サンプルラベルダミー
	public UILabel expirationDateDesLabel;			// 引き継ぎコード発行時説明ラベルダミー

	#endregion

	/// <summary>
	/// True from DeviceLoadChangeCode until the issue flow ends in success or failure; taps in
	/// between are ignored.
	/// </summary>
	private bool load;
	/// <summary>
	/// The same guard for DeviceExecuteDeviceChange.
	/// </summary>
	private bool execute;
	
	/// <summary>
	/// 入力スペースのテキスト初期化・設定
	/// </summary>
	private void Init() {
		// Init uses every label and list without null checks, so all of them must be assigned in
		// the inspector.
		expirationDateDesLabel.text = LocalizationCustom.Get("454", LocalizationCustom.LocalizeType.Normal);
		// 引き継ぎコード説明文を各ラベルに適用
		for(int i = 0, count = changeDesLabelList.Count; i < count; i++) {
			changeDesLabelList[i].text = LocalizationCustom.Get("455", LocalizationCustom.LocalizeType.Normal);
		}
		// 招待コード説明文を各ラベルに適用
		for(int i = 0, count = invitaionDesLabelList.Count; i < count; i++) {
			invitaionDesLabelList[i].text = LocalizationCustom.Get("456", LocalizationCustom.LocalizeType.Normal);
		}
		
		// サンプルコードを引き継ぎ・招待で設定（サンプルは共通なので名前統一必須）
		exampleChangeLabel.text = LocalizationCustom.Get("627", LocalizationCustom.LocalizeType.Normal) + "123456789";
		exampleInvitationLabel.text = LocalizationCustom.Get("627", LocalizationCustom.LocalizeType.Normal) + "987654321";
	}
	
	/// <summary>
	/// 引き継ぎ時のウィンドウオープン
	/// </summary>
	private void OpenChangeWindow() {
		Init();
		changeWindow.Open();
	}
	
	/// <summary>
	/// 引き継ぎコード発行時のウィンドウオープン
	/// </summary>
	private void OpenCodeWindow() {
		codeWindow.Open();
	}
	
	#region 引き継ぎコード取得

	/// <summary>
	/// 引き継ぎコードをロード・発行を開始
	/// </summary>
	public void DeviceLoadChangeCode() {
		if (load) {
			return;
		}
		load = true;
		Init();
		
		// The code request is chained off the save's success callback, so no code is requested if
		// saving fails.
		MainManager.instance.SaveUserStatus(SaveUserStatusSuccess, SaveUserStatusFailure);
	}
	
	/// <summary>
	/// データセーブ成功
	/// </summary>
	/// <param name="jo"></param>
	private void SaveUserStatusSuccess(JsonOperation jo) {
		// MainManager finishes its own save handling before the chained code request; load stays
		// true through this step.
		MainManager.instance.SaveUserStatusFinish(jo);
		Service.DeviceLoadChangeCode(DeviceLoadChangeCodeSuccess, DeviceLoadChangeCodeFailure, null, Global.deviceId);
	}

	/// <summary>
	/// データセーブ失敗
	/// </summary>
	/// <param name="jo"></param>
	private void SaveUserStatusFailure(JsonOperation jo) {
		MainManager.instance.SaveUserStatusFailure(jo);
		Debug.Log ("セーブ失敗");
		load = false;
	}
	
	/// <summary>
	/// 引き継ぎコード発行対応の成功処理
	/// </summary>
	/// <param name="jo"></param>
	private void DeviceLoadChangeCodeSuccess(JsonOperation jo) {
		ChangeCode changeCode = jo.GetJson<ChangeCode>();
		// A response missing either the code or the expiry counts as a failure. It is routed to
		// the failure handler, which shows the error and clears load.
		if (changeCode != null && !string.IsNullOrEmpty(changeCode.newDeviceChangeCode) && !string.IsNullOrEmpty(changeCode.expirationDatetime)) {
			Debug.Log("引き継ぎコード取得成功 = ");
			Debug.Log("引き継ぎコード発行済み");
			Debug.Log("有効期限 = " + changeCode.expirationDatetime);
			
			changeCodeLabel.text = changeCode.newDeviceChangeCode;
			// The saved registered ID is shown as the invitation code; the other device enters it
			// together with the change code in DeviceExecuteDeviceChange.
			invitationCodeLabel.text = SaveData.instance.data.resisteredId;
			expirationDateLabel.text = changeCode.expirationDatetime;
			codeWindow.Open();
		} else {
			DeviceLoadChangeCodeFailure(jo);
		}
		load = false;
	}
	
	/// <summary>
	/// 引き継ぎコード発行対応の失敗処理
	/// </summary>
	/// <param name="jo"></param>
	private void DeviceLoadChangeCodeFailure(JsonOperation jo) {
		
		Debug.Log ("引き継ぎコード取得失敗");
		errorLabel.text = LocalizationCustom.Get("457", LocalizationCustom.LocalizeType.Normal);
		errorWindow.Open();
		load = false;
	}

	#endregion

	#region 端末引き継ぎ

	/// <summary>
	/// 端末引き継ぎを実行
	/// </summary>
	public void DeviceExecuteDeviceChange() {
		if (execute) {
			return;
		}
		// Both codes must be non-empty; otherwise nothing happens, execute stays false and no
		// error is shown.
		if (uiInputInvitationCode == null || string.IsNullOrEmpty(uiInputInvitationCode.text) ||
		    uiInputChangeCode == null || string.IsNullOrEmpty(uiInputChangeCode.text)) {
			return;
		}
		execute = true;
		Service.DeviceExecuteDeviceChange(DeviceExecuteDeviceChangeSuccess, DeviceExecuteDeviceChangeFailure, null, Global.deviceId, uiInputInvitationCode.text, uiInputChangeCode.text);
	}
	
	/// <summary>
	/// 端末引き継ぎ対応成功時
	/// </summary>
	/// <param name="jo"></param>
	private void DeviceExecuteDeviceChangeSuccess(JsonOperation jo) {
		IsComplete isComplete = jo.GetJson<IsComplete>();
		// Success needs isComplete true and errorCode zero or below. For example, isComplete true
		// with errorCode 3 still takes the error branch.
		if (isComplete != null && isComplete.isComplete == true && isComplete.errorCode <= 0) {

			Debug.Log ("き引継ぎ成功");

			MainManager.instance.LoadDataForcing ();

		} else {		// エラーコードにあわせてウィンドウ出す				
			Debug.Log ("引き継ぎ失敗");
			// A null response maps to 0 and takes the default message; only errorCode 2 gets its
			// own text.
			switch (isComplete != null ? isComplete.errorCode : 0) {
			case 2:		// 存在しないコードを設定
				errorLabel.text = LocalizationCustom.Get("458", LocalizationCustom.LocalizeType.Normal);
				break;
			default:	// それ以外はとりあえず存在しませんと表示
				errorLabel.text = LocalizationCustom.Get("459", LocalizationCustom.LocalizeType.Normal);
				break;
			}
			errorWindow.Open();
		}
		execute = false;
	}

	/// <summary>
	/// 端末引き継ぎ対応失敗時
	/// </summary>
	/// <param name="jo"></param>
	private void DeviceExecuteDeviceChangeFailure(JsonOperation jo) {
		Debug.Log ("引き継ぎ失敗");
		// A request failure gets its own message, separate from the server-reported errors above.
		errorLabel.text = LocalizationCustom.Get("350", LocalizationCustom.LocalizeType.Normal);
		errorWindow.Open();
		execute = false;
	}

	#endregion
}
