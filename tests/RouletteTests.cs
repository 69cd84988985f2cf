/*
 * These xUnit tests drive the login roulette, the ticket spin, the collection gacha with its
 * album, the wheel mini-game and the prize info panel. Each test boots the game host, stores or
 * edits server data, and hand-builds a screen's objects inactive with helpers such as Wheel,
 * Gacha, Album and WheelGameScene. It then activates them and runs frames until a condition holds,
 * and checks the UI, SaveData and the requests the fake server received. The screens' statics
 * outlive a test, so NewProcess resets them before and after every test. BuiltInGacha holds a copy
 * of the gacha table taken when the class loads, so each reset can restore it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

/// <summary>The login and ticket roulette, the collection gacha and album, the wheel mini-game.</summary>
public class RouletteTests : TestHost
{
	// The gacha's built-in table, before a server's list replaces (and empties) it.
	static readonly List<CollectionRoulette.RouletteList> BuiltInGacha = new List<CollectionRoulette.RouletteList>(CollectionRoulette.roulette_list);

	public RouletteTests()
	{
		// xUnit makes a new instance for each test, but statics stay for the whole run, so each
		// test starts from the values a fresh process would have.
		NewProcess();
	}

	public override void Dispose()
	{
		// Reset again on the way out, so a test class that runs next in the same process does not
		// see this class's wheel counts, timers or tables.
		NewProcess();
		// The gacha's catalogue entry as the build has it.
		BuyDiamondButton.itemList[(int)BuyDiamondButton.ItemType.CollectionRoulette].itemPrice = 300;
		BuyDiamondButton.itemList[(int)BuyDiamondButton.ItemType.CollectionRoulette].currency = BuyDiamondButton.CurrencyType.Golds;
		// The base teardown runs last, after the statics are restored.
		base.Dispose();
	}

	/// <summary>The statics of these screens as a new process has them.</summary>
	static void NewProcess()
	{
		// An empty list; each test fills the prize tables itself through StoreTables or
		// LoginBonus.
		RouletteManager.roulette_list = new List<RouletteManager.RouletteList>();
		RouletteManager.RouletteTimer = 0f;
		RouletteManager.DispPercentageEqualFlag = true;
		CollectionRoulette.DispPercentageEqualFlag = true;
		// A new list built from the saved copy, so a server list that replaces or edits it leaves
		// BuiltInGacha intact; the row objects themselves are shared.
		CollectionRoulette.roulette_list = new List<CollectionRoulette.RouletteList>(BuiltInGacha);
		WheelGame.GameInformationList = new List<WheelGame.GameInformation>();
		// A private static reached by name and set back to null, as a new process has it; the
		// album's once-only new marks are checked against a clean start.
		ResetStatic(typeof(CollectionManager), "lastSeen", null);
		AndroidBackButtonCustom.noBackKeyFlag = false;
	}

	/// <summary>A wheel's slice template: frame, and the icon with its count that stays upright.</summary>
	static RouletteTarget Slice(GameObject board)
	{
		// The slice object carries the frame sprite, whose fillAmount the tests read. Its Item
		// child holds the icon and the count label, and the tests read the label as text such as
		// "x100".
		var slice = Add<RouletteTarget>(board, "Target");
		slice.frameSprite = slice.gameObject.AddComponent<UISprite>();
		slice.itemObject = Child(slice.gameObject, "Item");
		slice.itemSprite = Add<UISprite>(slice.itemObject, "Sprite");
		slice.itemNum = Add<UILabel>(slice.itemObject, "Num");
		return slice;
	}

	/// <summary>
	/// Maps the test's terms onto a table row: table becomes r_id, category is stored as its int in
	/// e_cat, and itemId -1 is used for items that have no id.
	/// </summary>
	static RouletteManager.RouletteList Row(int id, int table, int weight, BuyDiamondWindow.Category category, int itemId, int num)
	{
		return new RouletteManager.RouletteList { id = id, r_id = table, name = "", weight = weight, e_cat = (int)category, e_id = itemId, e_vol = num };
	}

	/// <summary>The prize tables as LoginBonus keeps them: 1 to 4 by spins left, 10 for tickets.</summary>
	static void StoreTables()
	{
		// Tables 1 to 4 each sum to 100 (40+30+20+10, 50+50, 100, 100). The table is 5 minus the
		// spins left, so 4 spins use table 1 and 1 spin uses table 4. Table 10 holds one row, bird
		// 3.
		LoginBonus.SerializeRouletteList(new List<RouletteManager.RouletteList> {
			Row(1, 1, 40, BuyDiamondWindow.Category.Coin, -1, 100),
			Row(2, 1, 30, BuyDiamondWindow.Category.LifeUp, -1, 1),
			Row(3, 1, 20, BuyDiamondWindow.Category.Cheese, -1, 2),
			Row(4, 1, 10, BuyDiamondWindow.Category.Coin, -1, 500),
			Row(5, 2, 50, BuyDiamondWindow.Category.Coin, -1, 200),
			Row(6, 2, 50, BuyDiamondWindow.Category.Diamond, -1, 1),
			Row(7, 3, 100, BuyDiamondWindow.Category.Diamond, -1, 2),
			Row(8, 4, 100, BuyDiamondWindow.Category.Diamond, -1, 5),
			Row(9, 10, 100, BuyDiamondWindow.Category.Cat, 3, 1),
		});
	}

	/// <summary>The cage's roulette as its scene holds it; the wheel's panel starts hidden.</summary>
	static RouletteManager Wheel()
	{
		var go = Inactive("Roulette");
		var wheel = go.AddComponent<RouletteManager>();
		wheel.tweetButton = Add<NormalTweetButton>(go, "Tweet");
		wheel.tweetButton.InputFlag = false;
		wheel.baloon = Child(go, "Baloon");
		wheel.baloonLabel = Add<UILabel>(go, "BaloonLabel");
		wheel.rouletteButtonObject = Child(go, "RouletteButton");
		wheel.rouletteButtonSprite = Add<UISprite>(wheel.rouletteButtonObject, "Icon");
		wheel.rouletteButtonLabel = Add<UILabel>(wheel.rouletteButtonObject, "Label");
		wheel.FirstRouletTimeobj = Child(go, "FirstTimer");
		wheel.loginWindow = Window(go, "LoginWindow");
		wheel.getItemWindow = Window(go, "GetItemWindow");
		wheel.getItemWindowfirst = Window(go, "GetItemWindowFirst");
		wheel.getItemSprite = Add<UISprite>(go, "GetItemSprite");
		wheel.getItemNumLabel = Add<UILabel>(go, "GetItemNum");
		wheel.fillterPanelObject = Child(go, "Filter");
		wheel.fillterPanelObject.SetActive(false);
		wheel.activeFalseObject = Child(go, "Panel");
		wheel.lastObj = Child(wheel.activeFalseObject, "Last");
		wheel.board = Child(wheel.activeFalseObject, "Board");
		wheel.finger = Add<UISprite>(wheel.activeFalseObject, "Finger");
		wheel.startButtonCollider = Add<BoxCollider>(wheel.activeFalseObject, "StartButton");
		wheel.targetBase = Slice(wheel.board);
		// The panel starts hidden; Open checks that TouchStart shows it.
		wheel.activeFalseObject.SetActive(false);
		go.SetActive(true);
		return wheel;
	}

	/// <summary>Opens the wheel with the button and waits until the pieces have fallen in.</summary>
	static void Open(RouletteManager wheel)
	{
		// TouchStart is the button's message; the panel must be active at once, while the pieces
		// take frames to fall in.
		wheel.SendMessage("TouchStart");
		Assert.True(wheel.activeFalseObject.activeSelf);
		// The start button's collider is enabled only once the pieces are in place, so it serves
		// as the ready signal, with up to 600 frames allowed.
		Assert.True(EngineHost.RunUntil(() => wheel.startButtonCollider.enabled, 600));
	}

	/// <summary>Spins with a seeded draw and runs until the wheel stops.</summary>
	static void Spin(RouletteManager wheel, int seed)
	{
		// Seeding Unity's Random makes the draw, and so the winning slice, the same on every run.
		Random.InitState(seed);
		wheel.SendMessage("CatStart");
		Assert.True(wheel.rouletteFlag);
		// rouletteFlag is true while the wheel turns; it may take up to 1200 frames to stop.
		Assert.True(EngineHost.RunUntil(() => !wheel.rouletteFlag, 1200));
	}

	List<GameServer.ReceivedRequest> ItemLogs(string route)
	{
		// The result of this wait is ignored, so if no log with this route arrives the list comes
		// back empty and the caller's Single fails there instead.
		EngineHost.RunUntil(() => server.Requests.Any(q => q.Route == "history/insertUserItems" && q.Form["item_route"] == route), 600);
		return server.Requests.Where(q => q.Route == "history/insertUserItems" && q.Form["item_route"] == route).ToList();
	}

	[Fact]
	public void LoginRouletteStopsOnTheDrawnSliceAndGrantsIt()
	{
		Boot();
		StoreTables();
		// Four spins left select table 1.
		RouletteManager.RouletteBonusCount = 4;
		EngineHost.LoadScene("Cage");
		var wheel = Wheel();
		EngineHost.RunFrames(1);
		int tickets = SaveData.instance.data.collectionTicket;
		Assert.True(wheel.rouletteButtonObject.activeSelf);
		// The button text is two localized strings around the count: string 711, then 4, then
		// string 712.
		Assert.Equal(LocalizationCustom.Get("711") + 4 + LocalizationCustom.Get("712"), wheel.rouletteButtonLabel.text);

		// Four spins left: table 1, read from what LoginBonus stored.
		Open(wheel);
		Assert.Equal(new[] { "x100", "x1", "x2", "x500" }, wheel.targetList.Select(t => t.itemNum.text));
		// DispPercentageEqualFlag is true, so the slices show equal shares whatever their weights.
		// Each fillAmount is cumulative, so slice i fills (i+1)/4 of the wheel.
		Assert.Equal(new[] { 0.25f, 0.5f, 0.75f, 1f }, wheel.targetList.Select(t => t.frameSprite.fillAmount));
		Assert.False(wheel.lastObj.activeSelf);

		Spin(wheel, 2);
		// One spin is used up, so the count drops from 4 to 3.
		Assert.Equal(3, RouletteManager.RouletteBonusCount);
		Assert.Equal(2, wheel.prizeNo);
		// The pointer is on the drawn slice, whose icon is upright and enlarged on the turned board.
		Assert.Equal(2, wheel.targetNo);
		// The board has turned, yet the icon's world angle is about 0. The check allows both ends
		// of the 0 to 360 range because a tiny negative angle reads as about 359.99.
		Assert.NotEqual(0f, wheel.board.transform.localEulerAngles.z);
		float upright = wheel.targetList[2].itemObject.transform.eulerAngles.z;
		Assert.True(upright < 0.01f || upright > 359.99f);
		Assert.Equal(1.5f, wheel.targetList[2].itemObject.transform.localScale.x, 3);
		Assert.True(wheel.getItemWindow.openFlag);
		Assert.Equal("cheese", wheel.getItemSprite.spriteName);
		Assert.Equal("x2", wheel.getItemNumLabel.text);
		// The cheese prize is counted in collectionTicket, so the two cheese add 2 to it.
		Assert.Equal(tickets + 2, SaveData.instance.data.collectionTicket);
		var log = ItemLogs("3").Single();
		// The log's category 21 is the number the cheese category is logged under.
		Assert.Equal("21", log.Form["item_category"]);
		Assert.Equal("2", log.Form["item_num"]);
		Assert.Equal("3", log.Form["item_state01"]);

		// The next spin waits for the cooldown, shown on the cage's button.
		Assert.True(RouletteManager.RouletteTimer > DiamondShop.RouletTimer1 - 60f);
		EngineHost.RunFrames(1);
		Assert.Equal(Color.gray, wheel.rouletteButtonSprite.color);
		// One frame later the button is greyed and shows the remaining time, which begins 0:59:
		// with just under an hour left.
		Assert.StartsWith("0:59:", wheel.rouletteButtonLabel.text);
	}

	[Fact]
	public void CooldownRunsDownAcrossARestartAndTheCountPicksTheTable()
	{
		Boot();
		StoreTables();
		RouletteManager.RouletteBonusCount = 3;
		RouletteManager.RouletteTimer = 30f;
		EngineHost.LoadScene("Cage");
		var wheel = Wheel();
		EngineHost.RunFrames(1);
		wheel.SendMessage("TouchStart");
		// A cooldown is still running, so TouchStart opens the waiting window and builds no
		// slices.
		Assert.True(wheel.loginWindow.openFlag);
		Assert.Empty(wheel.targetList);

		// The app closes and opens again: the time left is kept.
		SaveData.instance.Save();
		// Save, restart, reset the statics and point at the same data folder: the reboot reads the
		// saved timer back, with some seconds already gone, hence the 15 to 30 range.
		Restart();
		NewProcess();
		EngineHost.PersistentDataPath = dataPath;
		Boot();
		Assert.InRange(RouletteManager.RouletteTimer, 15f, 30f);
		// Up to 2400 frames for the remaining cooldown to reach zero.
		Assert.True(EngineHost.RunUntil(() => RouletteManager.RouletteTimer <= 0f, 60 * 40));
		EngineHost.LoadScene("Cage");
		wheel = Wheel();
		EngineHost.RunFrames(1);
		Open(wheel);
		// Three spins left select table 2, with its 200 coins and 1 diamond.
		Assert.Equal(new[] { "x200", "x1" }, wheel.targetList.Select(t => t.itemNum.text));
		int diamonds = SaveData.instance.data.diamondPoint;
		Spin(wheel, 1);
		// Prize slot 1 of table 2 is the diamond; the sum at the end depends on it.
		int table2 = wheel.prizeNo;
		Assert.Equal(2, RouletteManager.RouletteBonusCount);
		// After the spin the cooldown becomes RouletTimer2, allowing up to 10 seconds to have
		// passed.
		Assert.InRange(RouletteManager.RouletteTimer, DiamondShop.RouletTimer2 - 10f, DiamondShop.RouletTimer2);

		// An ad skips the cooldown: table 3.
		wheel.getItemWindow.Close();
		// The ad result clears the cooldown and reopens the wheel straight away with the next
		// table (2 spins left, table 3).
		wheel.SendMessage("UnityAdsResult");
		Assert.Equal(0f, RouletteManager.RouletteTimer);
		Assert.Equal(new[] { "x2" }, wheel.targetList.Select(t => t.itemNum.text));
		Assert.True(EngineHost.RunUntil(() => wheel.startButtonCollider.enabled, 600));
		Spin(wheel, 1);
		Assert.InRange(RouletteManager.RouletteTimer, DiamondShop.RouletTimer3 - 10f, DiamondShop.RouletTimer3);

		// The last spin: table 4, marked as the last; then no cooldown and no more spins.
		RouletteManager.RouletteTimer = 0f;
		Open(wheel);
		// With one spin left, table 4 is used and the last-spin marker shows.
		Assert.True(wheel.lastObj.activeSelf);
		Assert.Equal(new[] { "x5" }, wheel.targetList.Select(t => t.itemNum.text));
		Spin(wheel, 1);
		Assert.Equal(0, RouletteManager.RouletteBonusCount);
		// After the last spin no cooldown is set.
		Assert.Equal(0f, RouletteManager.RouletteTimer);
		// Worked sum: table 2 gives 1 diamond only if slot 1 won (otherwise 200 coins), table 3
		// gives 2 and table 4 gives 5.
		Assert.Equal(diamonds + (table2 == 1 ? 1 : 0) + 2 + 5, SaveData.instance.data.diamondPoint);
		EngineHost.RunFrames(1);
		Assert.False(wheel.rouletteButtonObject.activeSelf);
		wheel.SendMessage("TouchStart");
		// With no spins left, touching does nothing: after 200 frames neither the wheel nor the
		// waiting window has opened.
		EngineHost.RunFrames(200);
		Assert.False(wheel.rouletteOkFlag);
		Assert.False(wheel.loginWindow.openFlag);
	}

	[Fact]
	public void WeightsArePercentsAndTheWheelShowsThemWhenNotEqual()
	{
		Boot();
		// 10 + 20 of 100: the last slice takes the other 70.
		LoginBonus.SerializeRouletteList(new List<RouletteManager.RouletteList> {
			Row(1, 1, 10, BuyDiamondWindow.Category.Coin, -1, 1),
			Row(2, 1, 20, BuyDiamondWindow.Category.Coin, -1, 10),
			Row(3, 1, 10, BuyDiamondWindow.Category.Coin, -1, 100),
		});
		// Unequal display: each slice's share is drawn from its weight.
		RouletteManager.DispPercentageEqualFlag = false;
		EngineHost.LoadScene("Cage");
		var wheel = Wheel();
		EngineHost.RunFrames(1);
		int coins = SaveData.instance.data.coinNum;
		var won = new List<int>();
		foreach (int seed in new[] { 14, 1, 2 })
		{
			// The count is set back to 4 before each round so table 1 is used again.
			RouletteManager.RouletteBonusCount = 4;
			Open(wheel);
			// Cumulative fills: 10, then 10+20=30, then the rest to 100.
			Assert.Equal(new[] { 0.1f, 0.3f, 1f }, wheel.targetList.Select(t => t.frameSprite.fillAmount));
			Random.InitState(seed);
			// Re-seeding with the spin's seed reproduces the first value the draw will read.
			// Scaled to 0 to 100, a roll of 25 lands in slice 1 (10 to 30), and 75 lands in slice
			// 2.
			float roll = Random.value * 100f;
			Spin(wheel, seed);
			// The weights are percents and the last slice takes what is left: a roll of 10 or less
			// than 30 wins slice 1, and 30 up to 100 wins slice 2, even though its own weight is
			// 10.
			Assert.Equal(roll < 10f ? 0 : roll < 30f ? 1 : 2, wheel.prizeNo);
			Assert.Equal(wheel.prizeNo, wheel.targetNo);
			won.Add(wheel.prizeNo);
			wheel.getItemWindow.Close();
		}
		// Seeds 14, 1 and 2 were chosen so that each slice wins once.
		Assert.Equal(new[] { 0, 1, 2 }, won);
		// One win of each slice: 1 + 10 + 100 coins.
		Assert.Equal(coins + 1 + 10 + 100, SaveData.instance.data.coinNum);
	}

	[Fact]
	public void TicketBuysASpinOnTableTenAndABirdComesAfterTheWindowCloses()
	{
		Boot();
		StoreTables();
		RouletteManager.RouletteBonusCount = 2;
		// Two spins left and a 500 second cooldown, so a ticket spin can be shown to leave both
		// unchanged.
		RouletteManager.RouletteTimer = 500f;
		EngineHost.LoadScene("Cage");
		var wheel = Wheel();
		// Built inactive and wired to the wheel and a diamond shop before activation, as with the
		// other screens.
		var go = Inactive("TicketExchange");
		var exchange = go.AddComponent<TicketExchangeWindow>();
		exchange.ticketNum = Add<UILabel>(go, "TicketNum");
		exchange.rouletteManager = wheel;
		var shop = Add<DiamondShop>(go, "DiamondShop");
		shop.window = Window(shop.gameObject, "Window");
		exchange.diamondshop = shop;
		go.SetActive(true);
		EngineHost.RunFrames(1);
		int stamps = SaveData.instance.data.stampPoint;

		// Too few diamonds: the diamond shop opens instead.
		SaveData.instance.data.diamondPoint = 14;
		exchange.BuyTicket();
		// Nothing is charged and the wheel stays shut.
		Assert.Equal(14, SaveData.instance.data.diamondPoint);
		Assert.False(wheel.activeFalseObject.activeSelf);
		Assert.True(EngineHost.RunUntil(() => shop.window.openFlag, 600));

		SaveData.instance.data.diamondPoint = 20;
		exchange.BuyTicket();
		// 20 diamonds leave 5, so a ticket costs 15, and the same 15 go to stamp points.
		Assert.Equal(5, SaveData.instance.data.diamondPoint);
		Assert.Equal(stamps + 15, SaveData.instance.data.stampPoint);
		// The back key is blocked while the ticket spin is under way.
		Assert.True(AndroidBackButtonCustom.noBackKeyFlag);
		var log = ItemLogs("0").Single(q => q.Form["item_category"] == Define.CatItemInputFlag.ToketExchange.ToString());
		// The exchange log carries the diamonds before (20) and after (5).
		Assert.Equal("20", log.Form["item_state02"]);
		Assert.Equal("5", log.Form["item_state03"]);
		// Table 10 has one row, so the wheel shows a single slice.
		Assert.Single(wheel.targetList);
		Assert.True(EngineHost.RunUntil(() => wheel.startButtonCollider.enabled, 600));
		Spin(wheel, 1);
		// A ticket spin leaves the spins and the cooldown alone.
		Assert.Equal(2, RouletteManager.RouletteBonusCount);
		// The cooldown has only run down with time (500 to about 480), and no spin was used.
		Assert.InRange(RouletteManager.RouletteTimer, 480f, 500f);
		Assert.False(AndroidBackButtonCustom.noBackKeyFlag);
		Assert.Equal("bird_3_1", wheel.getItemSprite.spriteName);
		// A bird is granted once the window's closing animation ends.
		Assert.Empty(SaveData.instance.oRMAccess.GetCatTypeNum(3));
		wheel.SendMessage("EndAnime");
		// EndAnime starts the window's close; the panel goes away within 120 frames and the bird
		// is then stored.
		Assert.True(EngineHost.RunUntil(() => !wheel.activeFalseObject.activeSelf, 120));
		Assert.Single(SaveData.instance.oRMAccess.GetCatTypeNum(3));
		Assert.False(wheel.fillterPanelObject.activeSelf);
		Assert.Contains(SaveData.instance.tbl_user_catList, c => c.item_id == 3);
	}

	/// <summary>The collection gacha as the cage holds it, with its buy button and the buy dialog.</summary>
	static CollectionRoulette Gacha(out BuyDiamondWindow buyWindow)
	{
		// Built like the login wheel, plus the price and payment labels, the buy dialog, and a buy
		// button bound to the gacha's catalogue entry.
		var go = Inactive("CollectionRoulette");
		var gacha = go.AddComponent<CollectionRoulette>();
		gacha.tweetButton = Add<NormalTweetButton>(go, "Tweet");
		gacha.tweetButton.InputFlag = false;
		gacha.baloon = Child(go, "Baloon");
		gacha.baloonLabel = Add<UILabel>(go, "BaloonLabel");
		gacha.rouletteButtonLabel = Add<UILabel>(go, "RouletteButtonLabel");
		gacha.loginWindow = Window(go, "LoginWindow");
		gacha.priceLabel = Add<UILabel>(go, "Price");
		gacha.coinNum = Add<UILabel>(go, "Coins");
		gacha.payItemSprite = Add<UISprite>(go, "PayItem");
		gacha.getItemWindow = Window(go, "GetItemWindow");
		gacha.getItemWindowfirst = Window(go, "GetItemWindowFirst");
		gacha.getItemSprite = Add<UISprite>(go, "GetItemSprite");
		gacha.getItemNumLabel = Add<UILabel>(go, "GetItemNum");
		gacha.fillterPanelObject = Child(go, "Filter");
		gacha.fillterPanelObject.SetActive(false);
		gacha.activeFalseObject = Child(go, "Panel");
		gacha.board = Child(gacha.activeFalseObject, "Board");
		gacha.finger = Add<UISprite>(gacha.activeFalseObject, "Finger");
		gacha.startButtonCollider = Add<BoxCollider>(gacha.activeFalseObject, "StartButton");
		gacha.targetBase = Slice(gacha.board);
		gacha.activeFalseObject.SetActive(false);

		buyWindow = Add<BuyDiamondWindow>(go, "BuyDiamondWindow");
		buyWindow.window = Window(buyWindow.gameObject, "Window");
		var button = Add<BuyDiamondButton>(go, "GachaButton");
		// This item type selects the catalogue slot that Dispose restores.
		button.itemType = BuyDiamondButton.ItemType.CollectionRoulette;
		button.buyDiamondWindow = buyWindow;
		// Once paid, the wheel opens.
		button.buySuccessMethodList.Add(new Cross.CallMethod(go, "TouchStart"));
		gacha.collectionRouletteButton = button;
		go.SetActive(true);
		return gacha;
	}

	/// <summary>The album: a scroll row template and the piece cell template.</summary>
	static CollectionWindow Album()
	{
		var go = Inactive("CollectionWindow");
		var album = go.AddComponent<CollectionWindow>();
		album.collectionWindow = Window(go, "Window");
		album.collectionManager = go.AddComponent<CollectionManager>();
		album.scrollBgBase = Child(go, "ScrollBg");
		var cell = Add<CollectionItem>(go, "Item");
		cell.sprite = cell.gameObject.AddComponent<UISprite>();
		// Cells are 80 by 80.
		cell.sprite.SetDimensions(80, 80);
		cell.numLabel = Add<UILabel>(cell.gameObject, "Num");
		cell.newObject = Child(cell.gameObject, "New");
		album.collectionItemBase = cell;
		go.SetActive(true);
		// One frame so the album's start-up code runs before a test opens it.
		EngineHost.RunFrames(1);
		return album;
	}

	static List<CollectionItem> Cells(CollectionWindow album)
	{
		// The built cells live in a private list, read here by reflection.
		return (List<CollectionItem>)typeof(CollectionWindow).GetField("saveCollectionList", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(album);
	}

	[Fact]
	public void GachaChargesTheServersPriceAndThePieceShowsNewInTheAlbum()
	{
		Boot();
		// The server asks 200 coins (the built-in table 300).
		server.Data["gaccaList"][0]["weight"] = 200;
		SaveData.instance.data.coinNum = 1000;
		EngineHost.LoadScene("Cage");
		var album = Album();
		BuyDiamondWindow buyWindow;
		var gacha = Gacha(out buyWindow);
		// The price label changes from the built-in price to the server's 200 once the server's
		// list has arrived.
		Assert.True(EngineHost.RunUntil(() => gacha.priceLabel.text == "x200", 600));

		gacha.SendMessage("OpenCollectionRouletteWindow");
		Assert.True(buyWindow.window.openFlag);
		Assert.Equal("coin", gacha.payItemSprite.spriteName);
		// Paying takes 200 of the 1000 coins, and the buy button's success call then opens the
		// wheel.
		buyWindow.SendMessage("Buy");
		Assert.Equal(800, SaveData.instance.data.coinNum);
		// The server's groups, one slice each.
		Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7, 8 }, gacha.categoryList.Select(c => c.p_id));
		// Group 1 lists the pieces 5 and 6 that can still be won.
		Assert.Equal(new[] { 5, 6 }, gacha.categoryList[0].itemId);
		Assert.Equal(8, gacha.targetList.Count);
		Assert.True(EngineHost.RunUntil(() => gacha.startButtonCollider.enabled, 600));

		// Seed 14 is one whose draw lands on group 1, slot 0.
		Random.InitState(14);
		gacha.SendMessage("CatStart");
		Assert.True(EngineHost.RunUntil(() => !gacha.rouletteFlag, 1200));
		Assert.Equal(0, gacha.prizeNo);
		Assert.Equal(0, gacha.targetNo);
		// pieceListNo indexes the winning group's piece list; the sprite, the count and the log
		// all use that piece.
		int piece = gacha.categoryList[0].itemId[gacha.pieceListNo];
		Assert.True(gacha.getItemWindow.openFlag);
		Assert.Equal("collection_" + piece, gacha.getItemSprite.spriteName);
		// collectionNumList is zero-based, so piece n is counted at n-1.
		Assert.Equal(1, SaveData.instance.collectionNumList[piece - 1]);
		var log = ItemLogs("5").Single();
		Assert.Equal("73", log.Form["item_category"]);
		Assert.Equal(piece.ToString(), log.Form["item_id"]);
		// Segment 10 of 100 times piece 50 of 100, per mille.
		Assert.Equal("50", log.Form["item_state02"]);

		// The album marks the new piece once.
		album.OpenCollectionWindow();
		Assert.True(album.collectionWindow.openFlag);
		var cells = Cells(album);
		// The album shows 44 pieces, and cell 0 is piece 1.
		Assert.Equal(44, cells.Count);
		Assert.Equal("collection_1", cells[0].sprite.spriteName);
		// Only the new piece is marked new.
		Assert.Equal(new[] { piece - 1 }, Enumerable.Range(0, 44).Where(i => cells[i].newObject.activeSelf));
		Assert.Equal("x1", cells[piece - 1].numLabel.text);
		// The winning piece is 5 or 6, so piece 1 is not owned and its cell is drawn black.
		Assert.Equal(Color.black, cells[0].sprite.color);
		album.collectionWindow.Close();
		// Thirty frames let the close finish before the album is opened again.
		EngineHost.RunFrames(30);
		album.OpenCollectionWindow();
		// The second opening marks nothing new, and the count stays.
		Assert.DoesNotContain(cells, c => c.newObject.activeSelf);
		Assert.Equal("x1", cells[piece - 1].numLabel.text);
	}

	[Fact]
	public void GachaLeavesOutOwnedPiecesAndBirdsAndDrawsWithinTheGroup()
	{
		Boot();
		// One gacha with three groups: group 1 holds pieces 5, 6 and 7 with piece weights 100, 0
		// and 100, group 2 is bird 1, and a piece_id -2 row carries cheese. Row 6 belongs to gacha
		// 2.
		server.Data["gaccaList"] = JsonNode.Parse(@"[
			{ ""id"": 0, ""gacca_id"": 1, ""weight"": 100, ""piece_id"": 0, ""piece_weight"": -1, ""e_cat"": 1, ""e_id"": -1, ""e_vol"": -1 },
			{ ""id"": 1, ""gacca_id"": 1, ""weight"": 100, ""piece_id"": 1, ""piece_weight"": 100, ""e_cat"": 73, ""e_id"": 5, ""e_vol"": 0 },
			{ ""id"": 2, ""gacca_id"": 1, ""weight"": 100, ""piece_id"": 1, ""piece_weight"": 0, ""e_cat"": 73, ""e_id"": 6, ""e_vol"": 0 },
			{ ""id"": 3, ""gacca_id"": 1, ""weight"": 100, ""piece_id"": 1, ""piece_weight"": 100, ""e_cat"": 73, ""e_id"": 7, ""e_vol"": 0 },
			{ ""id"": 4, ""gacca_id"": 1, ""weight"": 0, ""piece_id"": 2, ""piece_weight"": -1, ""e_cat"": 41, ""e_id"": 1, ""e_vol"": 1 },
			{ ""id"": 5, ""gacca_id"": 1, ""weight"": 0, ""piece_id"": -2, ""piece_weight"": -1, ""e_cat"": 21, ""e_id"": -1, ""e_vol"": 1 },
			{ ""id"": 6, ""gacca_id"": 2, ""weight"": 100, ""piece_id"": 3, ""piece_weight"": -1, ""e_cat"": 1, ""e_id"": -1, ""e_vol"": 50 }
		]");
		// Piece 5 and bird 1 are owned.
		SaveData.instance.collectionNumList[4] = 1;
		// Grants bird 1 directly, so the bird's group is already owned.
		BuyDiamondWindow.GetItem(BuyDiamondWindow.Category.Cat, 1, 1, 0, true);
		EngineHost.LoadScene("Cage");
		BuyDiamondWindow buyWindow;
		var gacha = Gacha(out buyWindow);
		// The wait ends once the server's list has replaced the built-in one; gacha 2 appears only
		// there.
		Assert.True(EngineHost.RunUntil(() => CollectionRoulette.roulette_list.Any(r => r.gacca_id == 2), 600));

		// TouchStart opens the wheel without paying.
		gacha.SendMessage("TouchStart");
		// Group 1 without piece 5; the bird's group gone, cheese in its place; gacha 2 not on this wheel.
		Assert.Equal(new[] { 1, 2 }, gacha.categoryList.Select(c => c.p_id));
		Assert.Equal(new[] { 6, 7 }, gacha.categoryList[0].itemId);
		Assert.Equal(new[] { BuyDiamondWindow.Category.Cheese }, gacha.categoryList[1].category);
		Assert.True(EngineHost.RunUntil(() => gacha.startButtonCollider.enabled, 600));
		// Seed 4 for a draw whose result is fixed by the weights alone: group 2 weighs 0, so group
		// 1 wins, and piece 6 weighs 0, so piece 7 wins.
		Random.InitState(4);
		gacha.SendMessage("CatStart");
		Assert.True(EngineHost.RunUntil(() => !gacha.rouletteFlag, 1200));
		// Group 1 holds all the weight; within it piece 6 weighs 0, so piece 7 comes.
		Assert.Equal(0, gacha.targetNo);
		Assert.Equal(1, gacha.pieceListNo);
		// Entries 4 to 6 are pieces 5 to 7: piece 5 was owned before, piece 7 is now won, and
		// piece 6 stays at 0.
		Assert.Equal(new[] { 1, 0, 1 }, SaveData.instance.collectionNumList.Skip(4).Take(3));
	}

	/// <summary>The wheel game: the wheel with its collider above, the ball template below (inactive, as in its scene).</summary>
	static WheelGame WheelGameScene()
	{
		var go = Inactive("WheelGame");
		var game = go.AddComponent<WheelGame>();
		game.gameWindow = Window(go, "GameWindow");
		game.successWindow = Window(go, "SuccessWindow");
		game.missWindow = Window(go, "MissWindow");
		game.getItemSprite = Add<UISprite>(go, "GetItemSprite");
		game.getItemNumLabel = Add<UILabel>(go, "GetItemNum");
		var wheel = Child(go, "Wheel");
		// The wheel sits 300 above the centre with a 200 by 200 box collider; the ball starts 300
		// below and travels up to it.
		wheel.transform.localPosition = new Vector3(0f, 300f, 0f);
		var box = wheel.AddComponent<BoxCollider>();
		box.size = new Vector3(200f, 200f, 10f);
		game.wheel = wheel.transform;
		game.wheelCollider = box;
		var ball = Add<WheelTarget>(go, "Ball");
		ball.transform.localPosition = new Vector3(0f, -300f, 0f);
		// The Rigidbody lets the ball's trigger sphere of radius 20 register hits against the
		// wheel's collider and against other balls.
		ball.gameObject.AddComponent<Rigidbody>();
		ball.ball = ball.gameObject.AddComponent<UISprite>();
		ball.needle = Add<UISprite>(ball.gameObject, "Needle");
		ball.needle.SetDimensions(4, 60);
		var sphere = Add<SphereCollider>(ball.gameObject, "Collider");
		sphere.radius = 20f;
		sphere.isTrigger = true;
		ball.collider = sphere;
		// The template stays inactive; the game clones it for each throw.
		ball.gameObject.SetActive(false);
		game.targetBase = ball;
		// Three balls must stick to win.
		game.ballNum = 3;
		go.SetActive(true);
		return game;
	}

	/// <summary>Throws the waiting ball and runs until it lands.</summary>
	static WheelTarget Throw(WheelGame game)
	{
		// Unity's FindObjectsOfType skips inactive objects, so the template is not found; the one
		// player ball not yet shot is the one waiting.
		var ball = Object.FindObjectsOfType<WheelTarget>().Single(t => t.player && !t.shoot);
		game.Shoot();
		Assert.True(ball.shoot);
		// shoot stays true while the ball flies and turns false once it lands, which takes up to
		// 120 frames.
		Assert.True(EngineHost.RunUntil(() => !ball.shoot, 120));
		return ball;
	}

	[Fact]
	public void WheelGameSticksEveryBallAndGivesAPrize()
	{
		Boot();
		var game = WheelGameScene();
		game.Open();
		Assert.True(EngineHost.RunUntil(() => game.gameWindow.openFlag, 600));
		// The game's first information entry has three prizes.
		Assert.Equal(3, WheelGame.GameInformationList[0].roulette_list.Count);

		// The prize list shows the server's prizes in a row.
		var row = Inactive("PrizeList");
		var prizeList = row.AddComponent<PrizeList>();
		var prize = Add<Prize>(row, "Prize");
		var prizeFields = BindingFlags.Instance | BindingFlags.NonPublic;
		typeof(Prize).GetField("prizeSprite", prizeFields).SetValue(prize, prize.gameObject.AddComponent<UISprite>());
		typeof(Prize).GetField("prizeNumLabel", prizeFields).SetValue(prize, Add<UILabel>(prize.gameObject, "Num"));
		typeof(PrizeList).GetField("prize", prizeFields).SetValue(prizeList, prize);
		row.SetActive(true);
		EngineHost.RunFrames(2);
		var prizes = row.GetComponentsInChildren<Prize>();
		Assert.Equal(new[] { "coin", "life", "cheese" }, prizes.Select(p => p.GetComponent<UISprite>().spriteName));
		Assert.Equal(new[] { "x100", "x1", "x1" }, prizes.Select(p => p.GetComponentInChildren<UILabel>().text));
		// Prizes are placed 70 apart from x 0.
		Assert.Equal(new[] { 0f, 70f, 140f }, prizes.Select(p => p.transform.localPosition.x));

		int coins = SaveData.instance.data.coinNum;
		int hearts = SaveData.instance.data.chancePoint;
		int cheese = SaveData.instance.data.collectionTicket;
		// With this seed the weighted draw after the third ball picks the coins.
		Random.InitState(3);
		for (int i = 1; i <= 3; i++)
		{
			var ball = Throw(game);
			// Stuck in the turning wheel, its needle drawn in again.
			Assert.Equal(game.wheel, ball.transform.parent);
			// Each stuck ball becomes a child of the wheel, so the wheel's child count equals the
			// number of balls thrown.
			Assert.Equal(i, game.wheel.childCount);
			Assert.True(EngineHost.RunUntil(() => !ball.needleAnime, 60));
			// The needle is drawn in during the stick animation and returns to its full 60 height.
			Assert.Equal(60, ball.needle.height);
			// Ten frames of turning move the stuck balls on; with the wheel still, the next ball
			// meets a stuck one, as the next test shows.
			EngineHost.RunFrames(10);
		}
		Assert.True(game.successWindow.openFlag);
		Assert.False(game.missWindow.openFlag);
		// One prize, by weight (seeded): the coins here.
		Assert.Equal("coin", game.getItemSprite.spriteName);
		Assert.Equal("x100", game.getItemNumLabel.text);
		// The coins are the only prize given; hearts and cheese are unchanged.
		Assert.Equal(coins + 100, SaveData.instance.data.coinNum);
		Assert.Equal(hearts, SaveData.instance.data.chancePoint);
		Assert.Equal(cheese, SaveData.instance.data.collectionTicket);
		// No ball is left to throw.
		game.Shoot();
		// Shooting after all three balls are used adds nothing.
		Assert.Equal(3, game.wheel.childCount);
	}

	[Fact]
	public void BallHittingAStuckBallLosesTheGame()
	{
		Boot();
		var game = WheelGameScene();
		// Set before Open, so the wheel never turns.
		game.rotSpeed = 0f;
		game.Open();
		Assert.True(EngineHost.RunUntil(() => game.gameWindow.openFlag, 600));
		int coins = SaveData.instance.data.coinNum;
		int hearts = SaveData.instance.data.chancePoint;
		Throw(game);
		Assert.Equal(1, game.wheel.childCount);
		// The wheel stands still: the next ball meets the first.
		var second = Throw(game);
		// The second ball hits the first and does not stick, and the miss window opens.
		Assert.NotEqual(game.wheel, second.transform.parent);
		Assert.True(game.missWindow.openFlag);
		Assert.False(game.successWindow.openFlag);
		game.Shoot();
		EngineHost.RunFrames(60);
		// A shot after the loss adds no ball to the wheel.
		Assert.Equal(1, game.wheel.childCount);
		Assert.Equal(coins, SaveData.instance.data.coinNum);
		// A loss gives no prize.
		Assert.Equal(hearts, SaveData.instance.data.chancePoint);
	}

	[Fact]
	public void PrizeInfoPutsTheFirstPrizeInAMissingCupsPlace()
	{
		// Needs no Boot: the panel is built alone, and its private fields are set by reflection.
		var go = Inactive("PrizeInfo");
		var info = go.AddComponent<PrizeInfo>();
		var fields = BindingFlags.Instance | BindingFlags.NonPublic;
		var cup = Add<UISprite>(go, "Cup");
		var first = Add<UISprite>(go, "Prize1");
		var second = Add<UISprite>(go, "Prize2");
		var plus = Add<UILabel>(go, "Plus");
		var firstNum = Add<UILabel>(go, "Prize1Num");
		// The prize sprites start at 60 and 120, one step of 60 apart, with the cup in the first
		// place.
		first.transform.localPosition = new Vector3(60f, 0f, 0f);
		second.transform.localPosition = new Vector3(120f, 0f, 0f);
		typeof(PrizeInfo).GetField("cupSprite", fields).SetValue(info, cup);
		typeof(PrizeInfo).GetField("prize1Sprite", fields).SetValue(info, first);
		typeof(PrizeInfo).GetField("prize2Sprite", fields).SetValue(info, second);
		typeof(PrizeInfo).GetField("cupPlusLabel", fields).SetValue(info, plus);
		typeof(PrizeInfo).GetField("prize1NumLabel", fields).SetValue(info, firstNum);
		info.cupId = 5;
		info.prize1Category = BuyDiamondWindow.Category.Coin;
		info.prize1Num = 3000;
		go.SetActive(true);
		EngineHost.RunFrames(1);
		// Cup 5 shows the gold trophy, and the count 3000 is shown bare, with no "x".
		Assert.Equal("trophy_gold", cup.spriteName);
		Assert.Equal("coin", first.spriteName);
		Assert.Equal("3000", firstNum.text);
		// No second prize category is set, so its sprite is hidden while the plus label shows.
		Assert.False(second.gameObject.activeSelf);
		Assert.True(plus.gameObject.activeSelf);
		Assert.Equal(60f, first.transform.localPosition.x);

		// No cup (an id outside 1..5): the prizes move left by the cup's place.
		info.cupId = 0;
		info.prize2Category = BuyDiamondWindow.Category.LifeUp;
		// The panel re-reads its fields every frame; one frame applies the change.
		EngineHost.RunFrames(1);
		Assert.False(cup.gameObject.activeSelf);
		Assert.Equal(0f, first.transform.localPosition.x);
		// With no cup, both prizes shift left by one place of 60: 60 to 0 and 120 to 60.
		Assert.Equal(60f, second.transform.localPosition.x);
		Assert.Equal("life", second.spriteName);
		Assert.True(second.gameObject.activeSelf);

		// The cup back: the prizes return.
		info.cupId = 1;
		EngineHost.RunFrames(1);
		Assert.Equal("trophy_wood", cup.spriteName);
		Assert.Equal(60f, first.transform.localPosition.x);
		// The positions go back to 60 and 120 rather than shifting twice, and cup 1 shows the
		// wooden trophy.
		Assert.Equal(120f, second.transform.localPosition.x);
	}
}
