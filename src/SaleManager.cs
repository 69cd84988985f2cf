/*
 * Fetches the sale master list from the server on start, picks the first sale the player qualifies
 * for in the current scene, and shows it as a button with a countdown and a dialog listing its
 * items. Check filters the list through CheckConditions and the saved per-sale records read by the
 * GetUserSale methods, then fills the labels and sprites. Update moves the button each frame and
 * refreshes the countdown, item layout and title. OpenSale and Buy log actions to the server.
 * Together with Check they record button shows, dialog opens and purchases through SaveUserSale,
 * and later runs of Check read those records back to skip bought or expired sales.
 */
#region

using System;
using System.Collections.Generic;
using Garnorex.Common;
using ObveZa.MonoBehaviour.WWW.Json;
using UnityEngine;

#endregion

public class SaleManager : MonoBehaviour
{
    #region プライベート

    /// <summary>
    /// Codes stored in a sale's conditions_1 and conditions_2; CheckConditions treats 0 or below,
    /// 99 and above, and any value not listed here as no restriction.
    /// </summary>
    private enum ConditionsType
    {
        LoginNum1 = 1,
        LoginNum2 = 2,
        LoginNum3 = 3,
        UserLevel = 4,
        StageNo = 5,
        NotPurchase = 6,
        OnePurchase = 7,
        MorePurchase = 8,
        JPOnly = 9,
        NotJPOnly = 10,
        NotExtension = 11,
        Extension = 12,
        AnimalCapacity = 13,
        PlayTime = 14,
        TraningLevel = 15,
        DiamondAndOver = 16,
        CoinAndOver = 17,
        DiamondAndFewer = 18,
        CoinAndFewer = 19,
        AdultBird = 20,
        Max = 99,
    }

    [SerializeField] private MessageWindow messageWindow;

    [SerializeField] private MessageWindow successWindow;

    [SerializeField] private GameObject saleButton;

    [SerializeField] private UISprite saleImage;

    [SerializeField] private UILabel restTimeButtonLabel;

    [SerializeField] private BuyDiamondWindow buyDiamondWindow;

    [SerializeField] private BuyDiamondButton buyDiamondButtonDummy;

    [SerializeField] private UILabel titleLabel;

    [SerializeField] private UILabel beforeLabel;

    [SerializeField] private UILabel afterLabel;

    [SerializeField] private UILabel offLabel;

    [SerializeField] private UILabel restTimeLabel;

    [SerializeField] private UILabel dateLabel;

    [SerializeField] private GameObject effect;

    [SerializeField] private GameObject starterPackButton;

    [SerializeField] private GameObject packageButton;

    /// <summary>
    /// Item slot sprites; spriteList, nameList and numList are parallel by index, slot i showing
    /// the i-th parsed item, and a slot is skipped when any of the three lists lacks it.
    /// </summary>
    [SerializeField] private List<UISprite> spriteList = new List<UISprite>();

    [SerializeField] private List<UILabel> nameList = new List<UILabel>();

    [SerializeField] private List<UILabel> numList = new List<UILabel>();
    private const float SpriteMinPosY = 80.0F;
    private const float NameTwoPosY = 17.5F;
    private const float ButtonPosY = -75.0F;
    /// <summary>
    /// The sale chosen by Check, or null when none qualifies; OpenSale, Buy and SaveCheck read it
    /// without a null check.
    /// </summary>
    private Mst_Sale sale;
    /// <summary>
    /// Saved countdown record for the chosen sale; Buy removes it and sets this to null once the
    /// sale is bought.
    /// </summary>
    private SaveData.SaleRestTime saleRestTime;
    /// <summary>
    /// Remaining seconds as measured at the last server load; UpdateRestTime subtracts
    /// SaveData.minusTime from it rather than this value being decremented.
    /// </summary>
    private double restTime;
    /// <summary>
    /// Price in diamonds, taken from the sale's after value; Buy charges it and the logs and saved
    /// records carry it.
    /// </summary>
    private int money;
    /// <summary>
    /// Set on the first OpenSale so its dialog record and server log are sent only once per
    /// component.
    /// </summary>
    private bool dialogOpen;
    private List<Vector3> defaultPosList = new List<Vector3>();
    private List<ItemInfo> itemInfoList = new List<ItemInfo>();
    private List<Tbl_User_Item> userSaleList = new List<Tbl_User_Item>();

    #endregion

    // Use this for initialization
    private void Start()
    {
        // Check runs only from LoadMstSaleListSuccess, so nothing is chosen or shown until the
        // server answers.
        this.LoadMstSaleList();
    }

    /// <summary>
    /// 通常
    /// </summary>
    private void Check()
    {
        // Without save data or any sale entry there is nothing to offer, so the button is hidden.
        if (SaveData.instance == null || SaveData.instance.mstSaleList == null || SaveData.instance.mstSaleList.Count <= 0 || SaveData.instance.data == null) {
            this.SetSaleButton(false);
            return;
        }

        List<Mst_Sale> saleList = SaveData.instance.mstSaleList;
        this.sale = null;
        this.userSaleList = SaveData.instance.oRMAccess.GetDataItemList(ORMAccess.CategoryType.Sale);
        this.saleRestTime = null;
        // Takes the first entry in list order that passes every filter; later entries are not
        // looked at once one matches.
        for (int i = 0, iMax = saleList.Count; i < iMax; i++) {
            if (saleList[i] == null) { continue; }
            if (saleList[i].need_ver > 65) { continue; }
            // scene 1 limits a sale to the Cage scene and 2 to the Stage scene; any other value
            // allows both.
            if ((saleList[i].scene == 1 && Application.loadedLevelName != "Cage")
                || (saleList[i].scene == 2 && Application.loadedLevelName != "Stage")) {
                continue;
            }

            // Skips sales already bought (state08 of the saved record is 1), those whose saved
            // countdown is below zero, and those whose saved state01 is negative.
            if (this.GetUserSaleBuy(saleList[i].id)) { continue; }
            this.saleRestTime = SaveData.instance.GetSaleRestTime(saleList[i].id);
            if (this.saleRestTime != null && this.saleRestTime.restTime < 0) { continue; }
            if (this.GetUserSaleTime(saleList[i].id) < 0) { continue; }

            // Both conditions must hold, and an unused slot (0) passes. The latching coin and
            // diamond checks write PlayerPrefs even when the second condition then rejects the
            // sale.
            if (!this.CheckConditions(saleList[i].conditions_1, saleList[i].conditions_1_num, saleList[i].id)) { continue; }
            if (!this.CheckConditions(saleList[i].conditions_2, saleList[i].conditions_2_num, saleList[i].id)) { continue; }
            this.sale = saleList[i];
            break;
        }

        if (this.sale == null) {
            this.SetSaleButton(false);
            return;
        }

        for (int i = 0, iMax = this.spriteList.Count; i < iMax; i++) {
            if (this.spriteList[i] == null) { continue; }
            this.defaultPosList.Add(this.spriteList[i].transform.localPosition);
        }

        // Discount percent, rounded down: before 200 and after 150 give (1 - 0.75) * 100 = 25,
        // shown as 25%OFF.
        int off = Mathf.FloorToInt((1F - ((float)this.sale.after / (float)this.sale.before)) * 100F);
        this.money = this.sale.after;
        this.beforeLabel.text = "x" + this.sale.before.ToString();
        this.afterLabel.text = "x" + this.sale.after.ToString();
        this.offLabel.text = off + "%OFF";
        // sales_img 3 selects bt_sale_3; 1 or less keeps the plain bt_sale sprite.
        this.saleImage.spriteName = "bt_sale" + (this.sale.sales_img > 1 ? "_" + this.sale.sales_img : string.Empty);
        this.dateLabel.gameObject.SetActive(false);

        int saleTime = 0;
        // A timed sale seen for the first time gets a saved countdown of sale_time seconds, which
        // is read back at once so later loads resume from it.
        if (this.saleRestTime == null && this.sale.sale_time > 0) {
            SaveData.instance.CheckAndAddSaleRestTime(this.sale.id, this.sale.sale_time);
            this.saleRestTime = SaveData.instance.GetSaleRestTime(this.sale.id);
        }
        if (this.saleRestTime != null) {
            saleTime = (int)this.saleRestTime.restTime;
        } else {
            saleTime = this.sale.sale_time;
        }

        // With no countdown (sale_time 0 and no saved record), the remaining time is the server
        // end_time minus the server now time. A saved countdown of exactly 0 also falls through to
        // end_time.
        TimeSpan ts = saleTime > 0
            ? TimeSpan.FromSeconds(saleTime)
            : this.sale.end_time - SaveData.instance.serverNowTime;

        this.restTime = ts.TotalSeconds;
        // Fills the countdown labels now instead of waiting for the next Update.
        this.UpdateRestTime();

        // item_info is a comma-separated list of category_itemNo_itemNum triples, for example
        // 1_5_10 for category 1, item 5, count 10; blank entries and entries with fewer than three
        // non-empty parts are dropped.
        string[] itemSplit = this.sale.item_info.Split(',');
        string[] itemSubSplit = null;
        bool errorFlag = false;
        int categoryNum = 0;
        int itemNo = 0;
        int itemNum = 0;
        this.itemInfoList.Clear();

        if (itemSplit != null) {
            for (int i = 0, iMax = itemSplit.Length; i < iMax; i++) {
                if (string.IsNullOrEmpty(itemSplit[i])) { continue; }
                itemSubSplit = itemSplit[i].Split('_');
                errorFlag = false;

                if (itemSubSplit != null && itemSubSplit.Length >= 3
                    && !string.IsNullOrEmpty(itemSubSplit[0])
                    && !string.IsNullOrEmpty(itemSubSplit[1])
                    && !string.IsNullOrEmpty(itemSubSplit[2])) {
                    errorFlag |= TryPerceInt(itemSubSplit[0], out categoryNum);
                    errorFlag |= TryPerceInt(itemSubSplit[1], out itemNo);
                    errorFlag |= TryPerceInt(itemSubSplit[2], out itemNum);
                    if (errorFlag) {
                        this.itemInfoList.Add(new ItemInfo((BuyDiamondWindow.Category)categoryNum, itemNo, itemNum));
                    }
                }
            }
        }

        // Hides every slot first, so slots beyond the parsed item count stay hidden after
        // UpdateSpriteAndLabel shows the used ones.
        for (int i = 0, iMax = this.spriteList.Count; i < iMax; i++) {
            if (this.spriteList.Count <= i ||
                this.spriteList[i] == null || this.nameList.Count <= i || this.nameList[i] == null ||
                this.numList.Count <= i || this.numList[i] == null) {
                continue;
            }

            this.spriteList[i].gameObject.SetActive(false);
            this.nameList[i].gameObject.SetActive(false);
            this.numList[i].gameObject.SetActive(false);
        }

        this.UpdateSpriteAndLabel();
        this.SetSaleButton(true);

        // A forcing sale opens its dialog by itself while it has no saved record or its record has
        // use_flag 0. The button show is recorded in both branches.
        if (this.sale.forcing == 1 && this.GetUserSaleForcing(this.sale.id)) {
            this.SaveCheck(saleTime);
            this.OpenSale();
        } else {
            this.SaveCheck(saleTime);
        }
    }

    private void SaveCheck(int saleTime)
    {
        // Counts one button display, and for a new record also stores saleTime with it.
        this.SaveUserSale(this.sale.id, false, true, false, saleTime);
    }

    private void UpdateSpriteAndLabel()
    {
        // Layout depends on the total entry count, including null entries that are not drawn.
        int rightCount = this.itemInfoList.Count;

        for (int i = 0, iMax = this.itemInfoList.Count; i < iMax; i++) {
            if (this.itemInfoList[i] == null ||
                this.spriteList.Count <= i || this.spriteList[i] == null || this.nameList.Count <= i ||
                this.nameList[i] == null || this.numList.Count <= i || this.numList[i] == null) {
                continue;
            }

            string itemName = BuyDiamondWindow.GetItemNameSale(this.itemInfoList[i].category, this.itemInfoList[i].itemNo);
            // An item with no sale name keeps its slot hidden.
            bool active = !string.IsNullOrEmpty(itemName);

            this.spriteList[i].gameObject.SetActive(active);
            this.nameList[i].gameObject.SetActive(active);
            this.numList[i].gameObject.SetActive(active);

            if (active) {
                BuyDiamondWindow.SetSpriteName(this.spriteList[i], this.itemInfoList[i].category, this.itemInfoList[i].itemNo, false);
                this.nameList[i].text = itemName;

                if (this.itemInfoList[i].itemNum > 0) {
                    this.numList[i].text = "x" + this.itemInfoList[i].itemNum;
                } else {
                    this.numList[i].text = string.Empty;
                }

                // The effect object shows only for a single-item sale; with several items each
                // drawn slot turns it off.
                this.effect.SetActive(rightCount == 1);

                // One item: centered at x 0, y 80, enlarged to 150 by 150, with its name moved
                // down to y -50.
                if (rightCount == 1) {
                    //アイテム1個の場合
                    Vector3 spritePos = this.spriteList[i].transform.localPosition;
                    spritePos.x = 0F;
                    spritePos.y = SpriteMinPosY;
                    this.spriteList[i].transform.localPosition = spritePos;
                    this.spriteList[i].SetDimensions(150, 150);

                    spritePos = this.nameList[i].transform.localPosition;
                    spritePos.y = -50F;
                    this.nameList[i].transform.localPosition = spritePos;
                } else if (rightCount == 2) {
                    //アイテム2個の場合
                    Vector3 spritePos = this.spriteList[i].transform.localPosition;
                    spritePos.y = SpriteMinPosY;
                    this.spriteList[i].transform.localPosition = spritePos;

                    spritePos = this.nameList[i].transform.localPosition;
                    // Two items: both sprites go to y 80, the first name to y 17.5 and the second
                    // to -17.5; three or more items keep their placed positions.
                    spritePos.y = NameTwoPosY * (i == 0 ? 1F : -1F);
                    this.nameList[i].transform.localPosition = spritePos;
                }
            }
        }
    }

    private static bool TryPerceInt(string str, out int @int)
    {
        @int = 0;
        if (!string.IsNullOrEmpty(str) && int.TryParse(str, out @int)) {
            return true;
        }

        return false;
    }

    private bool CheckConditions(int condition, int conditionNum, int id)
    {
        // 0 or below and 99 or above mean no restriction, so such a condition always passes.
        if (condition <= 0 || condition >= (int)ConditionsType.Max) { return true; }

        switch ((ConditionsType)condition) {
            case ConditionsType.LoginNum1:
                // Passes only on an exact whole-day count since the account was created, in server
                // time; conditionNum 3 passes only while exactly 3 full days have elapsed.
                int num = (SaveData.instance.serverNowTime - SaveData.instance.userInsertTime).Days;
                return num == conditionNum;

            case ConditionsType.LoginNum2:
                return SaveData.instance.data.totalLoginDay >= conditionNum;

            case ConditionsType.LoginNum3:
                return SaveData.instance.data.continueLoginTotal >= conditionNum;

            case ConditionsType.UserLevel:
                return SaveData.instance.data.level >= conditionNum;

            case ConditionsType.StageNo:
                // Passes when stageStars has at least conditionNum - 1 entries; conditionNum 5
                // needs 4.
                return SaveData.instance.data.stageStars.Count >= (conditionNum - 1);

            case ConditionsType.NotPurchase:
                return SaveData.instance.data.isPurchase == 0;

            case ConditionsType.OnePurchase:
                return SaveData.instance.data.isPurchase == 1;

            case ConditionsType.MorePurchase:
                // Compares the purchase count with conditionNum, unlike OnePurchase, which needs
                // exactly 1.
                return SaveData.instance.data.isPurchase >= conditionNum;

            case ConditionsType.JPOnly:
                return Global.country.ToLower() == "jp";

            case ConditionsType.NotJPOnly:
                return Global.country.ToLower() != "jp";

            case ConditionsType.NotExtension:
                return SaveData.instance.data.cageExtension == 0;

            case ConditionsType.Extension:
                return SaveData.instance.data.cageExtension > 0;

            case ConditionsType.AnimalCapacity:
                return SaveData.instance.data.catCapacityCurrent >= conditionNum;

            case ConditionsType.PlayTime:
                return SaveData.instance.data.playTime >= conditionNum;

            case ConditionsType.TraningLevel:
                return TrainingLevelManager.ChangeLevelNum() >= conditionNum;

            case ConditionsType.DiamondAndOver:
                // The four balance checks latch. Once one is met, sale_no_<id> is set to 1 in
                // PlayerPrefs (id 12 gives sale_no_12), and the check passes from then on whatever
                // the balance. The key is per sale rather than per condition, so it also passes a
                // second latching condition of the same sale.
                if (PlayerPrefs.GetInt("sale_no_" + id, 0) == 1) { return true; }
                if (SaveData.instance.data.diamondPoint >= conditionNum) {
                    PlayerPrefs.SetInt("sale_no_" + id, 1);
                    return true;
                }
                return false;

            case ConditionsType.CoinAndOver:
                if (PlayerPrefs.GetInt("sale_no_" + id, 0) == 1) { return true; }
                if (SaveData.instance.data.coinNum >= conditionNum) {
                    PlayerPrefs.SetInt("sale_no_" + id, 1);
                    return true;
                }
                return false;

            case ConditionsType.DiamondAndFewer:
                if (PlayerPrefs.GetInt("sale_no_" + id, 0) == 1) { return true; }
                if (SaveData.instance.data.diamondPoint <= conditionNum) {
                    PlayerPrefs.SetInt("sale_no_" + id, 1);
                    return true;
                }
                return false;

            case ConditionsType.CoinAndFewer:
                if (PlayerPrefs.GetInt("sale_no_" + id, 0) == 1) { return true; }
                if (SaveData.instance.data.coinNum <= conditionNum) {
                    PlayerPrefs.SetInt("sale_no_" + id, 1);
                    return true;
                }
                return false;

            case ConditionsType.AdultBird:
                return SaveData.instance.oRMAccess.GetCatAdultNum() >= conditionNum;

            default:
                return true;
        }
    }

    /// <summary>
    /// Every show or hide of the sale button goes through here; a missing reference is ignored.
    /// </summary>
    private void SetSaleButton(bool active)
    {
        if (this.saleButton == null) {
            return;
        }

        this.saleButton.SetActive(active);
    }

    private void Update()
    {
        // Does nothing while the button is hidden, so a closed sale stops updating its countdown
        // and layout.
        if (this.saleButton == null || !this.saleButton.activeSelf) {
            return;
        }

        int num = 0;
        if (this.starterPackButton != null && this.starterPackButton.activeSelf) { num++; }
        if (this.packageButton != null && this.packageButton.activeSelf) { num++; }

        Vector3 pos;

        // The button sits at (190, 190) in the Cage scene while a roulette bonus is pending,
        // otherwise at (190, 300), and moves down 75 for each visible starter pack or package
        // button. With both visible and no bonus, y is 300 - 150 = 150.
        if (RouletteManager.RouletteBonusCount > 0 && Application.loadedLevelName == "Cage") {
            pos = new Vector3(190F, 190F);
        } else {
            pos = new Vector3(190F, 300F);
        }
        pos.y += num * ButtonPosY;

        this.saleButton.transform.localPosition = pos;

        this.UpdateRestTime();
        // Redone every frame, so layout and names follow the current item list and localization.
        this.UpdateSpriteAndLabel();

        // Localized default title, replaced by the sale's Japanese or English title when that is
        // not empty.
        this.titleLabel.text = LocalizationCustom.Get("737", LocalizationCustom.LocalizeType.Normal);
        if (this.sale != null) {
            string title = LocalizationCustom.Japanese(LocalizationCustom.LocalizeType.Normal) ? this.sale.title_jp : this.sale.title_en;
            if (!string.IsNullOrEmpty(title)) {
                this.titleLabel.text = title;
            }
        }
    }
    private void UpdateRestTime()
    {
        if (SaveData.instance != null) {
            // Remaining time is the loaded seconds minus SaveData.minusTime, which
            // LoadMstSaleListSuccess resets to 0 on each server load.
            TimeSpan ts = TimeSpan.FromSeconds(this.restTime - SaveData.instance.minusTime);
            // At zero or below the sale closes, hiding both windows and the button.
            if (ts.Ticks <= 0F) {
                this.CloseSale();
                return;
            }

            string restTime = string.Empty;
            // With at least one day left, only the whole days and the localized unit are shown.
            // Under a day the clock form is used, for example 3725 seconds as 01:02:05.
            if (ts.Days > 0) {
                restTime = ts.Days + LocalizationCustom.Get("143", LocalizationCustom.LocalizeType.Normal);
            } else {
                restTime = new DateTime(0).Add(ts).ToString("HH:mm:ss");
            }

            this.restTimeLabel.text = LocalizationCustom.Get("738", LocalizationCustom.LocalizeType.Normal) + restTime + LocalizationCustom.Get("739", LocalizationCustom.LocalizeType.Normal);
            this.restTimeButtonLabel.text = restTime;
        }
    }

    public void OpenSale()
    {
        // The window opens on every call, but the dialog record and server log are sent only on
        // the first.
        this.messageWindow.openFlag = true;

        if (!this.dialogOpen) {
            this.dialogOpen = true;
            this.SaveUserSale(this.sale.id, false, false, true);
            // Logs the saved countdown seconds, or 0 when the sale has none; action_category 10
            // here and 11 in Buy tell the two logs apart.
            int restSeconds = this.saleRestTime != null ? (int)this.saleRestTime.restTime : 0;
            JsonOperation jo = JsonManager.Create(URL.InsertUserAction2,
                null, (r) => { return; }, null,
                "device_id", Global.deviceId,
                "action_state01", this.sale.id.ToString(),
                "action_state02", restSeconds.ToString(),
                "action_state03", this.money.ToString(),
                "user_state01", this.GetSceneNo().ToString(),
                "action_category", "10",
                "app_ver", "1"
            );
            jo.Start();
        }
    }

    public void Buy()
    {
        // Diamonds are charged and items granted only when CheckCurrency returns true for the
        // price in diamonds.
        if (this.buyDiamondWindow.CheckCurrency(true, BuyDiamondButton.CurrencyType.Diamond, this.money)) {
            SaveData.instance.data.diamondPoint -= this.money;
            // The amount spent is also added to stampPoint.
            SaveData.instance.data.stampPoint += this.money;

            // Categories of the first three items for SendUserItemsData; positions with no item
            // stay 0.
            List<int> checkList = new List<int>();
            checkList.Add(0);
            checkList.Add(0);
            checkList.Add(0);

            for (int i = 0, iMax = this.itemInfoList.Count; i < iMax; i++) {
                if (this.itemInfoList[i] == null) { continue; }
                // A counted category gets a positive itemNum as its amount; an item keeps its
                // number, and for Food a positive itemNum is the count.
                int itemNo = this.itemInfoList[i].itemNum > 0 && !BuyDiamondWindow.HasItemId(this.itemInfoList[i].category)
                    ? this.itemInfoList[i].itemNum
                    : this.itemInfoList[i].itemNo;
                // Each entry triggers one AddItem call, except Food with a positive itemNum, which
                // triggers that many; itemNum 3 gives three calls.
                int itemNum = 1;

                if (this.itemInfoList[i].category == BuyDiamondWindow.Category.Food) {
                    if (this.itemInfoList[i].itemNum > 0) {
                        itemNum = this.itemInfoList[i].itemNum;
                    }
                }

                for (int n = 0; n < itemNum; n++) {
                    this.buyDiamondButtonDummy.AddItem(this.itemInfoList[i].category, itemNo);
                }
                if (checkList.Count > i) {
                    checkList[i] = (int)this.itemInfoList[i].category;
                }
            }

            this.successWindow.Open();
            // Marks the sale bought (state08 = 1), so Check skips it from then on.
            this.SaveUserSale(this.sale.id, true, false, false);
            // The before and after balances are rebuilt from the current value: with 500 diamonds
            // and a price of 150, after is 350 and before is 350 + 150 = 500.
            BuyDiamondWindow.SendUserItemsData(59, 0, 0, checkList[0], checkList[1], checkList[2], this.money,
                SaveData.instance.data.diamondPoint + this.money, SaveData.instance.data.diamondPoint);
            // Seconds are read before the countdown record is removed, so the log still carries
            // them.
            int restSeconds = this.saleRestTime != null ? (int)this.saleRestTime.restTime : 0;
            if (this.saleRestTime != null) {
                SaveData.instance.RemoveSaleRestTime(this.saleRestTime.id);
                this.saleRestTime = null;
            }

            JsonOperation jo = JsonManager.Create(URL.InsertUserAction2,
                null, (r) => { return; }, null,
                "device_id", Global.deviceId,
                "action_state01", this.sale.id.ToString(),
                "action_state02", restSeconds.ToString(),
                "action_state03", this.money.ToString(),
                "user_state01", this.GetSceneNo().ToString(),
                "action_category", "11",
                "app_ver", "1"
            );
            jo.Start();
        }
    }

    /// <summary>
    /// Hides both windows and the button; the chosen sale stays set, and Update stops its work
    /// because the button is inactive.
    /// </summary>
    public void CloseSale()
    {
        this.messageWindow.openFlag = false;
        this.successWindow.openFlag = false;
        this.SetSaleButton(false);
    }

    /// <summary>
    /// Uses the first saved record with this sale id: true only when its state08 is 1, false when
    /// there is no such record.
    /// </summary>
    public bool GetUserSaleBuy(int id)
    {
        if (this.userSaleList == null) { return false; }

        for (int i = 0, iMax = this.userSaleList.Count; i < iMax; i++) {
            if (this.userSaleList[i] == null) { continue; }
            if (this.userSaleList[i].item_id == id) {
                return this.userSaleList[i].state08 == 1;
            }
        }
        return false;
    }

    /// <summary>
    /// state01 of the first matching record, or 0 when none exists; Check skips sales where it is
    /// negative.
    /// </summary>
    public int GetUserSaleTime(int id)
    {
        if (this.userSaleList == null) { return 0; }

        for (int i = 0, iMax = this.userSaleList.Count; i < iMax; i++) {
            if (this.userSaleList[i] == null) { continue; }
            if (this.userSaleList[i].item_id == id) {
                return this.userSaleList[i].state01;
            }
        }
        return 0;
    }

    /// <summary>
    /// True when no record exists or the first matching one has use_flag 0, which lets Check open a
    /// forcing sale.
    /// </summary>
    public bool GetUserSaleForcing(int id)
    {
        if (this.userSaleList == null) { return true; }

        for (int i = 0, iMax = this.userSaleList.Count; i < iMax; i++) {
            if (this.userSaleList[i] == null) { continue; }
            if (this.userSaleList[i].item_id == id) {
                return this.userSaleList[i].use_flag == 0;
            }
        }
        return true;
    }

    /// <summary>
    /// Rereads the saved records first, so both the lookup and userSaleList reflect the latest
    /// store.
    /// </summary>
    public void SaveUserSale(int id, bool buy, bool button, bool dialog, int saleTime = 0)
    {
        this.userSaleList = SaveData.instance.oRMAccess.GetDataItemList(ORMAccess.CategoryType.Sale);
        if (this.userSaleList == null) {
            return;
        }

        Tbl_User_Item saleDate = null;
        for (int i = 0, iMax = this.userSaleList.Count; i < iMax; i++) {
            if (this.userSaleList[i] == null) { continue; }
            if (this.userSaleList[i].item_id == id) {
                saleDate = this.userSaleList[i];
                break;
            }
        }

        // A first visit inserts a record built from these values. Later visits overwrite the price
        // and scene, set state08 to 1 on a purchase without ever clearing it, and add one to
        // state09 per button show and to state10 per dialog open.
        if (saleDate == null) {
            SaveData.instance.oRMAccess.InsertDataItem(ORMAccess.CategoryType.Sale, id, saleTime, saleTime,
                0, 0, 0, this.money, this.GetSceneNo(), buy ? 1 : 0, button ? 1 : 0, dialog ? 1 : 0, ORMAccess.UseFlagType.Get);
        } else {
            saleDate.state06 = this.money;
            saleDate.state07 = this.GetSceneNo();
            if (buy) { saleDate.state08 = 1; }
            saleDate.state09 += button ? 1 : 0;
            saleDate.state10 += dialog ? 1 : 0;
            SaveData.instance.oRMAccess.UpdateDataItemOrder(saleDate);
        }
    }

    /// <summary>
    /// Scene number used by the logs and records: 1 for Cage, 2 for every other scene.
    /// </summary>
    private int GetSceneNo()
    {
        return Application.loadedLevelName == "Cage" ? 1 : 2;
    }

    private void LoadMstSaleList()
    {
        // The failure callback does nothing, so on a failed request no sale is checked or shown.
        JsonOperation jo = JsonManager.Create(URL.LoadMstSale, new Action<JsonOperation>(this.LoadMstSaleListSuccess), (r) => { return; },
            null, "device_id", Global.deviceId);
        jo.Start();
    }

    private void LoadMstSaleListSuccess(JsonOperation jo)
    {
        MstSaleList mstData = jo.GetJson<MstSaleList>();
        if (SaveData.instance != null && mstData != null) {
            // An empty or missing list in the response keeps the previous sale list, but the times
            // are still replaced and Check still runs.
            if (mstData.mstSaleList != null && mstData.mstSaleList.Count > 0) {
                SaveData.instance.mstSaleList.Clear();
                SaveData.instance.mstSaleList.AddRange(mstData.mstSaleList);
            }
            SaveData.instance.userInsertTime = mstData.insertTime;
            SaveData.instance.serverNowTime = mstData.nowTime;
            SaveData.instance.minusTime = 0D;
            this.Check();
        }
    }

    #region COM

    /// <summary>
    /// One parsed item_info entry: category, item number, and a count or amount whose use Buy
    /// decides by category.
    /// </summary>
    public class ItemInfo
    {
        public BuyDiamondWindow.Category category;
        public int itemNo;
        public int itemNum;

        public ItemInfo(BuyDiamondWindow.Category category, int itemNo, int itemNum)
        {
            this.category = category;
            this.itemNo = itemNo;
            this.itemNum = itemNum;
        }
    }

    /// <summary>
    /// Shape of the LoadMstSale response as read by GetJson.
    /// </summary>
    [Serializable]
    public class MstSaleList
    {
        public List<Mst_Sale> mstSaleList;
        public DateTime insertTime;
        public DateTime nowTime;
    }

    #endregion
}
