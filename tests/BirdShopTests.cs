/*
 * Drives the cage's bird, ticket and decoration shops through taps and sent messages on hand-built
 * scene objects, then checks balances, owned counts, open windows and the item logs posted to the
 * test server. The constructor resets DiamondShop's static product lists and load flag and hands
 * BuildWindows to the host, so each test starts from an empty catalogue and gets the shared
 * purchase, shortage and diamond-shop windows. BirdList and DecorationShop find those windows with
 * GameObject.Find, so each test calls LoadCage first. ItemLogs waits for the
 * history/insertUserItems requests and flattens each into one comma-joined line in a fixed key
 * order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

/// <summary>
/// In the Cage scene: the bird shop (BirdShop, BirdItem, BirdBuyWindow) with the
/// capacity raise, the ticket bird shop (TicketExchangeWindow), and the decoration shop with its
/// warehouse (DecorationShopManager, DecorationShopItem, DecorationWarehouseItem).
/// </summary>
public class BirdShopTests : CageHost
{
	/// <summary>
	/// Filled by BuildWindows; the tests read these windows' open flags and labels, and BirdList
	/// wires its rows and capacity button to them.
	/// </summary>
	BirdBuyWindow birdBuy;
	BuyDiamondWindow buyDialog;
	BuyCheckWindow buyCheck;
	DiamondShop diamondShop;

	public BirdShopTests()
	{
		// DiamondShop keeps these lists and its loaded flag as statics, so without the reset a
		// product list loaded by an earlier test would carry over into this one.
		DiamondShop.diamondInfoList = new List<DiamondShop.DiamondInfo>();
		DiamondShop.saleList = new List<DiamondShop.SaleInfo>();
		ResetStatic(typeof(DiamondShop), "productInfoLoaded", false);
		// Also static, so it is set back to design 0 for each test.
		EventRankingManager.EventDesignNo = 0;
		// Handed to the host as an extra build step; BuildWindows receives the root object to
		// build the shop windows under.
		extraScene = BuildWindows;
	}

	// ---- the scene ----

	/// <summary>The windows the shops open: bird purchase, catalogue purchase, shortage, diamond shop.</summary>
	void BuildWindows(GameObject root)
	{
		GameObject windows = Child("ShopWindows", root.transform);
		GameObject buy = Child("BirdBuyWindow", windows.transform);
		// The main window holds the bird's picture, price type, price and detail; the success,
		// no-coin and no-ticket windows are its siblings, so closing the main window after a
		// purchase leaves the success window open.
		birdBuy = buy.AddComponent<BirdBuyWindow>();
		birdBuy.window = Window("Window", buy.transform);
		birdBuy.charaSprite = Sprite("Chara", birdBuy.window.transform);
		birdBuy.coinTypeSprite = Sprite("CoinType", birdBuy.window.transform);
		birdBuy.priceLabel = Label("Price", birdBuy.window.transform);
		birdBuy.detailLabel = Label("Detail", birdBuy.window.transform);
		birdBuy.buySuccessWindow = Window("BuySuccess", buy.transform);
		// The label is the success window's own text mesh, so the success message can be read
		// through either.
		birdBuy.buySuccessLabel = birdBuy.buySuccessWindow.textMesh;
		birdBuy.coinWindow = Window("NoCoin", buy.transform);
		birdBuy.ticketWindow = Window("NoTicket", buy.transform);

		// The diamond-price dialog confirms through the separate check window; the capacity test
		// sees that check window open when 5 diamonds are too few for a 10-diamond raise.
		buyDialog = Child("BuyDiamondWindow", windows.transform).AddComponent<BuyDiamondWindow>();
		buyDialog.window = Window("Window", buyDialog.transform);
		buyDialog.priceLabel = Label("Price", buyDialog.window.transform);
		buyCheck = Child("BuyCheckWindow", windows.transform).AddComponent<BuyCheckWindow>();
		buyCheck.messageWindow = Window("Window", buyCheck.transform);
		buyDialog.buyCheckWindow = buyCheck;

		// Built inactive and switched on only once window is set, because Unity defers a
		// component's start-up on an inactive object until activation, so the shop finds its
		// window field filled.
		GameObject shop = Inactive("DiamondShop", windows.transform);
		diamondShop = shop.AddComponent<DiamondShop>();
		diamondShop.window = Window("Window", shop.transform);
		shop.SetActive(true);
		// A bird purchase short of diamonds leads here; the shortage test waits for this shop's
		// window to open.
		birdBuy.diamondwindow = diamondShop;
	}

	/// <summary>A bird list (BirdShop or TicketExchangeWindow) with its row template, as the scene holds it.</summary>
	T BirdList<T>(bool shopOnly) where T : BirdShop
	{
		// Inactive until the row template and windows below are set; go.SetActive(true) then
		// starts the list, and the one frame after it lets the list fill birdItemList.
		GameObject go = Inactive(typeof(T).Name, GameObject.Find("ShopWindows").transform);
		T shop = go.AddComponent<T>();
		// True lists the shop's own birds; false lists the kinds the player keeps with the shop
		// birds left out, as the shortage test shows.
		shop.shopOnlyFlag = shopOnly;
		shop.birdItemList = new List<BirdItem>();
		shop.catOverWindow = Window("CatOver", go.transform);
		shop.button = Child("CapacityButton", go.transform).AddComponent<BuyDiamondButton>();
		shop.button.buyDiamondWindow = buyDialog;
		// Once paid, the list shows the new capacity.
		shop.button.buySuccessMethodList.Add(new Cross.CallMethod(go, "Init"));
		GameObject row = Child("BirdItem", go.transform);
		BirdItem item = row.AddComponent<BirdItem>();
		item.nameLabel = Label("Name", row.transform);
		item.charaSprite = Sprite("Chara", row.transform);
		item.priceLabel = Label("Price", row.transform);
		item.pricetypeSprite = Sprite("PriceType", row.transform);
		item.numLabel = Label("Num", row.transform);
		item.buyButton = Sprite("BuyButton", row.transform);
		item.plusObj = Child("Plus", row.transform);
		// Each row links back to its list and to the shared purchase window, so a tap on a row
		// opens that window on the row's bird.
		item.birdShop = shop;
		item.birdBuyWindow = birdBuy;
		shop.birdItemBase = item;
		// Only the ticket list shows a ticket count.
		if (shop is TicketExchangeWindow)
		{
			(shop as TicketExchangeWindow).ticketNum = Label("TicketNum", go.transform);
		}
		go.SetActive(true);
		EngineHost.RunFrames(1);
		return shop;
	}

	List<GameServer.ReceivedRequest> Requests(string route)
	{
		return server.Requests.Where(r => r.Route == route).ToList();
	}

	/// <summary>The item logs with category, route, item id and the rest, in the order sent.</summary>
	List<string> ItemLogs(int count)
	{
		// Polls up to 600 frames for at least count logs and fails otherwise; each log becomes its
		// values in the keys' order, so bird 6 bought for 1000 of 1500 coins reads
		// 41,4,6,1,0,1,1000,1500,500.
		Assert.True(EngineHost.RunUntil(() => Requests("history/insertUserItems").Count >= count, 600));
		string[] keys = { "item_category", "item_route", "item_id", "item_num", "item_before", "item_after", "item_state01", "item_state02", "item_state03" };
		return Requests("history/insertUserItems").Select(r => string.Join(",", keys.Select(k => r.Form[k]))).ToList();
	}

	static int Birds(int id)
	{
		// The owned count of bird kind id, read through BuyDiamondWindow's Cat category.
		return BuyDiamondWindow.GetPossession(BuyDiamondWindow.Category.Cat, id);
	}

	// ---- Bird shop and ticket exchange ----

	[Fact]
	public void BirdShopSellsItsBirdsForCoinsOrDiamondsAndLogsEach()
	{
		LoadCage();
		SaveData.PlayerData data = SaveData.instance.data;
		data.coinNum = 1500;
		data.diamondPoint = 40;
		BirdShop shop = BirdList<BirdShop>(true);

		// The shop's birds (stage -8 in the master): a lovebird for coins, a zebra finch for diamonds.
		List<BirdItem> rows = shop.birdItemList;
		// Each row reads owned/capacity, 0/3 here as nothing is owned yet.
		Assert.Equal(new[] { 6, 7 }, rows.Select(r => r.catType));
		Assert.Equal(new[] { "×1000", "×30" }, rows.Select(r => r.priceLabel.text));
		Assert.Equal(new[] { "coin", "diamond" }, rows.Select(r => r.pricetypeSprite.spriteName));
		Assert.Equal(new[] { "0/3", "0/3" }, rows.Select(r => r.numLabel.text));
		Assert.Equal("bird_6_1", rows[0].charaSprite.spriteName);
		Assert.Equal(LocalizationCustom.Get("Hamster6"), rows[0].nameLabel.text);
		// Rows stack downwards, the second 110 below the first.
		Assert.Equal(-110f, rows[1].transform.localPosition.y);

		// A tap opens the purchase on that bird; the window's button starts it.
		rows[0].gameObject.SendMessage("OnClick");
		Assert.True(birdBuy.window.openFlag);
		Assert.Equal("×1000", birdBuy.priceLabel.text);
		Assert.Equal("coin", birdBuy.coinTypeSprite.spriteName);
		Assert.Equal("bird_6_1", birdBuy.charaSprite.spriteName);
		// 1500 - 1000 leaves 500 coins and one lovebird; the success window opens as the purchase
		// window closes.
		birdBuy.gameObject.SendMessage("BuyStart");
		Assert.Equal(500, data.coinNum);
		Assert.Equal(1, Birds(6));
		Assert.True(birdBuy.buySuccessWindow.openFlag);
		Assert.Equal("購入しました！", birdBuy.buySuccessLabel.text);
		Assert.False(birdBuy.window.openFlag);
		// Bird (41) bought with coins (route 4): count 0 -> 1, price, balance before and after.
		Assert.Equal("41,4,6,1,0,1,1000,1500,500", Assert.Single(ItemLogs(1)));

		rows[1].gameObject.SendMessage("OnClick");
		birdBuy.gameObject.SendMessage("BuyStart");
		Assert.Equal(10, data.diamondPoint);
		// The 30 diamonds spent also show in stampPoint, and the log has route 0 for diamonds
		// against route 4 for coins: 30 spent, 40 before, 10 after.
		Assert.Equal(30, data.stampPoint);
		Assert.Equal(1, Birds(7));
		Assert.Equal("41,0,7,1,0,1,30,40,10", ItemLogs(2)[1]);
		NoExceptions();
	}

	[Fact]
	public void FullBirdOffersTheCapacityRaiseForDiamondsUpToTwelve()
	{
		// One lovebird against a capacity of 1 makes that kind full, hence 1/1, the frame_1_6
		// button and the plus mark.
		SaveData.instance.data.catTypecapacityCurrent = 1;
		SaveData.instance.data.diamondPoint = 5;
		Bird(6, 0);
		LoadCage();
		BirdShop shop = BirdList<BirdShop>(true);
		BirdItem lovebird = shop.birdItemList[0];
		Assert.Equal("1/1", lovebird.numLabel.text);
		Assert.Equal("frame_1_6", lovebird.buyButton.spriteName);
		Assert.True(lovebird.plusObj.activeSelf);

		// A full bird's tap offers one more of a kind: item 33 for 10 diamonds.
		lovebird.gameObject.SendMessage("OnClick");
		Assert.False(birdBuy.window.openFlag);
		Assert.True(buyDialog.window.openFlag);
		Assert.Equal(BuyDiamondButton.ItemType.CatTypeCapacity, shop.button.itemType);
		Assert.Equal("ダイヤ 10", buyDialog.priceLabel.text);
		// 5 diamonds can't pay the 10 for the raise: the check window opens and the capacity stays
		// 1.
		buyDialog.gameObject.SendMessage("Buy");
		Assert.True(buyCheck.messageWindow.openFlag);
		Assert.Equal(1, SaveData.instance.data.catTypecapacityCurrent);

		SaveData.instance.data.diamondPoint = 25;
		// 25 - 10 leaves 15 diamonds and capacity 2; the log reads category 92, route 0, item 33,
		// count 1 to 2, price 10, diamonds 25 to 15.
		buyDialog.gameObject.SendMessage("Buy");
		Assert.Equal(2, SaveData.instance.data.catTypecapacityCurrent);
		Assert.Equal(15, SaveData.instance.data.diamondPoint);
		Assert.Equal(10, SaveData.instance.data.stampPoint);
		Assert.Equal("1/2", lovebird.numLabel.text);
		Assert.False(lovebird.maxFlag);
		Assert.False(lovebird.plusObj.activeSelf);
		Assert.Equal("92,0,33,1,1,2,10,25,15", Assert.Single(ItemLogs(1)));

		// Twelve is the most: a full bird then only says so.
		SaveData.instance.data.catTypecapacityCurrent = 12;
		// Init isn't run again after the capacity is set to 12, so the row's full flag is set
		// directly, and the dialog is closed so the tap's effect can be seen.
		lovebird.maxFlag = true;
		buyDialog.window.Close();
		lovebird.gameObject.SendMessage("OnClick");
		Assert.False(buyDialog.window.openFlag);
		Assert.True(shop.catOverWindow.openFlag);
		Assert.Equal("これ以上鳥をふやせません", shop.catOverWindow.text);
		NoExceptions();
	}

	[Fact]
	public void ShortCoinsOpenTheCoinWindowShortDiamondsTheDiamondShopAndTheCageListHasOwnedKinds()
	{
		// 100 coins can't pay the 1000-coin lovebird, nor 20 diamonds the 30-diamond zebra finch.
		Bird(1, 0);
		Bird(6, 0);
		LoadCage();
		SaveData.PlayerData data = SaveData.instance.data;
		data.coinNum = 100;
		data.diamondPoint = 20;
		BirdShop shop = BirdList<BirdShop>(true);

		shop.birdItemList[0].gameObject.SendMessage("OnClick");
		birdBuy.BuyStart();
		// Short of coins, the no-coin window opens over the purchase window, which stays open.
		Assert.True(birdBuy.coinWindow.openFlag);
		Assert.True(birdBuy.window.openFlag);
		shop.birdItemList[1].gameObject.SendMessage("OnClick");
		birdBuy.BuyStart();
		// Short of diamonds, the diamond shop opens, polled over frames rather than checked at
		// once.
		Assert.True(EngineHost.RunUntil(() => diamondShop.window.openFlag, 600));
		Assert.Equal(new[] { 100, 20, 1, 0 }, new[] { data.coinNum, data.diamondPoint, Birds(6), Birds(7) });
		// The extra frames give any stray item log time to arrive, so its absence means none was
		// sent.
		EngineHost.RunFrames(10);
		Assert.Empty(Requests("history/insertUserItems"));

		// The cage's own bird list: the kinds the player keeps, shop birds left out.
		BirdShop kept = BirdList<BirdShop>(false);
		Assert.Equal(new[] { 1 }, kept.birdItemList.Select(r => r.catType));
		Assert.Equal("1/3", kept.birdItemList[0].numLabel.text);
		Assert.Equal("×100", kept.birdItemList[0].priceLabel.text);
		NoExceptions();
	}

	[Fact]
	public void TicketShopListsTheEventBirdsAndSellsThemForTickets()
	{
		LoadCage();
		SaveData.PlayerData data = SaveData.instance.data;
		data.collectionTicket = 3;
		TicketExchangeWindow shop = BirdList<TicketExchangeWindow>(true);
		// Nothing until the weekly event hands over its birds (here the server's).
		Assert.Empty(shop.birdItemList);
		shop.Init(server.Data["events"]["weekly"]["birds"].AsArray()
			.Select(b => new TicketExchangeWindow.BirdList { birdtype = (int)b["bird_id"], birdprice = (int)b["price"] }).ToList());
		// One frame for the rows to be built from the handed list.
		EngineHost.RunFrames(1);
		List<BirdItem> rows = shop.birdItemList;
		Assert.Equal(new[] { 2, 3 }, rows.Select(r => r.catType));
		Assert.Equal(new[] { "×5", "×10" }, rows.Select(r => r.priceLabel.text));
		Assert.All(rows, r => Assert.Equal("ticket_2", r.pricetypeSprite.spriteName));
		// Ticket rows stand 120 apart, against 110 in the bird shop.
		Assert.Equal(-120f, rows[1].transform.localPosition.y);
		Assert.Equal("3", shop.ticketNum.text);

		// 3 tickets don't buy a 5-ticket bird.
		rows[0].gameObject.SendMessage("OnClick");
		// 3 tickets are fewer than the 5 this bird costs, so the no-ticket window opens and
		// nothing is bought.
		birdBuy.BuyStart();
		Assert.True(birdBuy.ticketWindow.openFlag);
		Assert.Equal(0, Birds(2));

		data.collectionTicket = 7;
		// 7 - 5 leaves 2 tickets; the log has route 8 for tickets.
		birdBuy.BuyStart();
		Assert.Equal(2, data.collectionTicket);
		Assert.Equal(1, Birds(2));
		Assert.Equal("購入しました！", birdBuy.buySuccessLabel.text);
		Assert.Equal("41,8,2,1,0,1,5,7,2", Assert.Single(ItemLogs(1)));
		// Handed the birds again (the next event check), the rows show the new count.
		shop.Init(new List<TicketExchangeWindow.BirdList>());
		Assert.Equal("1/3", rows[0].numLabel.text);
		NoExceptions();
	}

	// ---- Decoration shop and warehouse ----

	MessageWindow decorationWindow;

	/// <summary>The decoration window of the cage: the shop and warehouse tabs and their templates.</summary>
	DecorationShopManager DecorationShop()
	{
		// Opened here so that the warehouse test can see a tap close it.
		decorationWindow = Window("DecorationWindow", GameObject.Find("ShopWindows").transform);
		decorationWindow.Open();
		// Inactive until both templates are set, as in BirdList.
		GameObject go = Inactive("DecorationShopManager", decorationWindow.transform);
		DecorationShopManager shop = go.AddComponent<DecorationShopManager>();
		shop.tab_Shop_On = Child("ShopOn", go.transform);
		shop.tab_Shop_Off = Child("ShopOff", go.transform);
		shop.tab_Parent_On = Child("WarehouseOn", go.transform);
		shop.tab_Parent_Off = Child("WarehouseOff", go.transform);
		shop.shop_Panel = Child("ShopPanel", go.transform);
		shop.warehouse_Panel = Child("WarehousePanel", go.transform);
		// The tests expect scrolling off at one or four stored items and on at five.
		shop.warehouseScrollView = shop.warehouse_Panel.AddComponent<UIScrollView>();

		GameObject row = Child("ShopItem", shop.shop_Panel.transform);
		DecorationShopItem item = row.AddComponent<DecorationShopItem>();
		item.itemSprite = Sprite("Item", row.transform);
		item.nameLabel = Label("Name", row.transform);
		item.pricetypeSprite = Sprite("PriceType", row.transform);
		item.priceLabel = Label("Price", row.transform);
		item.pushItem = Sprite("Ribbon", row.transform);
		item.animationMark = Child("AnimationMark", row.transform);
		// The sound mark sits right of the animation mark; with no animation mark it moves to x
		// -40, as the first decoration shows.
		item.animationMark.transform.localPosition = new Vector3(-40f, 50f, 0f);
		item.soundMark = Child("SoundMark", row.transform);
		item.soundMark.transform.localPosition = new Vector3(-10f, 50f, 0f);
		item.buySuccessWindow = Window("BuySuccess", go.transform);
		item.coinWindow = Window("NoCoin", go.transform);
		item.diamondShop = diamondShop;
		shop.shopBase = item;

		GameObject stored = Child("WarehouseItem", shop.warehouse_Panel.transform);
		DecorationWarehouseItem storedItem = stored.AddComponent<DecorationWarehouseItem>();
		storedItem.sprite = Sprite("Item", stored.transform);
		storedItem.name = Label("Name", stored.transform);
		storedItem.decorationShopManager = shop;
		// The cage's own decoration manager, so a placed decoration joins the cage's
		// decorationList.
		storedItem.decorationManager = cage.decorationManager;
		storedItem.decorationWindow = decorationWindow;
		shop.warehouseBase = storedItem;
		go.SetActive(true);
		EngineHost.RunFrames(1);
		return shop;
	}

	static ORMAccess.UseFlagType[] Decorations(int id)
	{
		// One use flag per stored row of that decoration: Get while bought and unplaced, Cage1
		// once placed in the cage.
		return SaveData.instance.oRMAccess.GetDataItemList(ORMAccess.CategoryType.Decoration, id).Select(d => (ORMAccess.UseFlagType)d.use_flag).ToArray();
	}

	[Fact]
	public void DecorationBoughtGoesToTheWarehouseAndFromThereIntoTheCage()
	{
		LoadCage();
		SaveData.instance.data.coinNum = 500;
		DecorationShopManager shop = DecorationShop();

		// The master's decorations on sale (the event's flag left out), three to a row.
		List<DecorationShopItem> items = shop.shopList;
		Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, items.Select(i => i.itemNo));
		Assert.Equal(new[] { "植木鉢", "ベンチ", "噴水" }, items.Take(3).Select(i => i.nameLabel.text));
		Assert.Equal(new[] { "x300", "x20" }, new[] { items[0].priceLabel.text, items[2].priceLabel.text });
		Assert.Equal(new[] { "coin", "diamond" }, new[] { items[0].pricetypeSprite.spriteName, items[2].pricetypeSprite.spriteName });
		Assert.Equal("shop_icon_decoration_4", items[3].itemSprite.spriteName);
		// Three to a row: the fifth item is the second row's middle one.
		Assert.Equal(new Vector3(143f, -167f, 0f), items[4].transform.localPosition);
		Assert.Equal("appeal_ribbon_1_jp", items[2].pushItem.spriteName);
		Assert.False(items[0].pushItem.gameObject.activeSelf);
		Assert.Equal(new[] { false, true }, new[] { items[0].animationMark.activeSelf, items[2].animationMark.activeSelf });
		// No animation mark: the sound mark takes its place.
		Assert.Equal(-40f, items[0].soundMark.transform.localPosition.x);

		// The flower pot for 300 coins: kept unplaced, logged.
		items[0].gameObject.SendMessage("OnClick");
		Assert.Equal(200, SaveData.instance.data.coinNum);
		Assert.Equal(new[] { ORMAccess.UseFlagType.Get }, Decorations(1));
		Assert.True(items[0].buySuccessWindow.openFlag);
		Assert.Equal("51,4,1,1,0,1,300,500,200", Assert.Single(ItemLogs(1)));

		// The warehouse tab lists it.
		shop.OpenWarehouse();
		Assert.True(shop.warehouse_Panel.activeSelf && shop.tab_Parent_On.activeSelf && !shop.shop_Panel.activeSelf);
		DecorationWarehouseItem stored = Assert.Single(shop.warehouseList);
		Assert.Equal("植木鉢", stored.name.text);
		Assert.Equal("shop_icon_decoration_1", stored.sprite.spriteName);
		Assert.False(shop.warehouseScrollView.enabled);

		// A tap puts it in the cage, where it shows, and the window closes on the cage.
		int before = cage.decorationManager.decorationList.Count;
		stored.gameObject.SendMessage("OnClick");
		// Two frames for the placed decoration to be built and the warehouse rows removed.
		EngineHost.RunFrames(2);
		Assert.Equal(new[] { ORMAccess.UseFlagType.Cage1 }, Decorations(1));
		FurnitureManager placed = cage.decorationManager.decorationList.Last();
		Assert.Equal(before + 1, cage.decorationManager.decorationList.Count);
		Assert.True(placed.gameObject.activeInHierarchy);
		Assert.Equal(1, placed.itemNo);
		Assert.Equal("decoration_1", placed.itemSprite.spriteName);
		// A destroyed Unity object tests false, so this checks no warehouse row is left alive.
		Assert.DoesNotContain(shop.warehouseList, w => w);
		Assert.False(decorationWindow.openFlag);
		NoExceptions();
	}

	[Fact]
	public void DecorationShortOfCoinsOrDiamondsIsNotBoughtAndTheWarehouseHoldsOnlyUnplacedOnes()
	{
		// Five benches (decoration 2), the first of them, identity 0, then placed in the cage.
		for (int i = 0; i < 5; i++)
		{
			BuyDiamondWindow.GetItem(BuyDiamondWindow.Category.Decoration, 2, 1, 0, true);
		}
		SaveData.instance.UpdateItemUseFlag(ORMAccess.CategoryType.Decoration, 2, 0, ORMAccess.UseFlagType.Cage1);
		LoadCage();
		// Each balance is one short: 299 of 300 coins for the flower pot, 19 of 20 diamonds for
		// the fountain.
		SaveData.instance.data.coinNum = 299;
		SaveData.instance.data.diamondPoint = 19;
		DecorationShopManager shop = DecorationShop();

		shop.shopList[0].gameObject.SendMessage("OnClick");
		Assert.True(shop.shopList[0].coinWindow.openFlag);
		shop.shopList[2].gameObject.SendMessage("OnClick");
		Assert.True(EngineHost.RunUntil(() => diamondShop.window.openFlag, 600));
		Assert.Equal(new[] { 299, 19 }, new[] { SaveData.instance.data.coinNum, SaveData.instance.data.diamondPoint });
		Assert.Empty(Decorations(1));
		Assert.Empty(Decorations(3));

		// Five benches, one in the cage: four in the warehouse, no scrolling; five scroll.
		shop.OpenWarehouse();
		Assert.Equal(new[] { 1, 2, 3, 4 }, shop.warehouseList.Select(w => w.identityNo));
		Assert.False(shop.warehouseScrollView.enabled);
		SaveData.instance.UpdateItemUseFlag(ORMAccess.CategoryType.Decoration, 2, 0, ORMAccess.UseFlagType.Get);
		shop.OpenWarehouse();
		Assert.Equal(5, shop.warehouseList.Count);
		Assert.True(shop.warehouseScrollView.enabled);
		NoExceptions();
	}
}
