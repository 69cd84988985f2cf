// Own code: DressUpItem, one dress item in DressUpWindow; a tap wears it or takes it off.
using UnityEngine;

/// <summary>
/// One owned dress item: its sprite, how many are owned, and a mark while one is worn.
/// </summary>
public class DressUpItem : MonoBehaviour {

	public DressUpWindow dressUpWindow;
	public UISprite itemSprite;
	public UILabel numLabel;
	public GameObject useObject;	// 装備中
	public int itemNo;

	public void SetItem (ORMAccess.CategoryType categoryType, int itemNo, int num, bool use) {
		this.itemNo = itemNo;
		// The sprite category is offset from the item type as for furniture (type 1 is category 41).
		itemSprite.spriteName = BuyDiamondWindow.GetItemSpriteName ((BuyDiamondWindow.Category)((int)categoryType - 1 + 41), itemNo);
		numLabel.text = "x" + num;
		useObject.SetActive (use);
	}

	private void OnClick () {
		dressUpWindow.SelectItem (this);
	}
}
