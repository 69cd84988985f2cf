// Own code: BirdItem, one bird row of the bird shops (BirdShop, TicketExchangeWindow), which opens the buy window for its bird.
using UnityEngine;

/// <summary>
/// One bird in a bird shop list. The shop fills the fields; a tap opens the buy window for this
/// bird, or the capacity raise when the player already keeps as many of it as allowed.
/// </summary>
public class BirdItem : MonoBehaviour {
	public UILabel nameLabel;
	public UISprite charaSprite;
	public UILabel priceLabel;
	public UISprite pricetypeSprite;	// coin, diamond or ticket_2
	public UILabel numLabel;			// 所持数/上限
	public UISprite buyButton;			// frame_1_5, or frame_1_6 when full
	public GameObject plusObj;			// 上限アップの印

	public BirdShop birdShop;			// the list this row belongs to
	public BirdBuyWindow birdBuyWindow;

	[HideInInspector]
	public int pricetype;				// 0 coin, 1 diamond, 2 ticket (BirdBuyWindow.BuyStart)
	[HideInInspector]
	public int price;
	[HideInInspector]
	public int catType;					// mst_cat id
	[HideInInspector]
	public int catNum;					// 所持数
	[HideInInspector]
	public string detail;				// 説明文
	[HideInInspector]
	public bool maxFlag;				// 所持数が上限に達している

	/// <summary>
	/// A full bird offers the capacity raise; any other hands its bird and price to the buy window
	/// and opens it.
	/// </summary>
	void OnClick() {
		if(maxFlag) {
			birdShop.OpenCatTypeMaxUp();
			return;
		}
		birdBuyWindow.catNum = catNum;
		birdBuyWindow.catType = catType;
		birdBuyWindow.pricetype = pricetype;
		birdBuyWindow.price = price;
		birdBuyWindow.charaSprite.atlas = charaSprite.atlas;
		birdBuyWindow.charaSprite.spriteName = charaSprite.spriteName;
		birdBuyWindow.coinTypeSprite.spriteName = pricetypeSprite.spriteName;
		birdBuyWindow.priceLabel.text = priceLabel.text;
		birdBuyWindow.detailLabel.text = detail;
		birdBuyWindow.window.Open();
	}
}
