/*
 * Builds a grid of coin packs from a static price table and trades the player's diamondPoint
 * balance for coins. Start clones a template item once per table row, fills in its labels and
 * links each clone back to this component. BuyCoin is then called with a row's info: it deducts
 * the price, credits coins and stamp points and reports the change, or opens the
 * insufficient-funds window.
 */
using UnityEngine;
using System.Collections.Generic;

public class CoinShop : MonoBehaviour
{
    public DiamondShopItem CoinShopItemBase;
    public MessageWindow buySuccessWindow;
    public MessageWindow diamondShopWindow;

    public GameObject tapJoyObject;

    const float DistanceY = -173;
    const float DistanceX = 205;
    Vector3 pos;

    // 10コイン   1000ジュエル
    //50コイン   5250ジュエル +5%
    //100コイン  11000ジュエル +10%
    //250コイン  30000ジュエル +20%
    //500コイン  65000ジュエル +30%
    public static List<DiamondShop.DiamondInfo> coinInfoList = new List<DiamondShop.DiamondInfo>()
    {
        new DiamondShop.DiamondInfo(string.Empty, 10,     string.Empty, 1000,  "+0%",  "+0%", "coin", 0 ,string.Empty, false, 0),
        new DiamondShop.DiamondInfo(string.Empty, 50,     string.Empty, 5250,  "+5%",  "+5%", "coin", 0 ,string.Empty, false, 0),
        new DiamondShop.DiamondInfo(string.Empty, 100,    string.Empty, 11000,"+10%", "+10%", "coin", 0 ,string.Empty, false, 0),
        new DiamondShop.DiamondInfo(string.Empty, 250,    string.Empty, 30000,"+20%", "+20%", "coin", 0 ,string.Empty, false, 0),
        new DiamondShop.DiamondInfo(string.Empty, 500,    string.Empty, 65000,"+30%", "+30%", "coin", 0 ,string.Empty, false, 0)
    };

    void Start()
    {
        DiamondShopItem ins = null;
        Vector3 itemPos = Vector3.zero;

        // The template is switched on while cloning so the clones start active, then hidden again
        // once the loop ends.
        CoinShopItemBase.gameObject.SetActive(true);

        for (int i = 0, max = coinInfoList.Count; i < max; i++)
        {
            // A skipped null row still keeps its grid slot, because the position comes from i and
            // not from a count of placed items.
            if (coinInfoList[i] == null)
            {
                continue;
            }

            //アイテム生成、場所調整
            ins = Instantiate(CoinShopItemBase) as DiamondShopItem;
            ins.transform.parent = CoinShopItemBase.transform.parent;
            ins.transform.localScale = CoinShopItemBase.transform.localScale;
            ins.transform.localEulerAngles = CoinShopItemBase.transform.localEulerAngles;
            pos = CoinShopItemBase.transform.localPosition;
            // Index i maps to row i/2 and column i%2, two per row; for example i=3 lands at row 1,
            // column 1, offset (205, -173) from the template.
            pos.y += DistanceY * (i / 2);
            pos.x += DistanceX * (i % 2);
            ins.transform.localPosition = pos;
            itemPos = pos;
            ins.name = "CoinShopItem_" + (i + 1);

            ins.index = coinInfoList[i].index;
            ins.itemSprite.spriteName = coinInfoList[i].itemSpriteName;
            ins.saleSprite.gameObject.SetActive(coinInfoList[i].saleFlag);
            ins.addNumLabel.text = "x" + coinInfoList[i].num;
            ins.velueLabel.text = "x" + coinInfoList[i].valueJP.ToString();
            if ((Global.country == "JP" && !string.IsNullOrEmpty(coinInfoList[i].descriptionJP)) ||
                (Global.country != "JP" && !string.IsNullOrEmpty(coinInfoList[i].descriptionEN)))
            {
                ins.description.SetActive(true);
                ins.descriptionLabel.text = (Global.country == "JP") ? coinInfoList[i].descriptionJP : coinInfoList[i].descriptionEN;
            }
            else
            {
                ins.description.SetActive(false);
            }
            // If the description panel was disabled above, the label keeps the text cloned from
            // the template, so that text alone decides whether it shows.
            ins.descriptionLabel.gameObject.SetActive(!string.IsNullOrEmpty(ins.descriptionLabel.text));

            ins.diamondInfo = coinInfoList[i];
            ins.coinShop = this;
        }

        CoinShopItemBase.gameObject.SetActive(false);

        // This reads index 5 of the reward list, so the list needs at least six entries.
        tapJoyObject.SetActive(DiamondShop.TapjoyAndCARewardList[5].show);
    }

    [SerializeField]
    BuyCheckWindow buyCheckWindow = null;
    public void BuyCoin(DiamondShop.DiamondInfo diamondInfo)
    {
        buySuccessWindow.text = LocalizationCustom.Get("638", LocalizationCustom.LocalizeType.Normal);

        // An equal balance passes, leaving diamondPoint at zero.
        if (SaveData.instance.data.diamondPoint >= diamondInfo.valueJP)
        {
            SaveData.instance.data.diamondPoint -= diamondInfo.valueJP;
            SaveData.instance.data.stampPoint += diamondInfo.valueJP; //そのまま還元
            SaveData.instance.data.coinNum += diamondInfo.num;

            buySuccessWindow.openFlag = true;

            // The before values are rebuilt by undoing the change; buying 10 coins for 1000 with
            // coinNum now 15 reports coins 5 to 15 and jewels (current + 1000) to current.
            BuyDiamondWindow.SendUserItemsData(1, 0, 0,                  diamondInfo.num, SaveData.instance.data.coinNum - diamondInfo.num, SaveData.instance.data.coinNum,
                                                                       diamondInfo.valueJP, SaveData.instance.data.diamondPoint + diamondInfo.valueJP, SaveData.instance.data.diamondPoint);

            MainManager.instance.PlaySound(MainManager.SoundType.CashExchange);
        }
        else
        {
            // With no BuyCheckWindow assigned, a failed purchase shows nothing.
            if (buyCheckWindow != null)
            {
                buyCheckWindow.SetCurrencyType(BuyDiamondButton.CurrencyType.Diamond);
                buyCheckWindow.messageWindow.openFlag = true;
            }
        }
    }
}
