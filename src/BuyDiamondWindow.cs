// Own code: BuyDiamondWindow, the buy dialog of a catalogue item (BuyDiamondButton) and the grants, names and sprites of every item category.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using ObveZa.MonoBehaviour.WWW.Json;

/// <summary>
/// The buy dialog: Open shows a BuyDiamondButton's catalogue entry (sprite, count, description,
/// price) and Buy, sent by the dialog's buy button, pays for it when the player has enough and
/// lets the button grant it. The statics grant any item a reward or purchase names (GetItem), log
/// grants to the server (SendUserItemsData) and give each category its name, sprite and tab.
/// </summary>
public class BuyDiamondWindow : MonoBehaviour
{
	/// <summary>
	/// Item categories, numbered as the server's rewards, presents, roulettes and sales send them.
	/// Cat..Effect are ORMAccess.CategoryType + 40: rows of Tbl_User_Item.
	/// </summary>
	public enum Category
	{
		None = 0,
		Coin = 1,				// コイン
		Diamond = 2,			// ダイヤ
		Rainbow = 3,			// レインボー
		Bomb = 4,				// ボム
		LifeUp = 5,				// ハート（ライフ）
		Cross = 6,				// クロス
		Hammer = 7,				// ハンマー
		Slow = 8,				// スロー
		MovePlus = 9,			// 手数プラス
		Cheese = 21,			// チーズ（鳥のチケット collectionTicket）
		Nuts = 31,				// ルーレット: Nuts..Furniture_Other are granted after its scene load
		Cat = 41,				// 鳥
		cat = Cat,
		Bed,					// 42
		Bowl,
		Pool,
		Ground,
		Toy,
		Food,
		BackGround,
		Fence,
		Hurdle,
		Decoration,				// 51
		Wheel,
		Slide,
		Swing,
		Head,
		Clothes,
		Face,
		Perch,
		Sale,
		Stamp,
		Effect,					// 61
		Furniture_Other = 69,
		collection = 73,		// 図鑑コレクション
		CageSize = 90,			// ケージの大きさ
		CatCapacity = 91,		// ケージに入れられる鳥の数
		CatTypeCapacity = 92,	// 同じ種類の鳥を飼える数
		BabyCapacity = 93,		// 赤ちゃんの数
		Bird = 94,				// 鳥ショップのタブ
	}

	private const string TabKey = "ShopTabItemNum_";

	/// <summary>The PlayerData field that a counted category adds to.</summary>
	private static readonly Dictionary<Category, string> CountFields = new Dictionary<Category, string>() {
		{ Category.Coin, "coinNum" },
		{ Category.Diamond, "diamondPoint" },
		{ Category.Rainbow, "rainbowPoint" },
		{ Category.Bomb, "bombPoint" },
		{ Category.LifeUp, "chancePoint" },
		{ Category.Cross, "crossPoint" },
		{ Category.Hammer, "hammerPoint" },
		{ Category.Slow, "slowPoint" },
		{ Category.MovePlus, "movePlus" },
		{ Category.Cheese, "collectionTicket" },
		{ Category.CageSize, "cagesize" },
		{ Category.CatCapacity, "catCapacityCurrent" },
		{ Category.CatTypeCapacity, "catTypecapacityCurrent" },
		{ Category.BabyCapacity, "babyCatCapacityCurrent" },
	};

	/// <summary>Japanese and English name of each category.</summary>
	private static readonly Dictionary<Category, string[]> Names = new Dictionary<Category, string[]>() {
		{ Category.Coin, new string[] { "コイン", "Coins" } },
		{ Category.Diamond, new string[] { "ダイヤ", "Diamonds" } },
		{ Category.Rainbow, new string[] { "レインボー", "Rainbow" } },
		{ Category.Bomb, new string[] { "ボム", "Bomb" } },
		{ Category.LifeUp, new string[] { "ハート", "Hearts" } },
		{ Category.Cross, new string[] { "クロス", "Cross" } },
		{ Category.Hammer, new string[] { "ハンマー", "Hammer" } },
		{ Category.Slow, new string[] { "スロー", "Slow" } },
		{ Category.MovePlus, new string[] { "手数プラス", "Extra moves" } },
		{ Category.Cheese, new string[] { "チーズ", "Cheese" } },
		{ Category.Cat, new string[] { "鳥", "Birds" } },
		{ Category.Bed, new string[] { "寝床", "Beds" } },
		{ Category.Bowl, new string[] { "食器", "Bowls" } },
		{ Category.Pool, new string[] { "プール", "Pools" } },
		{ Category.Ground, new string[] { "庭", "Grounds" } },
		{ Category.Toy, new string[] { "おもちゃ", "Toys" } },
		{ Category.Food, new string[] { "えさ", "Food" } },
		{ Category.BackGround, new string[] { "背景", "Backgrounds" } },
		{ Category.Fence, new string[] { "柵", "Fences" } },
		{ Category.Hurdle, new string[] { "ハードル", "Hurdles" } },
		{ Category.Decoration, new string[] { "装飾", "Decorations" } },
		{ Category.Wheel, new string[] { "回し車", "Wheels" } },
		{ Category.Slide, new string[] { "滑り台", "Slides" } },
		{ Category.Swing, new string[] { "ブランコ", "Swings" } },
		{ Category.Head, new string[] { "頭", "Hats" } },
		{ Category.Clothes, new string[] { "体", "Clothes" } },
		{ Category.Face, new string[] { "顔", "Faces" } },
		{ Category.Perch, new string[] { "止まり木", "Perches" } },
		{ Category.Effect, new string[] { "エフェクト", "Effects" } },
		{ Category.collection, new string[] { "コレクション", "Collection" } },
		{ Category.CageSize, new string[] { "ケージ拡大", "Bigger cage" } },
		{ Category.CatCapacity, new string[] { "ケージの鳥の数", "Birds in the cage" } },
		{ Category.CatTypeCapacity, new string[] { "同じ鳥の数", "Birds of a kind" } },
		{ Category.BabyCapacity, new string[] { "赤ちゃんの数", "Babies" } },
		{ Category.Bird, new string[] { "鳥", "Birds" } },
	};

	/// <summary>Sprites of the counted categories (and collection pieces, with their id).</summary>
	private static readonly Dictionary<Category, string> CountSprites = new Dictionary<Category, string>() {
		{ Category.Coin, "coin" },
		{ Category.Diamond, "diamond" },
		{ Category.Rainbow, "item_rainbow" },
		{ Category.Bomb, "item_bomb" },
		{ Category.LifeUp, "life" },
		{ Category.Cross, "item_cross" },
		{ Category.Hammer, "item_hammer" },
		{ Category.Slow, "item_slow" },
		{ Category.MovePlus, "item_moveplus" },
		{ Category.Cheese, "cheese" },
		{ Category.CageSize, "cage_size" },
		{ Category.CatCapacity, "cat_capacity" },
		{ Category.CatTypeCapacity, "cat_type_capacity" },
		{ Category.BabyCapacity, "baby_capacity" },
	};

	public MessageWindow window;			// 購入ウィンドウ
	public BuyCheckWindow buyCheckWindow;	// 通貨不足ウィンドウ
	public UISprite itemSprite;
	public UILabel addNumLabel;
	public UILabel descriptionLabel;
	public UILabel priceLabel;
	public UISprite currencySprite;

	private BuyDiamondButton button;		// 開いている商品のボタン

	#region ウィンドウ
	/// <summary>Shows the entry of button's itemType and opens the dialog.</summary>
	public void Open(BuyDiamondButton button)
	{
		this.button = button;
		BuyDiamondButton.ItemType itemType = button.itemType;
		BuyDiamondButton.ItemInfo info = BuyDiamondButton.itemList[(int)itemType];
		if (itemSprite != null) {
			BuyDiamondButton.SetAtlas(info, itemSprite);
			itemSprite.spriteName = info.itemSpriteName;
		}
		if (addNumLabel != null) {
			addNumLabel.text = "x" + info.addNum;
		}
		if (descriptionLabel != null) {
			descriptionLabel.text = BuyDiamondButton.GetDescriptionText(itemType);
		}
		if (priceLabel != null) {
			priceLabel.text = BuyDiamondButton.GetPriceButtonText(itemType, info.currency);
		}
		if (currencySprite != null) {
			currencySprite.spriteName = info.currency == BuyDiamondButton.CurrencyType.Diamond ? "diamond" : "coin";
		}
		window.Open();
	}

	public void Close()
	{
		window.Close();
	}

	/// <summary>
	/// The dialog's buy button: pays the price in the entry's currency when there is enough (else
	/// the shortage window opens), closes, and has the button grant the item.
	/// </summary>
	void Buy()
	{
		if (button == null) {
			return;
		}
		BuyDiamondButton.ItemType itemType = button.itemType;
		int price = BuyDiamondButton.GetPriceButton(itemType);
		BuyDiamondButton.CurrencyType currency = BuyDiamondButton.GetCurrencyType(itemType);
		if (!CheckCurrency(true, currency, price)) {
			return;
		}
		SaveData.PlayerData data = SaveData.instance.data;
		if (currency == BuyDiamondButton.CurrencyType.Diamond) {
			data.diamondPoint -= price;
			// ダイヤを使った分だけスタンプポイントが貯まる
			data.stampPoint += price;
		}
		else {
			data.coinNum -= price;
		}
		MainManager.instance.PlaySound(MainManager.SoundType.CashExchange);
		window.Close();
		button.BuySccessItem();
	}

	/// <summary>
	/// True when the player holds at least price of currency. When short and openCheckWindow is
	/// set, the shortage window opens for that currency.
	/// </summary>
	public bool CheckCurrency(bool openCheckWindow, BuyDiamondButton.CurrencyType currency, int price)
	{
		SaveData.PlayerData data = SaveData.instance.data;
		int have = currency == BuyDiamondButton.CurrencyType.Diamond ? data.diamondPoint : data.coinNum;
		if (have >= price) {
			return true;
		}
		if (openCheckWindow && buyCheckWindow != null) {
			buyCheckWindow.SetCurrencyType(currency);
			buyCheckWindow.messageWindow.openFlag = true;
		}
		return false;
	}
	#endregion

	#region 付与
	/// <summary>Categories whose items are rows of Tbl_User_Item, one per item id.</summary>
	public static bool IsUserItem(Category category)
	{
		return category >= Category.Cat && category <= Category.Effect;
	}

	/// <summary>Categories whose grant names an item id (the rest only count up).</summary>
	public static bool HasItemId(Category category)
	{
		return IsUserItem(category) || category == Category.collection;
	}

	/// <summary>
	/// Grants num of an item and returns what the player holds of it afterwards. Counted
	/// categories add num to their SaveData field (itemId unused); collection adds to piece itemId;
	/// Cat..Effect insert num rows (at least one) of item itemId into Tbl_User_Item, not placed, a
	/// bird with scale state04 (0 = its adult size). save writes SaveData at once.
	/// </summary>
	public static int GetItem(Category category, int itemId, int num, int state04, bool save)
	{
		SaveData saveData = SaveData.instance;
		int total;
		string field;
		if (CountFields.TryGetValue(category, out field)) {
			FieldInfo info = typeof(SaveData.PlayerData).GetField(field);
			total = (int)info.GetValue(saveData.data) + num;
			info.SetValue(saveData.data, total);
		}
		else if (category == Category.collection) {
			int index = itemId - 1;
			while (saveData.collectionNumList.Count <= index) {
				saveData.collectionNumList.Add(0);
			}
			saveData.collectionNumList[index] += Mathf.Max(1, num);
			total = saveData.collectionNumList[index];
			saveData.SaveCollectionNumList();
		}
		else if (IsUserItem(category)) {
			ORMAccess.CategoryType type = (ORMAccess.CategoryType)((int)category - 40);
			for (int i = 0, max = Mathf.Max(1, num); i < max; i++) {
				int identityNo = MainManager.instance.GetIdentityNo(type, itemId);
				saveData.oRMAccess.InsertDataItem(type, itemId, 0, 0, identityNo, state04, 0, 0, 0, 0, 0, 0, ORMAccess.UseFlagType.Get);
			}
			if (type == ORMAccess.CategoryType.Cat) {
				saveData.LoadUserCat();
			}
			else if (type >= ORMAccess.CategoryType.Head && type <= ORMAccess.CategoryType.Face) {
				saveData.GetDressUseNum();
			}
			total = GetPossession(category, itemId);
		}
		else {
			Debug.Log("BuyDiamondWindow.GetItem: category " + (int)category + " is not granted by this build");
			return 0;
		}
		if (save) {
			saveData.Save();
		}
		return total;
	}

	/// <summary>What the player holds of an item: a counted category's amount, a piece's count, or the unsold rows of item itemId.</summary>
	public static int GetPossession(Category category, int itemId)
	{
		SaveData saveData = SaveData.instance;
		string field;
		if (CountFields.TryGetValue(category, out field)) {
			return (int)typeof(SaveData.PlayerData).GetField(field).GetValue(saveData.data);
		}
		if (category == Category.collection) {
			return itemId >= 1 && itemId <= saveData.collectionNumList.Count ? saveData.collectionNumList[itemId - 1] : 0;
		}
		if (!IsUserItem(category)) {
			return 0;
		}
		List<Tbl_User_Item> list = saveData.oRMAccess.GetDataItemList((ORMAccess.CategoryType)((int)category - 40), itemId);
		int num = 0;
		if (list != null) {
			for (int i = 0; i < list.Count; i++) {
				if (list[i] != null && list[i].use_flag != (int)ORMAccess.UseFlagType.Sell) {
					num++;
				}
			}
		}
		return num;
	}

	/// <summary>
	/// Logs a grant or purchase to the server (history/insertUserItems): category, route (how it was
	/// paid or won: 0 diamonds, 3 roulette, 4 coins, 5 gacha, 8 tickets), item id, count, the
	/// holding before and after, and three values of the caller's (price and balance before and
	/// after, or the draw's id and rate).
	/// </summary>
	public static void SendUserItemsData(int category, int route, int itemId, int num, int before, int after, int state01, int state02, int state03)
	{
		JsonOperation jo = JsonManager.Create(URL.InsertUserItems, null, null, (System.Action<JsonOperation>)null,
			"device_id", Global.deviceId,
			"item_category", category.ToString(),
			"item_route", route.ToString(),
			"item_id", itemId.ToString(),
			"item_num", num.ToString(),
			"item_before", before.ToString(),
			"item_after", after.ToString(),
			"item_state01", state01.ToString(),
			"item_state02", state02.ToString(),
			"item_state03", state03.ToString(),
			"app_ver", "1");
		if (jo != null) {
			jo.Start();
		}
	}
	#endregion

	#region 名前・画像
	/// <summary>The category's name in the device's language; empty when it has none.</summary>
	public static string GetItemName(Category category)
	{
		string[] names;
		if (!Names.TryGetValue(category, out names)) {
			return string.Empty;
		}
		return LocalizationCustom.Japanese() ? names[0] : names[1];
	}

	/// <summary>
	/// The name of one item as a sale lists it: a bird's or decoration's or effect's master name,
	/// furniture as category and grade, a counted category's name; empty for what this build can't
	/// show.
	/// </summary>
	public static string GetItemNameSale(Category category, int itemId)
	{
		bool japanese = LocalizationCustom.Japanese();
		if (category == Category.Cat) {
			Mst_Cat mst = SaveData.instance.SearchCat(itemId);
			return mst == null ? string.Empty : (japanese ? mst.name : mst.name_en);
		}
		if (category == Category.Decoration) {
			Mst_Decoration mst = SaveData.instance.oRMAccessMst.GetDecorationData(itemId);
			return mst == null ? string.Empty : (japanese ? mst.name_jp : mst.name);
		}
		if (category == Category.Effect) {
			List<Mst_Effect> list = SaveData.instance.oRMAccessMst.GetEffectList();
			if (list != null) {
				for (int i = 0; i < list.Count; i++) {
					if (list[i].id == itemId) {
						return japanese ? list[i].name_jp : list[i].name;
					}
				}
			}
			return string.Empty;
		}
		if (IsUserItem(category) && Names.ContainsKey(category)) {
			return GetItemName(category) + LocalizationCustom.Get("380", LocalizationCustom.LocalizeType.Normal) + itemId;
		}
		return GetItemName(category);
	}

	/// <summary>
	/// Sprite name of an item: "bird_N_1" for bird N, "category_N" for furniture and other rows,
	/// "collection_N" for a piece, the currency's for counted categories; empty when unknown.
	/// </summary>
	public static string GetItemSpriteName(Category category, int itemId)
	{
		if (category == Category.Cat) {
			return "bird_" + itemId + "_1";
		}
		if (IsUserItem(category)) {
			return category.ToString().ToLower() + "_" + itemId;
		}
		if (category == Category.collection) {
			return "collection_" + itemId;
		}
		string name;
		return CountSprites.TryGetValue(category, out name) ? name : string.Empty;
	}

	/// <summary>
	/// Puts an item's atlas and sprite on sprite, greyed when dark, and returns the sprite name
	/// (empty for a category this build can't show).
	/// </summary>
	public static string SetSpriteName(UISprite sprite, Category category, int itemId, bool dark = false)
	{
		string name = GetItemSpriteName(category, itemId);
		UIAtlas atlas = GetAtlas(category, itemId);
		if (atlas != null) {
			sprite.atlas = atlas;
		}
		sprite.spriteName = name;
		sprite.color = dark ? Color.gray : Color.white;
		return name;
	}

	/// <summary>The atlas an item's sprite is in; null without MainManager's atlas list.</summary>
	public static UIAtlas GetAtlas(Category category, int itemId)
	{
		if (MainManager.instance == null || MainManager.instance.catAtlasList == null) {
			return null;
		}
		CatAtlasList atlasList = MainManager.instance.catAtlasList;
		if (category == Category.Cat) {
			return atlasList.GetAtlas(itemId);
		}
		if (category == Category.collection) {
			return atlasList.collectionAtlas;
		}
		if (IsUserItem(category)) {
			return atlasList.shopAtlas;
		}
		return atlasList.itemAtlas;
	}

	/// <summary>A reward this build can't show: no icon, and a note in its label.</summary>
	public static void NotSupport(UISprite icon, UILabel label)
	{
		icon.gameObject.SetActive(false);
		if (label != null) {
			label.text = LocalizationCustom.Japanese() ? "このバージョンでは受け取れないアイテムです" : "This item needs a newer version of the app.";
		}
	}
	#endregion

	#region ショップのタブ
	/// <summary>First catalogue entry of a category, ItemType.Max when the catalogue has none.</summary>
	public static BuyDiamondButton.ItemType GetItemType(Category category)
	{
		for (int i = 0; i < BuyDiamondButton.itemList.Count; i++) {
			if (BuyDiamondButton.itemList[i] != null && BuyDiamondButton.itemList[i].category == category) {
				return (BuyDiamondButton.ItemType)i;
			}
		}
		return BuyDiamondButton.ItemType.Max;
	}

	/// <summary>Number of catalogue entries of a category (they follow GetItemType one by one).</summary>
	public static int GetItemNum(Category category)
	{
		int num = 0;
		for (int i = 0; i < BuyDiamondButton.itemList.Count; i++) {
			if (BuyDiamondButton.itemList[i] != null && BuyDiamondButton.itemList[i].category == category) {
				num++;
			}
		}
		return num;
	}

	/// <summary>Items a tab offers: the master's birds, decorations or effects, else the catalogue's.</summary>
	private static int GetTabItemNum(Category category)
	{
		if (category == Category.Cat || category == Category.Bird) {
			return SaveData.instance.mst_catList.Count;
		}
		if (category == Category.Decoration) {
			List<Mst_Decoration> list = SaveData.instance.oRMAccessMst.GetDecorationList();
			return list != null ? list.Count : 0;
		}
		if (category == Category.Effect) {
			List<Mst_Effect> list = SaveData.instance.oRMAccessMst.GetEffectList();
			return list != null ? list.Count : 0;
		}
		return GetItemNum(category);
	}

	/// <summary>A tab is new while it offers more items than when the player last opened it.</summary>
	public static bool GetTabIsNew(Category category)
	{
		return PlayerPrefs.GetInt(TabKey + (int)category, 0) < GetTabItemNum(category);
	}

	/// <summary>Keeps the tab's item count as seen (PlayerPrefs).</summary>
	public static void UpdateTabKeyValue(Category category)
	{
		PlayerPrefs.SetInt(TabKey + (int)category, GetTabItemNum(category));
	}

	public static void SetTabSprite(UISprite sprite, Category category)
	{
		sprite.spriteName = "tab_" + category.ToString().ToLower();
	}

	public static void SetTabLabel(UILabel label, Category category)
	{
		label.text = GetItemName(category);
	}
	#endregion
}
