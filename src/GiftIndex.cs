/*
 * One row of a present list. Clicking it opens an error window when a cat gift would exceed the
 * current cat type capacity; otherwise it sends a present request with the device id and this
 * row's id. The success callback shows the received item, greys the row out, destroys its button
 * and sets getFlag.
 */
using UnityEngine;

using ObveZa.MonoBehaviour.WWW.Json;

public class GiftIndex : MonoBehaviour
{
    public UILabel textLabel;
    public UILabel insertTimeLabel;
    public UILabel getTimeLabel;
    public UILabel getCountLabel;
    public UISprite icon;
    public UISprite background;
    public TouchMessage getButton;
    [HideInInspector]
    public int id;
    [HideInInspector]
    public int presentType;
    [HideInInspector]
    public int elementId;
    [HideInInspector]
    public int elementVolume;
    [HideInInspector]
    public int isPending;
    [HideInInspector]
    public bool getFlag = false;
    public MessageWindow errorWindow;

    JsonOperation jsonOperation;

    // Use this for initialization
    void Start()
    {
        UILabel labelField = null;

        if (getButton != null)
        {
            // The caption is set only when both the button and a label under it exist.
            labelField = getButton.GetComponentInChildren<UILabel>();
        }

        if (labelField != null)
        {
            labelField.text = LocalizationCustom.Get("302", LocalizationCustom.LocalizeType.Button);
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnClick()
    {
        //  プレゼント受理
        if ((PresentaboxWindow.Category)presentType == PresentaboxWindow.Category.Cat &&
            SaveData.instance.oRMAccess.GetCatTypeNum(elementId).Count >= SaveData.instance.data.catTypecapacityCurrent)
        {
            // A cat gift is refused once the count for its element already reaches the capacity,
            // for example 5 against a capacity of 5. Every other category goes straight to the
            // request.
            errorWindow.Open();
        }
        else
        {
            GetGift();
        }
    }

    //------------------------------------------------------
    //  プレゼント受理
    //------------------------------------------------------
    void GetGift()
    {
        jsonOperation = JsonManager.Create(URL.RequestPresentItem, GetGiftSuccess,
            new string[] { "device_id", Global.deviceId, "present_id", id.ToString() });

        jsonOperation.Start();
    }

    public void GetGiftSuccess(JsonOperation operation)
    {
        //  受け取ったカテゴリによって入手したアイテムを表示する
        BuyDiamondWindow.GetItem((BuyDiamondWindow.Category)presentType, elementId, elementVolume, 0, true);

        // Within this class, Hide is reached only through this callback, so the row stays active
        // until the request succeeds.
        Hide();
    }

    //------------------------------------------------------
    //  見た目を灰色にして非アクティブ状態に
    //------------------------------------------------------
    public void Hide()
    {
        // Multiplying by 0.5 halves each colour channel while alpha stays fully opaque.
        icon.color = new Color(0.5f, 0.5f, 0.5f, 1f);
        background.color = new Color(0.5f, 0.5f, 0.5f, 1f);

        Destroy(getButton.gameObject);

        // 処理済のフラグを立てる
        getFlag = true;
    }
}
