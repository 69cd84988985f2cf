// Own code: CollectionItem, one piece in the collection album grid (CollectionWindow).
using UnityEngine;

/// <summary>
/// One cell of the album: the piece's picture (a black silhouette until owned), the count owned
/// and a NEW mark.
/// </summary>
public class CollectionItem : MonoBehaviour {
	public UISprite sprite;
	public UILabel numLabel;			// 所持数
	public GameObject newObject;		// NEWマーク

	/// <summary>Which piece this cell shows (0-based, piece id - 1): its picture.</summary>
	public void SetType(int type) {
		BuyDiamondWindow.SetSpriteName(sprite, BuyDiamondWindow.Category.collection, type + 1, false);
	}

	/// <summary>Shows num owned (0: the silhouette, no count) and the NEW mark when newFlag.</summary>
	public void Init(int num, bool newFlag) {
		sprite.color = num > 0 ? Color.white : Color.black;
		numLabel.text = num > 0 ? "x" + num : string.Empty;
		newObject.SetActive(newFlag);
	}
}
