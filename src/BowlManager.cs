// Own code: BowlManager, the food bowl: the food in it, which the birds eat up and a tap fills again.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 餌入れ: a FurnitureManager that also holds food. foodNo is the kind of food in use (the Food row
/// placed, as ShopItem sets it; 1 when none), foodNum the servings left, kept in state06 of the
/// bowl's row. A bird eats one serving (EatFood); a tap fills the bowl (OnClick, the care
/// tutorial's "click the bowl" step).
/// </summary>
public class BowlManager : FurnitureManager {

	private const int FoodNumStateNo = 6;	// Tbl_User_Item.state06 of the bowl: servings left

	public UISprite foodSprite;		// 餌
	public int foodMax = 5;			// servings of a full bowl
	public int foodNo = 1;			// 餌の種類 (Food item id)
	public int foodNum;				// 残りの餌

	void Start () {
		Init ();
		ChangeSprite (itemNo);
		if (VisitManager.VisitMode) {
			// A visited bowl is shown full; visits write nothing.
			VisitManager.Item food = VisitManager.GetItemInfo (ORMAccess.CategoryType.Food);
			foodNum = foodMax;
			ChangeFoodSprite (food != null ? food.id : -1);
		} else {
			foodNum = useItem != null ? Mathf.Clamp (useItem.state06, 0, foodMax) : 0;
			ChangeFoodSprite (GetUseFoodNo ());
		}
	}

	/// <summary>餌があるか</summary>
	public bool CanEat () {
		return foodNum > 0;
	}

	/// <summary>餌を減らす: one serving eaten.</summary>
	public void EatFood () {
		if (foodNum <= 0) {
			return;
		}
		foodNum--;
		SaveFoodNum ();
		UpdateFoodSprite ();
	}

	/// <summary>Shows this kind of food in the bowl (ids of 0 or less fall back to 1).</summary>
	public void ChangeFoodSprite (int foodNo) {
		this.foodNo = foodNo > 0 ? foodNo : 1;
		if (foodSprite != null) {
			foodSprite.spriteName = BuyDiamondWindow.GetItemSpriteName (BuyDiamondWindow.Category.Food, this.foodNo);
		}
		UpdateFoodSprite ();
	}

	/// <summary>A tap fills the bowl, then the care tutorial goes on.</summary>
	private void OnClick () {
		if (!itemSprite.gameObject.activeInHierarchy) {
			return;
		}
		foodNum = foodMax;
		SaveFoodNum ();
		UpdateFoodSprite ();
		if (stationaryMove != null && stationaryMove.cageManager != null) {
			stationaryMove.cageManager.ClickBowl ();
		}
	}

	private void UpdateFoodSprite () {
		if (foodSprite != null) {
			foodSprite.gameObject.SetActive (foodNum > 0);
		}
	}

	private void SaveFoodNum () {
		if (VisitManager.VisitMode || itemNo <= 0) {
			return;
		}
		SaveData.instance.oRMAccess.UpdateDataState (itemType, itemNo, identityNo, FoodNumStateNo, foodNum);
		if (useItem != null && useItem.item_id == itemNo) {
			useItem.state06 = foodNum;
		}
	}

	/// <summary>The Food row in use, picked as FurnitureManager picks its row: placed, else kept as last used.</summary>
	private static int GetUseFoodNo () {
		List<Tbl_User_Item> items = SaveData.instance.oRMAccess.GetDataItemList (ORMAccess.CategoryType.Food);
		for (int i = 0, max = items.Count; i < max; i++) {
			if (items[i] != null && items[i].use_flag == (int)ORMAccess.UseFlagType.Cage1) {
				return items[i].item_id;
			}
		}
		for (int i = 0, max = items.Count; i < max; i++) {
			if (items[i] != null && items[i].state05 == (int)ORMAccess.State05Type.LastUse) {
				return items[i].item_id;
			}
		}
		return -1;
	}
}
