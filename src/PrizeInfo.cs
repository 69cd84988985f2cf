/*
 * Lays out a reward row of a cup icon plus up to two prize icons with counts, rebuilding it from
 * the public fields every frame so changes show at once. Start records the designed positions, and
 * Update closes the gap when there is no cup.
 */
using UnityEngine;

public class PrizeInfo : MonoBehaviour {
	[SerializeField]
	private GuildManager guildManager;
	[SerializeField]
	private UISprite cupSprite;
	[SerializeField]
	private UILabel cupPlusLabel;
	[SerializeField]
	private UISprite prize1Sprite;
	[SerializeField]
	private UISprite prize2Sprite;
	[SerializeField]
	private UILabel prize1NumLabel;
	[SerializeField]
	private UILabel prize2NumLabel;

	public int cupId = -1;
	public BuyDiamondWindow.Category prize1Category = BuyDiamondWindow.Category.None;
	public int prize1ItemId = -1;
	public int prize1Num;
	public BuyDiamondWindow.Category prize2Category = BuyDiamondWindow.Category.None;
	public int prize2ItemId = -1;
	public int prize2Num;

	private Vector3 cupPos;
	private Vector3 prize1Pos;
	private Vector3 prize2Pos;

	private void Start () {
		if (cupSprite != null) {
			cupPos = cupSprite.transform.localPosition;
		}
		if (prize1Sprite != null) {
			prize1Pos = prize1Sprite.transform.localPosition;
		}
		if (prize2Sprite != null) {
			prize2Pos = prize2Sprite.transform.localPosition;
		}
	}

	private void Update () {
		if (cupSprite != null) {
			cupSprite.spriteName = GetCupSprite();
			cupSprite.gameObject.SetActive(!string.IsNullOrEmpty(cupSprite.spriteName));
		}
		if (prize1Sprite != null) {
			if (prize1Category != BuyDiamondWindow.Category.None) {
				BuyDiamondWindow.SetSpriteName(prize1Sprite, prize1Category, prize1ItemId, false);
				prize1Sprite.gameObject.SetActive(!string.IsNullOrEmpty(prize1Sprite.spriteName));
			} else {
				prize1Sprite.gameObject.SetActive(false);
			}
		}
		if (prize1NumLabel != null) {
			// Counts of zero or less leave the label empty.
			prize1NumLabel.text = prize1Num > 0 ? prize1Num.ToString() : string.Empty;
		}
		if (prize2Sprite != null) {
			if (prize2Category != BuyDiamondWindow.Category.None) {
				BuyDiamondWindow.SetSpriteName(prize2Sprite, prize2Category, prize2ItemId, false);
				// The second prize shows only while the first one is visible.
				prize2Sprite.gameObject.SetActive(!string.IsNullOrEmpty(prize2Sprite.spriteName) && prize1Sprite != null && prize1Sprite.gameObject.activeInHierarchy);
			} else {
				prize2Sprite.gameObject.SetActive(false);
			}
		}
		if (prize2NumLabel != null) {
			prize2NumLabel.text = prize2Num > 0 ? prize2Num.ToString() : string.Empty;
		}
		// Without a cup, the first prize takes the cup's slot and the second shifts by the same
		// offset, keeping their spacing; cup at x 0 and prizes at 100 and 200 end at 0 and 100.
		if (cupSprite == null || string.IsNullOrEmpty(cupSprite.spriteName)) {
			if (prize1Sprite != null) {
				prize1Sprite.transform.localPosition = cupPos;
			}
			if (prize2Sprite != null) {
				prize2Sprite.transform.localPosition = prize2Pos + (cupPos - prize1Pos);
			}
		}
		else {
			if (cupSprite != null) {
				cupSprite.transform.localPosition = cupPos;
			}
			if (prize1Sprite != null) {
				prize1Sprite.transform.localPosition = prize1Pos;
			}
			if (prize2Sprite != null) {
				prize2Sprite.transform.localPosition = prize2Pos;
			}
		}
		if (cupPlusLabel != null) {
			// The plus label appears only when at least one prize icon is visible.
			cupPlusLabel.gameObject.SetActive(prize1Sprite != null && prize1Sprite.gameObject.activeInHierarchy || prize2Sprite != null && prize2Sprite.gameObject.activeInHierarchy);
		}
	}

	/// <summary>
	/// Ids 1 to 5 map to trophy sprites; any other id returns empty, which hides the cup.
	/// </summary>
	private string GetCupSprite () {
		switch (cupId) {
		case 1: return "trophy_wood";
		case 2: return "trophy_iron";
		case 3: return "trophy_copper";
		case 4: return "trophy_silver";
		case 5: return "trophy_gold";
		}
		return string.Empty;
	}
}
