/*
 * Handles buying one cat, with pricetype choosing the currency: 0 coins, 1 diamonds, 2 collection
 * tickets. When the balance covers the price, it deducts the price, grants the cat through
 * BuyDiamondWindow.GetItem, and reports the transaction. It then shows the success window and
 * closes this one. Otherwise it opens the window for that currency, and any other pricetype does
 * nothing.
 */
using UnityEngine;

public class BirdBuyWindow : MonoBehaviour {
	public UISprite charaSprite;
	public UISprite coinTypeSprite;
	public UILabel priceLabel;
	public UILabel detailLabel;
	public UILabel buySuccessLabel;
	public MessageWindow window;
	public MessageWindow buySuccessWindow;
	public MessageWindow coinWindow;
	public DiamondShop diamondwindow;
	public MessageWindow ticketWindow;


	[HideInInspector]
	public int catNum;
	[HideInInspector]
	public int catType;
	[HideInInspector]
	public int pricetype;
	[HideInInspector]
	public int price;

	/// <summary>
	/// 購入処理の開始
	/// </summary>
	public void BuyStart()
	{
		if(pricetype == 0)
		{
			if(SaveData.instance.data.coinNum >= price)
			{
				SaveData.instance.data.coinNum -= price;
				// The deduction comes first, so the report below rebuilds the earlier balance as
				// current plus price.
				BuyDiamondWindow.GetItem(BuyDiamondWindow.Category.Cat, catType, 1, 0, true);

				// catNum and catNum + 1 are the owned count before and after. With 100 coins and
				// price 30, the balances sent are 100 and 70.
				BuyDiamondWindow.SendUserItemsData(41, 4, catType, 1, catNum, catNum + 1, price, SaveData.instance.data.coinNum + price, SaveData.instance.data.coinNum);
				buySuccessLabel.text = LocalizationCustom.Get("638", LocalizationCustom.LocalizeType.Normal);
				buySuccessWindow.Open();
				window.Close();
			}
			else 
			{
				coinWindow.Open();
			}
		}
		else if(pricetype == 1)
		{
			if(SaveData.instance.data.diamondPoint >= price)
			{
				SaveData.instance.data.diamondPoint -= price;
				// Diamonds spent are also added one-for-one to stampPoint.
				SaveData.instance.data.stampPoint += price;
				BuyDiamondWindow.GetItem(BuyDiamondWindow.Category.Cat, catType, 1, 0, true);

				BuyDiamondWindow.SendUserItemsData(41, 0, catType, 1, catNum, catNum + 1, price, SaveData.instance.data.diamondPoint + price, SaveData.instance.data.diamondPoint);
				buySuccessLabel.text = LocalizationCustom.Get("270", LocalizationCustom.LocalizeType.Normal);
				buySuccessWindow.Open();
				window.Close();
			}
			else
			{
				diamondwindow.OpenOrConnect();
			}
		}
		else if(pricetype == 2)
		{
			if(SaveData.instance.data.collectionTicket >= price)
			{
				SaveData.instance.data.collectionTicket -= price;
				// Unlike the coin and diamond branches, the ticket purchase passes false as
				// GetItem's last argument.
				BuyDiamondWindow.GetItem(BuyDiamondWindow.Category.Cat, catType, 1, 0, false);

				BuyDiamondWindow.SendUserItemsData(41, 8, catType, 1, catNum, catNum + 1, price, SaveData.instance.data.collectionTicket + price, SaveData.instance.data.collectionTicket);
				buySuccessLabel.text = LocalizationCustom.Get("270", LocalizationCustom.LocalizeType.Normal);
				buySuccessWindow.Open();
				window.Close();
			}
			else
			{
				ticketWindow.Open();
			}
		}
		
	}
}
