// Own code: DecorationShopItem, one decoration of the decoration shop (DecorationShopManager), which buys it.
using UnityEngine;

/// <summary>
/// One decoration in the shop grid; DecorationShopManager fills it from mst_decoration. A tap buys
/// one: the price is taken in coins or diamonds and the decoration goes to the warehouse.
/// </summary>
public class DecorationShopItem : MonoBehaviour {
	public UISprite itemSprite;
	public UILabel nameLabel;
	public UISprite pricetypeSprite;	// coin or diamond
	public UILabel priceLabel;
	public UISprite pushItem;			// おすすめリボン
	public GameObject animationMark;	// 動く飾り
	public GameObject soundMark;		// 音が出る飾り

	public MessageWindow buySuccessWindow;
	public MessageWindow coinWindow;	// コイン不足
	public DiamondShop diamondShop;		// ダイヤ不足

	[HideInInspector]
	public int itemNo;					// mst_decoration id
	[HideInInspector]
	public int pricetype;				// 0 coin, otherwise diamond
	[HideInInspector]
	public int price;

	/// <summary>
	/// Buys one: too few coins opens the coin window, too few diamonds the diamond shop. Otherwise
	/// the price is taken (diamonds also count as stamp points), a new unplaced decoration is
	/// granted (and saved) and the purchase logged.
	/// </summary>
	void OnClick() {
		SaveData save = SaveData.instance;
		int before = save.oRMAccess.GetDecorationNumAll(itemNo);
		int route;
		int balance;
		if(pricetype == 0) {
			if(save.data.coinNum < price) {
				coinWindow.Open();
				return;
			}
			save.data.coinNum -= price;
			route = 4;
			balance = save.data.coinNum;
		} else {
			if(save.data.diamondPoint < price) {
				diamondShop.OpenOrConnect();
				return;
			}
			save.data.diamondPoint -= price;
			save.data.stampPoint += price;
			route = 0;
			balance = save.data.diamondPoint;
		}
		BuyDiamondWindow.GetItem(BuyDiamondWindow.Category.Decoration, itemNo, 1, 0, true);
		BuyDiamondWindow.SendUserItemsData((int)BuyDiamondWindow.Category.Decoration, route, itemNo, 1, before, save.oRMAccess.GetDecorationNumAll(itemNo), price, balance + price, balance);
		buySuccessWindow.Open();
	}
}
