// Own code: DiamondShopItem, one row of the diamond shop, the coin exchange or the sale packs.
using UnityEngine;

/// <summary>
/// A shop row cloned from a template. A diamond pack or sale pack row is bought through its
/// billingControllerCustom (the store); a coin exchange row (coinShop set) trades diamonds for
/// coins when clicked.
/// </summary>
public class DiamondShopItem : MonoBehaviour
{
	// ダイヤ・コインのパック
	public int index;
	public UISprite itemSprite;
	public UISprite saleSprite;
	public UILabel addNumLabel;
	public UILabel velueLabel;
	public GameObject description;
	public UILabel descriptionLabel;
	public DiamondShop.DiamondInfo diamondInfo;
	public CoinShop coinShop;

	// セールパック
	public UILabel packageItem1Label;		// コイン
	public UILabel packageItem2Label;		// ダイヤ
	public UISprite packageOffSprite;
	public UISprite packagePriceSprite;
	public UISprite packageTimeBackGroundSprite;
	public UISprite packageBackGroundSprite;
	public UISprite packageButtonSprite;
	public BoxCollider packageButtoncollider;
	public UILabel packageTimeLabel;
	public int packageId;

	public Cross.Android.BillingControllerCustom billingControllerCustom;

	void OnClick()
	{
		if (coinShop != null) {
			coinShop.BuyCoin(diamondInfo);
		}
	}
}
