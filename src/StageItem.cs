// Own code: StageItem, a pre-stage item of the ready window (count, lock, check mark, buy button).
using UnityEngine;

/// <summary>
/// One item of the ready window. StageSelectManager locks it, checks it (checkSprite) and charges
/// for it through buyButton. While update is set, an unlocked item's count follows what the player
/// owns (a purchase shows at once); Play clears it, as the stage takes the items.
/// </summary>
public class StageItem : MonoBehaviour {
	public BuyDiamondButton.ItemType itemType;
	public BuyDiamondButton buyButton;
	public UILabel numLabel;
	public UISprite itemSprite;
	public UISprite lockSprite;
	public UISprite checkSprite;
	public bool update = true;

	void Update() {
		if (update && !lockSprite.gameObject.activeSelf) {
			numLabel.text = "x" + BuyDiamondButton.GetItemPossession(itemType);
		}
	}
}
