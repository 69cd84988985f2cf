/*
 * Drives a contact form that builds a prefilled email. OnEnable refills the category popup and
 * localized texts through SetText, which raises lateUpdate so LateUpdate copies the first category
 * into popupLabel afterwards. Update keeps the confirm collider off while a popup is open and
 * toggles the contact and invite buttons. OpenMailer checks the entered Gmail name and forces the
 * @gmail.com domain. It then matches the chosen category to its description by index and opens a
 * mailto URL with an escaped subject and body.
 */
using UnityEngine;
using System.Collections.Generic;

public class ContactManager : MonoBehaviour {

	public static string MAIL_ADRESS = "support@mail.example";

	public static bool ContactFlag = true;

	[SerializeField]
	private UIPopupList popupList;

	[SerializeField]
	private UIInput gmailInput;

	[SerializeField]
	private UILabel gmailLabel;

	[SerializeField]
	private UILabel popupLabel;

	[SerializeField]
	private UILabel desLabel;

	[SerializeField]
	private UILabel errorLabel;

	[SerializeField]
	private TweenScale errorTween;

	[SerializeField]
	private Collider yesCollider;

	[SerializeField]
	private GameObject contactButton;

	[SerializeField]
	private GameObject inviteButton;

	private const string NEW_LINE_STRING = "\n";
	private const string CAUTION_STATEMENT_BAR = "---------";
	private const string ExampleGmail = "etc@gmail.com";
	private bool lateUpdate;


	public void SetText () {
		
		if(popupList != null) {
			popupList.items.Clear();

			List<string> enums = new List<string>();
			enums = PopupList;
			for(int i = 0, count = enums.Count; i < count; ++i) {
				if(enums[i] == null) {
					continue;
				}
				// ポップアップ表示項目追加
				popupList.items.Add(enums[i]);
			}
			lateUpdate = true;
		}
		
		// 不具合報告等の説明
		if(desLabel != null) {
			desLabel.text = LocalizationCustom.Get("271", LocalizationCustom.LocalizeType.Normal);
			desLabel.gameObject.SetActive(true);
		}

		if(gmailInput != null) {
			gmailInput.defaultText = LocalizationCustom.Get("627", LocalizationCustom.LocalizeType.Button) + ExampleGmail;
		}
		if(gmailLabel != null && gmailInput != null
			&& gmailLabel.text == gmailInput.defaultText) {
			gmailLabel.text = gmailInput.defaultText;
		}

		if(errorLabel != null) {
			errorLabel.text = LocalizationCustom.Get("272", LocalizationCustom.LocalizeType.Normal);
			errorLabel.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// PopupList and Description run in parallel: entry i of Description belongs to category i.
	/// OpenMailer relies on both keeping the same four entries in the same order.
	/// </summary>
	private List<string> PopupList {
		get {
			List<string> list = new List<string>(){
				LocalizationCustom.Get("605", LocalizationCustom.LocalizeType.Button),
				LocalizationCustom.Get("606", LocalizationCustom.LocalizeType.Button),
				LocalizationCustom.Get("607", LocalizationCustom.LocalizeType.Button),
				LocalizationCustom.Get("732", LocalizationCustom.LocalizeType.Normal)
			};
			
			return list;
		}
	}

	private List<string> Description {
		get {
			List<string> list = new List<string>(){
				LocalizationCustom.Get("608", LocalizationCustom.LocalizeType.Normal),
				LocalizationCustom.Get("609", LocalizationCustom.LocalizeType.Normal),
				LocalizationCustom.Get("610", LocalizationCustom.LocalizeType.Normal),
				LocalizationCustom.Get("733", LocalizationCustom.LocalizeType.Normal)
			};
			return list;
		}
	}

	/// <summary>
	/// 画面が開いた時、選択項目に不具合報告を選んでおく
	/// </summary>
	void OnEnable() {
		SetText();
	}

	void Update() {
		if(yesCollider != null && popupList != null) {
			// UIPopupList.isOpen is read through the type, so the collider is disabled while any
			// popup list is open, not only this one.
			yesCollider.enabled = !UIPopupList.isOpen;
		}

		if(contactButton != null) {
			contactButton.SetActive(ContactFlag && !string.IsNullOrEmpty(MAIL_ADRESS));
		}
		if(inviteButton != null) {
			// The invite button also hides once the saved inviteCodeFlag is set.
			inviteButton.SetActive(ContactFlag && !string.IsNullOrEmpty(MAIL_ADRESS) && !SaveData.instance.data.inviteCodeFlag);
		}
	}

	void LateUpdate() {
		if(!lateUpdate) {
			return;
		}
		lateUpdate = false;

		// ポップアップの最初のアイテムのテキストをラベルにセットしておく
		if(popupLabel != null && popupList != null && popupList.items != null && popupList.items.Count > 0) {
			popupLabel.text = popupList.items[0];
		}
	}

	private void GmailError() {
		if(desLabel != null) {
			desLabel.gameObject.SetActive(false);
		}
		if(errorLabel != null) {
			errorLabel.gameObject.SetActive(true);
			if(errorTween != null) {
				errorTween.ResetToBeginning();
				errorTween.PlayForward();
			}
		}
	}

	public void OpenMailer() {
		// Emailアドレスが入力されていなかったらエラー
		if(gmailLabel == null || gmailInput == null || gmailLabel.text == gmailInput.defaultText || string.IsNullOrEmpty(gmailLabel.text)) {
			GmailError();
			return;
		}
		// Emailのドメインを修正
		int index = gmailLabel.text.IndexOf("@");
		if(index > 0) {
			gmailLabel.text = gmailLabel.text.Substring(0, index);
			gmailLabel.text += "@gmail.com";
		}
		// 識別子が一番最初にあったらエラー
		else if(index == 0) {
			GmailError();
			return;
		}
		// 入力したデータに@gmail.comがなかったら追加
		else {
			gmailLabel.text += "@gmail.com";
		}

		if(gmailInput != null) {
			// Writes the normalized address back so the field shows what is sent.
			gmailInput.value = gmailLabel.text;
		}
		
		
		// タイトル
		string title = "Bird Life";
		if(popupLabel != null) {
			title += " 【" + popupLabel.text + "】";
		}

		// 端末機種名
		string deviceModel = SystemInfo.deviceModel;

		// 注意文
		string bar = CAUTION_STATEMENT_BAR + LocalizationCustom.Get("637", LocalizationCustom.LocalizeType.Normal) + "---------\n";
		
		// バグ等の説明を取得
		string selectDescription = string.Empty;
		List<string> enums = new List<string>();
		enums = PopupList;
		// Compares the shown category text with each popup entry. If none matches,
		// selectDescription stays empty and the body starts with the separator bar.
		for(int i = 0, count = enums.Count; i < count; ++i) {
			if(enums[i] == null) {
				continue;
			}
			
			if(enums[i] == popupLabel.text) {
				selectDescription = Description[i];
				break;
			}
		}
		
		
		// メール本文
		string body = selectDescription;
		body += "\n\n" + bar + "\n";
		// Gmail
		if(gmailLabel != null) {
			body += "Gmail    : " + gmailLabel.text + "\n";
		}
		// ID
		body += "ID       : " + SaveData.instance.data.resisteredId + "\n";
		// アプリバージョン
		body += "Ver      : " + VersionCheck.Version + "\n";
		// OSバージョン
		body += "OS       : " + SystemInfo.operatingSystem + "\n";
		// 機種名
		body += "Device   : " + deviceModel + "\n";
		// 設定言語
		body += "Language : " + Application.systemLanguage.ToString() + "\n";

		// エンコード
		body = System.Uri.EscapeDataString(body);
		title = System.Uri.EscapeDataString(title);

		// メーラー起動
		Application.OpenURL("mailto:"+ MAIL_ADRESS +"?subject=" + title + "&body="+body);
	}
}
