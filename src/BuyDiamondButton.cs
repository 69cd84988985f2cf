// Own code: BuyDiamondButton, a buy button of the item catalogue (itemList by ItemType) and the catalogue's prices, texts and holdings.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A button that sells one catalogue entry (itemType). A click, or OpenBuyWindow, opens
/// buyDiamondWindow on it; once paid, BuySccessItem grants the entry, logs it and calls
/// buySuccessMethodList (set as the scene sets it, e.g. the shop's refresh). itemList is the
/// catalogue, indexed by ItemType; a slot with nothing on sale is null.
/// </summary>
public class BuyDiamondButton : MonoBehaviour
{
	/// <summary>Catalogue entries. Each furniture category runs its grades 1..3 on consecutive numbers.</summary>
	public enum ItemType
	{
		Life = 1,				// ハート x5 (Heart animates itemList[1].addNum hearts)
		Rainbow = 2,
		Bomb = 3,
		Cross = 4,
		Slow = 5,
		MovePlus = 6,
		Cat = 7,				// 課金の鳥 (mst_cat stage_no -2) for diamonds
		Coupling = 8,			// 交配の即時終了 (the success method ends the breeding)
		TrainingStamina = 18,	// スタミナ回復 (price from DiamondShop.RecoveryStaminaPrice)
		CollectionRoulette = 19,// コレクションガチャ (price and currency from the gacha list)
		Medicine = 29,			// 薬 (price from DiamondShop.MedicinePrice)
		CatTypeCapacity = 33,	// 33..43: 33 + catTypecapacityCurrent - 1 raises it by one
		CatCapacity = 44,		// 44..53: 43 + catCapacityCurrent - 1, for capacity 2..11
		BabyCapacity = 54,
		Bed = 60,
		Bowl = 63,
		Pool = 66,
		Ground = 69,
		Toy = 72,
		Food = 75,
		BackGround = 78,
		Fence = 81,
		Hurdle = 84,
		Wheel = 87,
		Slide = 90,
		Swing = 93,
		Max = 96,
	}

	/// <summary>What a price is paid in; CollectionRoulette casts 0 (diamonds) and 1 (coins).</summary>
	public enum CurrencyType
	{
		Diamond = 0,
		Golds = 1,
		Diamonds = Diamond,
	}

	/// <summary>
	/// One catalogue entry: addNum is the count granted, or the item id (grade, bird number) for
	/// categories whose items have ids. description is a text-table key, or null.
	/// </summary>
	public class ItemInfo
	{
		public BuyDiamondWindow.Category category;
		public int addNum;
		public int itemPrice;
		public CurrencyType currency;
		public string itemSpriteName;
		public string description;
		public int unlockLevel;
		public int unlockTrainingLevel;

		public ItemInfo(BuyDiamondWindow.Category category, int addNum, int itemPrice, CurrencyType currency, string itemSpriteName, string description)
		{
			this.category = category;
			this.addNum = addNum;
			this.itemPrice = itemPrice;
			this.currency = currency;
			this.itemSpriteName = itemSpriteName;
			this.description = description;
		}
	}

	public static List<ItemInfo> itemList = CreateItemList();

	public ItemType itemType;
	public BuyDiamondWindow buyDiamondWindow;
	/// <summary>Called in order after each purchase through this button.</summary>
	public List<Cross.CallMethod> buySuccessMethodList = new List<Cross.CallMethod>();

	private static List<ItemInfo> CreateItemList()
	{
		List<ItemInfo> list = new List<ItemInfo>();
		for (int i = 0; i < (int)ItemType.Max; i++) {
			list.Add(null);
		}
		list[(int)ItemType.Life] = new ItemInfo(BuyDiamondWindow.Category.LifeUp, 5, 10, CurrencyType.Diamond, "life", null);
		list[(int)ItemType.Rainbow] = new ItemInfo(BuyDiamondWindow.Category.Rainbow, 1, 10, CurrencyType.Diamond, "item_rainbow", "438");
		list[(int)ItemType.Bomb] = new ItemInfo(BuyDiamondWindow.Category.Bomb, 1, 8, CurrencyType.Diamond, "item_bomb", "440");
		list[(int)ItemType.Cross] = new ItemInfo(BuyDiamondWindow.Category.Cross, 1, 8, CurrencyType.Diamond, "item_cross", "442");
		list[(int)ItemType.Slow] = new ItemInfo(BuyDiamondWindow.Category.Slow, 1, 6, CurrencyType.Diamond, "item_slow", null);
		list[(int)ItemType.MovePlus] = new ItemInfo(BuyDiamondWindow.Category.MovePlus, 1, 10, CurrencyType.Diamond, "item_moveplus", "444");
		// The callers set the price; the success methods do the refill, the spin and the cure.
		list[(int)ItemType.TrainingStamina] = new ItemInfo(BuyDiamondWindow.Category.None, 0, 5, CurrencyType.Diamond, "stamina", "309");
		list[(int)ItemType.CollectionRoulette] = new ItemInfo(BuyDiamondWindow.Category.None, 1, 300, CurrencyType.Golds, "roulette_icon", "330");
		list[(int)ItemType.Medicine] = new ItemInfo(BuyDiamondWindow.Category.None, 1, 5, CurrencyType.Diamond, "medicine", null);
		list[(int)ItemType.Coupling] = new ItemInfo(BuyDiamondWindow.Category.None, 1, 20, CurrencyType.Diamond, "coupling", null);
		// Bird 5, also sold for ¥99: about what 100 diamonds for ¥120 make of it.
		list[(int)ItemType.Cat] = new ItemInfo(BuyDiamondWindow.Category.Cat, 5, 80, CurrencyType.Diamond, BuyDiamondWindow.GetItemSpriteName(BuyDiamondWindow.Category.Cat, 5), null);
		for (int capacity = 1; capacity <= 11; capacity++) {
			list[(int)ItemType.CatTypeCapacity + capacity - 1] = new ItemInfo(BuyDiamondWindow.Category.CatTypeCapacity, 1, 10 * capacity, CurrencyType.Diamond, "cat_type_capacity", null);
		}
		for (int capacity = 2; capacity <= 11; capacity++) {
			list[43 + capacity - 1] = new ItemInfo(BuyDiamondWindow.Category.CatCapacity, 1, 10 * capacity, CurrencyType.Diamond, "cat_capacity", "98");
		}
		list[(int)ItemType.BabyCapacity] = new ItemInfo(BuyDiamondWindow.Category.BabyCapacity, 1, 20, CurrencyType.Diamond, "baby_capacity", null);
		AddGrades(list, ItemType.Bed, BuyDiamondWindow.Category.Bed);
		AddGrades(list, ItemType.Bowl, BuyDiamondWindow.Category.Bowl);
		AddGrades(list, ItemType.Pool, BuyDiamondWindow.Category.Pool);
		AddGrades(list, ItemType.Ground, BuyDiamondWindow.Category.Ground);
		AddGrades(list, ItemType.Toy, BuyDiamondWindow.Category.Toy);
		AddGrades(list, ItemType.Food, BuyDiamondWindow.Category.Food);
		AddGrades(list, ItemType.BackGround, BuyDiamondWindow.Category.BackGround);
		AddGrades(list, ItemType.Fence, BuyDiamondWindow.Category.Fence);
		AddGrades(list, ItemType.Hurdle, BuyDiamondWindow.Category.Hurdle);
		AddGrades(list, ItemType.Wheel, BuyDiamondWindow.Category.Wheel);
		AddGrades(list, ItemType.Slide, BuyDiamondWindow.Category.Slide);
		AddGrades(list, ItemType.Swing, BuyDiamondWindow.Category.Swing);
		return list;
	}

	/// <summary>Grades 1..3 of a furniture category: 200, 500 and 1000 coins.</summary>
	private static void AddGrades(List<ItemInfo> list, ItemType first, BuyDiamondWindow.Category category)
	{
		int[] prices = { 200, 500, 1000 };
		for (int grade = 1; grade <= prices.Length; grade++) {
			list[(int)first + grade - 1] = new ItemInfo(category, grade, prices[grade - 1], CurrencyType.Golds, BuyDiamondWindow.GetItemSpriteName(category, grade), null);
		}
	}

	void OnClick()
	{
		OpenBuyWindow();
	}

	public void OpenBuyWindow()
	{
		buyDiamondWindow.Open(this);
	}

	/// <summary>
	/// The entry was paid for (by the buy window, or by the caller): grants it, logs it to the
	/// server with the balance it was paid from, and calls the success methods.
	/// </summary>
	public void BuySccessItem()
	{
		ItemInfo info = itemList[(int)itemType];
		bool hasId = BuyDiamondWindow.HasItemId(info.category);
		int num = hasId ? 1 : info.addNum;
		int after = 0;
		int before = 0;
		if (info.category != BuyDiamondWindow.Category.None) {
			after = BuyDiamondWindow.GetItem(info.category, hasId ? info.addNum : -1, num, 0, true);
			before = after - num;
		}
		else {
			SaveData.instance.Save();
		}
		int price = GetPriceButton(itemType);
		bool diamond = info.currency == CurrencyType.Diamond;
		int balance = diamond ? SaveData.instance.data.diamondPoint : SaveData.instance.data.coinNum;
		BuyDiamondWindow.SendUserItemsData((int)info.category, diamond ? 0 : 4, (int)itemType, num, before, after, price, balance + price, balance);

		// A success method may change the list, so a copy is walked.
		List<Cross.CallMethod> methods = new List<Cross.CallMethod>(buySuccessMethodList);
		for (int i = 0; i < methods.Count; i++) {
			if (methods[i] != null) {
				methods[i].Call();
			}
		}
	}

	/// <summary>Grants one item: value is the item id where the category has ids, else the count.</summary>
	public void AddItem(BuyDiamondWindow.Category category, int value)
	{
		if (BuyDiamondWindow.HasItemId(category)) {
			BuyDiamondWindow.GetItem(category, value, 1, 0, true);
		}
		else {
			BuyDiamondWindow.GetItem(category, -1, value, 0, true);
		}
	}

	#region 商品情報
	/// <summary>Puts the entry's atlas on sprite (MainManager's atlas list).</summary>
	public static void SetAtlas(ItemInfo info, UISprite sprite)
	{
		UIAtlas atlas = BuyDiamondWindow.GetAtlas(info.category, info.addNum);
		if (atlas != null) {
			sprite.atlas = atlas;
		}
	}

	public static int GetPrice(ItemType itemType)
	{
		return itemList[(int)itemType].itemPrice;
	}

	/// <summary>The price the button charges: the entry's current price.</summary>
	public static int GetPriceButton(ItemType itemType)
	{
		return GetPrice(itemType);
	}

	public static CurrencyType GetCurrencyType(ItemType itemType)
	{
		return itemList[(int)itemType].currency;
	}

	/// <summary>The price with its currency's name, e.g. "ダイヤ 10".</summary>
	public static string GetPriceButtonText(ItemType itemType, CurrencyType currency)
	{
		string name = BuyDiamondWindow.GetItemName(currency == CurrencyType.Diamond ? BuyDiamondWindow.Category.Diamond : BuyDiamondWindow.Category.Coin);
		return name + " " + GetPrice(itemType).ToString("#,0");
	}

	/// <summary>The entry's text-table description, else its name with the count or grade.</summary>
	public static string GetDescriptionText(ItemType itemType)
	{
		ItemInfo info = itemList[(int)itemType];
		if (!string.IsNullOrEmpty(info.description)) {
			return LocalizationCustom.Get(info.description, LocalizationCustom.LocalizeType.Normal);
		}
		if (BuyDiamondWindow.HasItemId(info.category)) {
			return BuyDiamondWindow.GetItemNameSale(info.category, info.addNum);
		}
		string name = BuyDiamondWindow.GetItemName(info.category);
		return string.IsNullOrEmpty(name) ? string.Empty : name + " x" + info.addNum;
	}

	public static string GetDescriptionTextNonNewLine(ItemType itemType)
	{
		return GetDescriptionText(itemType).Replace("\n", string.Empty);
	}

	/// <summary>How many the player holds of the entry's item (its grade or bird counts by id).</summary>
	public static int GetItemPossession(ItemType itemType)
	{
		ItemInfo info = itemList[(int)itemType];
		return BuyDiamondWindow.GetPossession(info.category, BuyDiamondWindow.HasItemId(info.category) ? info.addNum : -1);
	}
	#endregion
}
