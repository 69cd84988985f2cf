// Own code: DecorationWarehouseItem, one owned, unplaced decoration in the decoration warehouse (DecorationShopManager), which places it in the cage.
using UnityEngine;

/// <summary>
/// One decoration in the warehouse list; DecorationShopManager fills it from the user's unplaced
/// decorations. A tap places it in the cage.
/// </summary>
public class DecorationWarehouseItem : MonoBehaviour {
	public UISprite sprite;
	public new UILabel name;			// 名前ラベル

	public DecorationShopManager decorationShopManager;
	public DecorationManager decorationManager;	// the cage's decorations
	public MessageWindow decorationWindow;		// 装飾ウィンドウ（置いたら閉じる）

	[HideInInspector]
	public int itemId;					// mst_decoration id
	[HideInInspector]
	public int identityNo;				// 識別番号 (state03)

	/// <summary>
	/// Marks the decoration placed, adds it to the cage (where it is drawn and its position kept),
	/// rebuilds the warehouse without it and closes the window so the cage shows.
	/// </summary>
	void OnClick() {
		SaveData.instance.UpdateItemUseFlag(ORMAccess.CategoryType.Decoration, itemId, identityNo, ORMAccess.UseFlagType.Cage1);
		Tbl_User_Item item = SaveData.instance.oRMAccess.GetDecorationItem(itemId, identityNo);
		decorationManager.AddDecorationList(identityNo, item);
		decorationShopManager.InitWarehouse();
		decorationWindow.Close();
	}
}
