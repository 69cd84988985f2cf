/*
 * Shows an item's sprite and owned count from the shared item list, indexed by the item type's
 * integer value. The "x" count label is refreshed every frame.
 */
using UnityEngine;

public class PossessionItem : MonoBehaviour {
	
	public BuyDiamondButton.ItemType itemType;
	public UISprite itemSprite;
	public UILabel possessionLabel;

	private void Awake() {
		
	}
	
	private void Start() {
		int num = (int)itemType;
		itemSprite.spriteName = BuyDiamondButton.itemList[num].itemSpriteName;
		possessionLabel.text = "x" + BuyDiamondButton.GetItemPossession(itemType);
		gameObject.name = BuyDiamondButton.itemList[num].itemSpriteName;
	}
	
	private void Update() {
		possessionLabel.text = "x" + BuyDiamondButton.GetItemPossession(itemType);
	}
}
