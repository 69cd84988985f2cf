// Own code: BuyCheckWindow, the notice that the player lacks the currency of a purchase.
using UnityEngine;

/// <summary>
/// The shortage notice. Callers set the currency with SetCurrencyType and then open
/// messageWindow; the text and the currency sprite follow the currency.
/// </summary>
public class BuyCheckWindow : MonoBehaviour
{
	public MessageWindow messageWindow;
	public UISprite currencySprite;

	public BuyDiamondButton.CurrencyType currencyType;

	public void SetCurrencyType(BuyDiamondButton.CurrencyType currencyType)
	{
		this.currencyType = currencyType;
		bool diamond = currencyType == BuyDiamondButton.CurrencyType.Diamond;
		string name = BuyDiamondWindow.GetItemName(diamond ? BuyDiamondWindow.Category.Diamond : BuyDiamondWindow.Category.Coin);
		messageWindow.text = LocalizationCustom.Japanese() ? name + "が足りません" : "Not enough " + name.ToLower() + ".";
		if (currencySprite != null) {
			currencySprite.spriteName = diamond ? "diamond" : "coin";
		}
	}
}
