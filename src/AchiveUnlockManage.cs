/*
 * Shows the achievement unlock window. UnlockAchieve picks the item sprite through
 * BuyDiamondWindow.SetSpriteName, builds an "x" count and a localized text chosen by achievement
 * type, then passes them to OpenUnlockWindow, which fills the labels, calls
 * achieveManager.CreateAchieve and opens unlockWindow.
 */
using UnityEngine;

public class AchiveUnlockManage : MonoBehaviour {

	//これはアチーブの獲得画面を表示してくれるマネージャークラスじゃね

	//スタート画面もってるゲームオブジェクトにアタッチすればよい

    Vector3 vecTemp;

    public MessageWindow unlockWindow;       //アンロック画面オブジェクト

    public UISprite unlockItemSprite;        //アンロックアイテム画面の画像
    public UILabel unlockItemName;           //アンロックアイテム画面のテキスト

    public UILabel unlockPowerText;       //アンロック画面の説明テキスト

    public GameObject okButton;              //OKを押すと消えちゃうボタンじゃね
    public AchieveManager achieveManager;

    private void Awake()
    {
    }
	void Start () {}
	void Update () {}

    public void OpenUnlockWindow(string unlockItemSpriteName, string unlockItemItemName, string unlockPowerText, int maxLine) {           //アンロック窓を開く
        // An empty sprite name keeps the previous sprite, and a null name label is skipped.
        if (unlockItemSpriteName != string.Empty) this.unlockItemSprite.spriteName = unlockItemSpriteName;
        if (this.unlockItemName != null) this.unlockItemName.text = unlockItemItemName;
        this.unlockPowerText.text = unlockPowerText;
        this.unlockPowerText.maxLineCount = maxLine;
        
        // An already open window is deactivated before CreateAchieve and Open run.
        if(unlockWindow.openFlag) unlockWindow.gameObject.SetActive(false);

        achieveManager.CreateAchieve();
        unlockWindow.Open();
    }

    void ChangeUnlockItemSpriteAtlas(int catNo)
    {
        BuyDiamondWindow.SetSpriteName(unlockItemSprite, BuyDiamondWindow.Category.Cat, catNo, false);
        // Keeps x and y of the cat sprite but sets z to -500.
        vecTemp = unlockItemSprite.transform.localPosition;
        vecTemp.z = -500;
        unlockItemSprite.transform.localPosition = vecTemp;
    }

    public void UnlockAchieve(AchieveManager.AchieveType type, int conditionNum, BuyDiamondWindow.Category category, int itemId, int itemNum)
    {
        string _getItemName = string .Empty;
        string itemNumTxt = string.Empty;
        string _itenUnlockSpriteName = BuyDiamondWindow.SetSpriteName(unlockItemSprite, category, itemId, false);

        // For example, itemNum 3 gives "x3".
        itemNumTxt = "x" + itemNum;

        if (type == AchieveManager.AchieveType.Eat)
        {
            _getItemName = LocalizationCustom.Get("700", LocalizationCustom.LocalizeType.Normal);
        }
        else if ((AchieveManager.AchieveState)type == AchieveManager.AchieveState.Get)
        {
            _getItemName = LocalizationCustom.Get("701", LocalizationCustom.LocalizeType.Normal);
        }
        else
        {
            _getItemName = LocalizationCustom.Get("453", LocalizationCustom.LocalizeType.Normal);
        }
        // The count text goes to the item name label and the localized text to the one-line
        // description label.
        OpenUnlockWindow(_itenUnlockSpriteName, itemNumTxt, _getItemName, 1);
    }

    void GoCage()
    {
        // The flag is set before the Cage scene load starts.
        CatSelectWindow.CatSelectOpenFlag = true;
        SceneManager2.instance.Load("Cage");
    }
}
