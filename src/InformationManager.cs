/*
 * Fetches a server notice on load. When the notice's status is true, it fills the title and
 * message for the player's language, shows the info button and may open the window at once. A
 * failed request, or a notice that is null or inactive, hides the button instead.
 */
using UnityEngine;

public class InformationManager : MonoBehaviour {
    private string informationKey = "info_ver_";

    [System.Serializable]
    public class Information {
        public string title_jp;
        public string title_en;
        public string message_jp;
        public string message_en;

        public bool status;
    }

    public UILabel title;
    public UILabel message;
    public MessageWindow window;

    public GameObject button;
    public GameObject prButton;

    private bool openflag = false;

    private Information information = null;

	// Use this for initialization
	void Awake () {
        // The device id and the value 65 go out as request parameters; the same 65 also forms the
        // PlayerPrefs key below.
        ObveZa.MonoBehaviour.WWW.Json.JsonManager.Create(ObveZa.MonoBehaviour.WWW.Json.URL.LoadInfomation, LoadInfomationSuccess, LoadInfomationFailure, null, new string[] { "device_id", Global.deviceId, "app_ver", 65.ToString() }).Start();
	}

    void LoadInfomationSuccess(ObveZa.MonoBehaviour.WWW.Json.JsonOperation jo) {
        //レスポンスのテキストデータ
        information = jo.GetJson<Information>();
        if (information != null && information.status) {
            // Japanese users get the _jp strings, and everyone else gets the _en strings.
            title.text = LocalizationCustom.Japanese(LocalizationCustom.LocalizeType.Normal) ? information.title_jp : information.title_en;
            message.text = LocalizationCustom.Japanese(LocalizationCustom.LocalizeType.Normal) ? information.message_jp : information.message_en;
            button.SetActive(true);
            // Auto-open only when none of the three MainManager dialogs is showing and the key for
            // this version is still 0.
            openflag = !(MainManager.instance.informationDialog.openFlag || MainManager.instance.reviewWindow.openFlag || MainManager.instance.getWindow.openFlag) && PlayerPrefs.GetInt(informationKey + 65, 0) == 0;
            if (openflag) {
                // The key is marked before opening, so the notice opens on its own at most once
                // for each stored key.
                PlayerPrefs.SetInt(informationKey + 65, 1);
                window.Open();
                openflag = false;
            }
        } else {
            // With no active notice, prButton moves to a fixed local position and the info button
            // is hidden.
            prButton.transform.localPosition = new Vector3(-190, -280, 0);
            button.SetActive(false);
        }
    }

    void LoadInfomationFailure(ObveZa.MonoBehaviour.WWW.Json.JsonOperation jo) {
        // A failed request only hides the button; prButton keeps its position.
        button.SetActive(false);
    }
	
	// Update is called once per frame
	void Update () {
        if (openflag && information != null && information.status && !(MainManager.instance.informationDialog.openFlag || MainManager.instance.reviewWindow.openFlag || MainManager.instance.getWindow.openFlag)) {
            window.Open();
            openflag = false;
        }
	}
}
