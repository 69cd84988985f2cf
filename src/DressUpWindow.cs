// Own code: DressUpWindow, the dress-up window: the owned dress items of one tab (head, clothes, face), worn or taken off by a tap.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 着せ替え: lists the owned items of the tab in baseCategory (SaveData's dress lists), 3 to a row.
/// dressUpItemList is indexed by item id - 1, null where none is owned (the dress tutorial finds
/// an item by that index). A tap on an item (DressUpItem) wears one of it, up to data.dressCapacity
/// worn in all, or takes it off; the use flag goes to the database through SaveData.
/// </summary>
public class DressUpWindow : MonoBehaviour {

	/// <summary>The tabs, in the order of ORMAccess.CategoryType Head, Clothes, Face.</summary>
	public enum Category {
		Head,
		Clothes,
		Face,
	}

	public Category baseCategory;
	public DressUpItem itemBase;
	public List<DressUpItem> dressUpItemList = new List<DressUpItem>();
	public CageManager cageManager;
	public MessageWindow capacityWindow;	// 装備数の上限

	private const int Row = 3;
	private const float DistanceX = 130f;
	private const float DistanceY = 130f;
	private const float IconStartX = -130f;

	void OnEnable () {
		CreateItemList ();
	}

	// タブボタン
	private void SelectHead () {
		SetCategory (Category.Head);
	}

	private void SelectClothes () {
		SetCategory (Category.Clothes);
	}

	private void SelectFace () {
		SetCategory (Category.Face);
	}

	public void SetCategory (Category category) {
		baseCategory = category;
		CreateItemList ();
	}

	/// <summary>Wears one of this item, or takes it off when one is worn.</summary>
	public void SelectItem (DressUpItem item) {
		int itemNo = item.itemNo;
		ORMAccess.CategoryType categoryType = GetCategoryType ();
		List<Tbl_User_Item> rows = SaveData.instance.oRMAccess.GetDataItemList (categoryType, itemNo);
		if (rows == null) {
			return;
		}
		Tbl_User_Item worn = rows.Find (r => r.use_flag == (int)ORMAccess.UseFlagType.Cage1);
		if (worn != null) {
			SaveData.instance.UpdateItemUseFlag (categoryType, itemNo, worn.state03, ORMAccess.UseFlagType.Get);
		} else {
			if (SaveData.instance.GetDressUseNum () >= SaveData.instance.data.dressCapacity) {
				if (capacityWindow != null) {
					capacityWindow.Open ();
				}
				return;
			}
			Tbl_User_Item free = rows.Find (r => r.use_flag == (int)ORMAccess.UseFlagType.Get);
			if (free == null) {
				return;
			}
			SaveData.instance.UpdateItemUseFlag (categoryType, itemNo, free.state03, ORMAccess.UseFlagType.Cage1);
		}
		CreateItemList ();
		if (cageManager != null) {
			cageManager.EndDressTutorial (itemNo);
		}
	}

	private ORMAccess.CategoryType GetCategoryType () {
		return ORMAccess.CategoryType.Head + (int)baseCategory;
	}

	private List<int> GetDressList () {
		switch (baseCategory) {
			case Category.Clothes:	return SaveData.instance.clothesDressList;
			case Category.Face:		return SaveData.instance.faceDressList;
		}
		return SaveData.instance.headDressList;
	}

	private void CreateItemList () {
		if (itemBase == null || SaveData.instance == null || SaveData.instance.data == null) {
			return;
		}
		for (int i = 0, max = dressUpItemList.Count; i < max; i++) {
			if (dressUpItemList[i] != null) {
				Destroy (dressUpItemList[i].gameObject);
			}
		}
		dressUpItemList.Clear ();

		// Reads the dress lists again: |n| owned, negative while one is worn.
		SaveData.instance.GetDressUseNum ();
		List<int> list = GetDressList ();
		ORMAccess.CategoryType categoryType = GetCategoryType ();
		Vector3 basePos = itemBase.transform.localPosition;
		int shown = 0;
		itemBase.gameObject.SetActive (true);
		for (int i = 0, max = list.Count; i < max; i++) {
			if (list[i] == 0) {
				dressUpItemList.Add (null);
				continue;
			}
			DressUpItem copy = Instantiate (itemBase) as DressUpItem;
			copy.transform.name = "DressUpItem" + (i + 1);
			copy.transform.parent = itemBase.transform.parent;
			copy.transform.localScale = itemBase.transform.localScale;
			copy.transform.localPosition = new Vector3 (IconStartX + DistanceX * (shown % Row), basePos.y - DistanceY * (shown / Row), basePos.z);
			copy.dressUpWindow = this;
			copy.SetItem (categoryType, i + 1, Mathf.Abs (list[i]), list[i] < 0);
			dressUpItemList.Add (copy);
			shown++;
		}
		itemBase.gameObject.SetActive (false);
	}
}
