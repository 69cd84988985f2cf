// Own code: EffectShopItem, one effect of the effect shop, which buys it and hands it to the bird chosen next (CatIcon.EffectSelect).
using UnityEngine;

/// <summary>
/// One effect (mst_effect) in the effect window. A tap buys one and opens the bird list; the bird
/// tapped there (CatIcon.EffectSelect) gets the effect bought last, named by the two statics.
/// </summary>
public class EffectShopItem : MonoBehaviour {
	/// <summary>The effect bought last (mst_effect id).</summary>
	public static int buyItemNum;
	/// <summary>The identity number (state03) of the row bought last.</summary>
	public static int buyItemidentityNo;

	public int itemNo;					// mst_effect id
	public UILabel nameLabel;
	public UISprite pricetypeSprite;	// coin or diamond
	public UILabel priceLabel;

	public CageManager cageManager;		// its efcatWindow lists the birds
	public MessageWindow coinWindow;	// コイン不足
	public DiamondShop diamondShop;		// ダイヤ不足

	void Start() {
		Mst_Effect effect = SaveData.instance.oRMAccessMst.GetEffectData(itemNo);
		nameLabel.text = LocalizationCustom.Japanese(LocalizationCustom.LocalizeType.Normal) ? effect.name_jp : effect.name;
		pricetypeSprite.spriteName = effect.price_type == 0 ? "coin" : "diamond";
		priceLabel.text = "x" + effect.price;
	}

	/// <summary>
	/// Buys one at the master's price (coins for price_type 0, else diamonds, which also count as
	/// stamp points; too few opens the coin window or the diamond shop), grants an unplaced effect
	/// (and saves), keeps it as the one to hand out, logs and opens the bird list.
	/// </summary>
	void OnClick() {
		SaveData save = SaveData.instance;
		Mst_Effect effect = save.oRMAccessMst.GetEffectData(itemNo);
		int before = save.oRMAccess.GetEffectNumAll(itemNo);
		int route;
		int balance;
		if(effect.price_type == 0) {
			if(save.data.coinNum < effect.price) {
				coinWindow.Open();
				return;
			}
			save.data.coinNum -= effect.price;
			route = 4;
			balance = save.data.coinNum;
		} else {
			if(save.data.diamondPoint < effect.price) {
				diamondShop.OpenOrConnect();
				return;
			}
			save.data.diamondPoint -= effect.price;
			save.data.stampPoint += effect.price;
			route = 0;
			balance = save.data.diamondPoint;
		}
		BuyDiamondWindow.GetItem(BuyDiamondWindow.Category.Effect, itemNo, 1, 0, true);
		buyItemNum = itemNo;
		// the new row has the highest identity number of its kind
		buyItemidentityNo = MainManager.instance.GetIdentityNo(ORMAccess.CategoryType.Effect, itemNo) - 1;
		BuyDiamondWindow.SendUserItemsData((int)BuyDiamondWindow.Category.Effect, route, itemNo, 1, before, save.oRMAccess.GetEffectNumAll(itemNo), effect.price, balance + effect.price, balance);
		cageManager.efcatWindow.SelectOpen();
	}
}
