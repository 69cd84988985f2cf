/*
 * Drives a two-tab decoration screen: one tab builds a grid of purchasable decorations from master
 * data, and the other builds a vertical list of decorations the user has acquired. Each Init
 * method destroys the rows it spawned before, clones a template object once per record, places
 * each clone by an offset from the template, fills in its sprites and labels, then hides the
 * template. Opening a tab swaps the tab graphics and panels, then rebuilds that panel.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

public class DecorationShopManager : MonoBehaviour {
	public GameObject tab_Shop_On;
	public GameObject tab_Shop_Off;
	public GameObject tab_Parent_On;
	public GameObject tab_Parent_Off;
	public GameObject shop_Panel;
    public GameObject warehouse_Panel;
    public DecorationShopItem shopBase;
	public DecorationWarehouseItem warehouseBase;
    public List<DecorationShopItem> shopList = new List<DecorationShopItem>();
	public List<DecorationWarehouseItem> warehouseList = new List<DecorationWarehouseItem>();
	public UIScrollView warehouseScrollView;
	/// <summary>
	/// Shop items use a three-column grid, so X steps per column and Y steps per row. Warehouse
	/// rows only step downward.
	/// </summary>
	const float shopOffsetX = 143.0f;
	const float shopOffsetY = -167.0f;
	const float warehouseOffsetY = -100.0f;

	// Use this for initialization
	void Awake () {
		// Builds the shop tab on first load, so the shop is the default view.
		OpenShop ();
	}

	void OnEnable() {
		// Rebuilds the owned list each time the screen is shown again, but only when the warehouse
		// panel is the visible one.
		if(warehouse_Panel.activeSelf) InitWarehouse ();
	}

	public void InitShop () {

		// Destroy only takes effect at the end of the frame, so the list is cleared separately to
		// drop the stale references at once.
		for (int ii = 0; ii < shopList.Count; ii++) {
			Destroy (shopList[ii].gameObject); //削除
		}

		shopList.Clear ();

		List< Mst_Decoration > dataList = SaveData.instance.oRMAccessMst.GetDecorationList();

		if (dataList != null) {
			for (int ii = 0; ii < dataList.Count; ii++) {
				DecorationShopItem instance = Instantiate (shopBase);
				instance.transform.parent = shopBase.transform.parent;
				instance.transform.localScale = shopBase.transform.localScale;
				Vector3 temp = shopBase.transform.localPosition;
				// Integer division gives the row and the remainder gives the column. For example,
				// ii = 4 is row 1, column 1, so the clone sits 143 right of and 167 below the
				// template.
				temp.y += shopOffsetY * (ii / 3);
				temp.x += shopOffsetX * (ii % 3);
				instance.transform.localPosition = temp;
			
				instance.itemSprite.spriteName = "shop_icon_decoration_" + dataList [ii].id;
				instance.nameLabel.text = LocalizationCustom.Japanese(LocalizationCustom.LocalizeType.Normal)?dataList [ii].name_jp:dataList [ii].name;
				instance.itemNo = dataList [ii].id;
				// A price_type of 0 shows the coin icon, and any other value shows the diamond
				// icon.
				instance.pricetypeSprite.spriteName = (dataList [ii].price_type == 0) ? "coin" : "diamond";
                instance.pricetype = dataList[ii].price_type;
				instance.price = dataList[ii].price;
				instance.priceLabel.text = "x" + dataList [ii].price.ToString ();
				if(dataList[ii].appealRibbon == 0) {
					instance.pushItem.gameObject.SetActive(false);
				} else {
					instance.pushItem.gameObject.SetActive(true);
					instance.pushItem.spriteName = LocalizationCustom.Japanese(LocalizationCustom.LocalizeType.Normal)?"appeal_ribbon_" + dataList[ii].appealRibbon + "_jp":"appeal_ribbon_" + dataList[ii].appealRibbon + "_en";
				}
				instance.animationMark.SetActive (dataList [ii].animation == 1);
				// With no animation mark, the sound mark moves to the animation mark's X position,
				// so no empty slot is left before it.
				if (!instance.animationMark.activeSelf) {
					instance.soundMark.transform.localPosition = new Vector3 (instance.animationMark.transform.localPosition.x, instance.soundMark.transform.localPosition.y, instance.soundMark.transform.localPosition.z);
				}
				instance.soundMark.SetActive (dataList [ii].sound == 1);
				shopList.Add(instance);
			}
		}

		// The template is hidden once cloning is done. OpenShop reactivates it before calling this
		// method, because clones of an inactive object start inactive.
		shopBase.gameObject.SetActive (false);
	}

	public void InitWarehouse () {
		for (int ii = 0; ii < warehouseList.Count; ii++) {
			Destroy (warehouseList [ii].gameObject); //削除
		}

		warehouseList.Clear();

		List< Tbl_User_Item > dataList = SaveData.instance.oRMAccess.GetDataItemList( ORMAccess.CategoryType.Decoration, ORMAccess.UseFlagType.Get );

		// Reactivated for the same reason, so the clones start active.
		warehouseBase.gameObject.SetActive(true);

		for (int ii = 0; ii < dataList.Count; ii++) {
			DecorationWarehouseItem instance = Instantiate<DecorationWarehouseItem>( warehouseBase );

			instance.transform.parent = warehouseBase.transform.parent;
			instance.transform.localScale = warehouseBase.transform.localScale;
			Vector3 temp = warehouseBase.transform.localPosition;
			temp.y += warehouseOffsetY * ii;
			instance.transform.localPosition = temp;
			instance.sprite.spriteName = "shop_icon_decoration_" + dataList[ii].item_id;

			Mst_Decoration decoration = SaveData.instance.oRMAccessMst.GetDecorationData( dataList[ii].item_id );
			instance.name.text = LocalizationCustom.Japanese(LocalizationCustom.LocalizeType.Normal)?decoration.name_jp : decoration.name;
			instance.identityNo = dataList [ii].state03; // 識別番号
			instance.itemId = dataList [ii].item_id;

			warehouseList.Add (instance);
		}

		// Scrolling is enabled only when there are five or more rows.
		warehouseScrollView.enabled = warehouseList.Count >= 5 ? true : false;
		warehouseBase.gameObject.SetActive(false);
	}

	public void OpenShop () {
		tab_Shop_On.SetActive (true);
		tab_Shop_Off.SetActive (false);
		tab_Parent_On.SetActive (false);
		tab_Parent_Off.SetActive (true);
		shopBase.gameObject.SetActive(true);
		shop_Panel.SetActive (true);
		warehouse_Panel.SetActive (false);
		InitShop();
	}

	public void OpenWarehouse () {
		tab_Shop_On.SetActive (false);
		tab_Shop_Off.SetActive (true);
		tab_Parent_On.SetActive (true);
		tab_Parent_Off.SetActive (false);
		shop_Panel.SetActive (false);
		warehouse_Panel.SetActive (true);
		InitWarehouse();
	}
}
