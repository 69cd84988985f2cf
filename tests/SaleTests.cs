using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

/// <summary>
/// The offers. PackageManager's package from the login bonus with its countdown, PackageWindow's
/// sale packs (sold out from PlayerPrefs, bought through the store), SaleManager's diamond sale from the
/// server's list (conditions, rest time, the purchase and its logs).
/// </summary>
public class SaleTests : TestHost
{

	public SaleTests()
	{
		Cross.Android.Store.Pending.Clear();
		DiamondShop.diamondInfoList = new List<DiamondShop.DiamondInfo>();
		DiamondShop.saleList = new List<DiamondShop.SaleInfo>();
		ResetStatic(typeof(DiamondShop), "productInfoLoaded", false);
		DiamondShop.instance = null;
		PackageWindow.instance = null;
		VisitManager.VisitMode = false;
		// The first scene up to Title, with the user the server registered.
		Example.FirstScene.Build();
		Assert.True(EngineHost.RunUntil(() => EngineHost.ActiveScene == "Title" && !SceneManager2.instance.loading.activeSelf, 600));
	}

	// ---- the scene ----

	static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
	}

	static T Get<T>(object target, string field)
	{
		return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);
	}

	/// <summary>Loads scene with the objects build makes.</summary>
	static void Load(string scene, System.Action build)
	{
		EngineHost.RegisterScene(scene, build);
		EngineHost.LoadScene(scene);
	}

	List<GameServer.ReceivedRequest> Requests(string route)
	{
		return server.Requests.Where(r => r.Route == route).ToList();
	}

	Dictionary<string, string> Sent(string route, int count = 1)
	{
		Assert.True(EngineHost.RunUntil(() => Requests(route).Count >= count, 600), route + " not sent");
		return Requests(route)[count - 1].Form;
	}

	static string[] Values(Dictionary<string, string> form, params string[] keys)
	{
		return keys.Select(k => form[k]).ToArray();
	}

	void NoExceptions()
	{
		Assert.True(EngineHost.Exceptions.Count == 0, string.Join("\n", EngineHost.Exceptions));
	}

	// ---- PackageManager ----

	PackageManager PackageOffer()
	{
		GameObject go = Inactive("PackageManager");
		PackageManager package = go.AddComponent<PackageManager>();
		package.titleLabel = Label("Title", go.transform);
		package.priceLabel = Label("Price", go.transform);
		package.timerLabel = Label("Timer", go.transform);
		package.timerLabel2 = Label("Timer2", go.transform);
		package.coinLabel = Label("CoinLabel", go.transform);
		package.diamondLabel = Label("DiamondLabel", go.transform);
		package.percentLabel = Label("Percent", go.transform);
		package.coin = Child("Coin", go.transform);
		package.diamond = Child("Diamond", go.transform);
		package.starterbutton = Child("StarterButton", go.transform);
		package.packagebutton = Child("PackageButton", go.transform, false);
		package.salebutton = Child("SaleButton", go.transform, false);
		package.newpackagebutton = Child("NewPackageButton", go.transform, false);
		package.billingControllerCustom = package.newpackagebutton.AddComponent<Cross.Android.BillingControllerCustom>();
		package.window = Window("Window", go.transform);
		go.SetActive(true);
		return package;
	}

	[Fact]
	public void PackageOfferShowsTheLoginBonusPackageWhileItsTimerRuns()
	{
		// What LoginBonus kept of the server's package, and its 24 hours.
		JsonNode offer = server.Data["loginBonus"]["salepackage"];
		PackageManager.SaleId = (int)offer["id"];
		PackageManager.SaleProductId = (string)offer["product_id"];
		PackageManager.SaleTitleJp = (string)offer["title_jp"];
		PackageManager.Salecoin = (int)offer["coin"];
		PackageManager.Salediamond = (int)offer["diamond"];
		PackageManager.SalePriceJp = (string)offer["price_jp"];
		PackageManager.SalePercentext = (string)offer["percent_text"];
		SaveData.instance.data.packageTimer = 3600f * (int)offer["time"];
		PackageManager package = PackageOffer();
		EngineHost.RunFrames(1);

		Assert.True(package.newpackagebutton.activeSelf);
		Assert.Equal("お得なパッケージ", package.titleLabel.text);
		Assert.Equal("¥480", package.priceLabel.text);
		Assert.Equal("50%OFF", package.percentLabel.text);
		Assert.Equal("×50", package.diamondLabel.text);
		Assert.Equal("×5000", package.coinLabel.text);
		Assert.True(package.coin.activeSelf);
		Assert.Equal(Cross.Android.BillingProductId.newpackage1, package.billingControllerCustom.BillingProductId);
		// The countdown runs with the game's time, and the button sits below the starter pack's.
		Assert.True(EngineHost.RunUntil(() => package.timerLabel2.text == "23:59:58", 300));
		Assert.Equal("あと23:59:58で終了", package.timerLabel.text);
		Assert.Equal(new Vector3(190f, 225f, 0f), package.newpackagebutton.transform.localPosition);

		// Its time runs out: the button goes and an open offer closes.
		package.window.Open();
		SaveData.instance.data.packageTimer = 0.5f;
		EngineHost.RunFrames(60);
		Assert.False(package.newpackagebutton.activeSelf);
		Assert.False(package.window.openFlag);
		NoExceptions();
	}

	// ---- PackageWindow ----

	PackageWindow SalePacks()
	{
		GameObject go = Inactive("PackageWindow");
		PackageWindow window = go.AddComponent<PackageWindow>();
		window.packageWindow = Window("Window", go.transform);
		window.packageButton = Child("PackageButton", go.transform, false);
		window.salePackList = new List<DiamondShopItem>();
		window.packageTimerLabelList = new List<UILabel> { Label("ButtonTimer", window.packageButton.transform) };
		GameObject row = Child("SalePack", window.packageWindow.transform);
		DiamondShopItem pack = row.AddComponent<DiamondShopItem>();
		pack.packageItem1Label = Label("Coin", row.transform);
		pack.packageItem2Label = Label("Diamond", row.transform);
		pack.packageOffSprite = Sprite("Off", row.transform);
		pack.packagePriceSprite = Sprite("Price", row.transform);
		pack.packageTimeBackGroundSprite = Sprite("TimeBack", row.transform);
		pack.packageBackGroundSprite = Sprite("Frame", row.transform);
		pack.packageButtonSprite = Sprite("Button", row.transform);
		pack.packageButtoncollider = row.AddComponent<BoxCollider>();
		pack.packageTimeLabel = Label("Time", row.transform);
		pack.billingControllerCustom = row.AddComponent<Cross.Android.BillingControllerCustom>();
		window.salePackBase = pack;
		go.SetActive(true);
		return window;
	}

	/// <summary>Two packs in sale group 1 (the server's and one more), loaded as the shop loads them.</summary>
	void LoadSaleList()
	{
		JsonArray list = server.Data["productInfo"]["sale_list"].AsArray();
		JsonObject second = list[0].DeepClone().AsObject();
		second["id"] = 2;
		second["productId"] = "package2";
		second["coin"] = 8000;
		second["spriteName"] = "2";
		list.Add(second);
		DiamondShop.LoadProductInfo();
		Assert.True(EngineHost.RunUntil(() => DiamondShop.saleList.Count == 2, 600));
	}

	[Fact]
	public void SalePacksListTheGroupsPacksAndTheSaleEndsWhenAllAreBought()
	{
		// The server's answer starts its sale: group 1, for 24 hours.
		LoadSaleList();
		SaveData.PlayerData data = SaveData.instance.data;
		Assert.Equal(0, data.saleid);
		data.coinNum = 0;
		PackageWindow window = SalePacks();
		EngineHost.RunFrames(2);

		// A pack per entry of group 1, stacked, each sold as its store product.
		List<DiamondShopItem> packs = window.salePackList;
		Assert.Equal(new[] { "3,000", "8,000" }, packs.Select(p => p.packageItem1Label.text));
		Assert.Equal("100", packs[0].packageItem2Label.text);
		Assert.Equal(new[] { "package_price_jp_1", "package_price_jp_2" }, packs.Select(p => p.packagePriceSprite.spriteName));
		Assert.Equal("package_frame_2", packs[1].packageBackGroundSprite.spriteName);
		Assert.Equal(-130f, packs[1].transform.localPosition.y);
		Assert.Equal(new[] { Cross.Android.BillingProductId.package1, Cross.Android.BillingProductId.package2 },
			packs.Select(p => p.billingControllerCustom.BillingProductId));
		Assert.True(window.packageButton.activeSelf);
		Assert.Equal("23:59:59", packs[0].packageTimeLabel.text);
		Assert.Equal("23:59:59", window.packageTimerLabelList[0].text);

		// The window opens (its button names OpenAction): the view is logged.
		window.packageWindow.Open();
		window.gameObject.SendMessage("OpenAction");
		Assert.Equal("800", Sent("history/insertUserAction")["action_category"]);

		// Pack 1 goes to the store, which by itself leaves it unpaid.
		packs[0].gameObject.SendMessage("OnClick");
		EngineHost.RunFrames(10);
		Assert.Equal("package1", Assert.Single(Cross.Android.Store.Pending).productId);
		Assert.Equal(0, data.coinNum);
		// Bought: it shows sold out, its timer stops, the sale goes on.
		Cross.Android.Store.CompleteNextPurchase("package1", "¥480");
		Assert.True(EngineHost.RunUntil(() => !packs[0].packageButtoncollider.enabled, 600));
		Assert.Equal(3000, data.coinNum);
		Assert.Equal("sold_out_stamp", packs[0].packagePriceSprite.spriteName);
		Assert.Equal(Color.gray, packs[0].packageButtonSprite.color);
		EngineHost.RunFrames(1);
		Assert.Equal("00:00:00", packs[0].packageTimeLabel.text);
		Assert.True(data.saleTimer > 86000f);

		// Pack 2 too: all are bought, so the sale ends and its window and button go.
		packs[1].gameObject.SendMessage("OnClick");
		Cross.Android.Store.CompleteNextPurchase("package2", "¥480");
		Assert.True(EngineHost.RunUntil(() => !window.packageButton.activeSelf, 600));
		Assert.Equal(11000, data.coinNum);
		Assert.Equal(0f, data.saleTimer);
		EngineHost.RunFrames(30);
		Assert.False(window.packageWindow.openFlag);

		// The server names the sale again: its packs are listed once.
		DiamondShop.LoadProductInfo();
		Assert.True(EngineHost.RunUntil(() => window.packageButton.activeSelf, 600));
		Assert.Equal(2, window.salePackList.Count);
		NoExceptions();
	}

	[Fact]
	public void PackBoughtBeforeShowsSoldOutAndOnlyTheCurrentGroupIsListed()
	{
		LoadSaleList();
		DiamondShop.saleList[1].groupId = 2;
		PlayerPrefs.SetInt(PackageWindow.PackageBuyKey + 1, 1);
		PackageWindow window = SalePacks();
		EngineHost.RunFrames(2);

		DiamondShopItem pack = Assert.Single(window.salePackList);
		Assert.Equal(1, pack.packageId);
		Assert.Equal("sold_out_stamp", pack.packagePriceSprite.spriteName);
		Assert.False(pack.packageButtoncollider.enabled);
		Assert.Equal("00:00:00", pack.packageTimeLabel.text);

		// The sale's 24 hours run out (an hour a frame): no button.
		Time.timeScale = 3600f / EngineHost.FrameTime;
		EngineHost.RunFrames(25);
		Time.timeScale = 1f;
		Assert.Equal(0f, SaveData.instance.data.saleTimer);
		Assert.False(window.packageButton.activeSelf);
		NoExceptions();
	}

	// ---- SaleManager ----

	SaleManager saleManager;
	BuyCheckWindow buyCheck;

	/// <summary>The sale button and dialog of the Cage scene, with its buy dialog for the diamond check.</summary>
	void BuildSale()
	{
		GameObject hud = new GameObject("HUD");
		GameObject go = Inactive("SaleManager", hud.transform);
		saleManager = go.AddComponent<SaleManager>();
		Set(saleManager, "messageWindow", Window("SaleWindow", go.transform));
		Set(saleManager, "successWindow", Window("SuccessWindow", go.transform));
		GameObject button = Child("SaleButton", hud.transform, false);
		Set(saleManager, "saleButton", button);
		Set(saleManager, "saleImage", Sprite("SaleImage", button.transform));
		Set(saleManager, "restTimeButtonLabel", Label("RestTime", button.transform));
		foreach (string label in new[] { "titleLabel", "beforeLabel", "afterLabel", "offLabel", "restTimeLabel", "dateLabel" })
		{
			Set(saleManager, label, Label(label, go.transform));
		}
		Set(saleManager, "effect", Child("Effect", go.transform));
		Set(saleManager, "starterPackButton", Child("StarterPackButton", hud.transform, false));
		Set(saleManager, "packageButton", Child("PackageButton", hud.transform, false));
		for (int i = 0; i < 3; i++)
		{
			Get<List<UISprite>>(saleManager, "spriteList").Add(Sprite("Item" + i, go.transform));
			Get<List<UILabel>>(saleManager, "nameList").Add(Label("Name" + i, go.transform));
			Get<List<UILabel>>(saleManager, "numList").Add(Label("Num" + i, go.transform));
		}
		BuyDiamondWindow buy = Child("BuyDiamondWindow", hud.transform).AddComponent<BuyDiamondWindow>();
		buy.window = Window("Window", buy.transform);
		buyCheck = Child("BuyCheckWindow", hud.transform).AddComponent<BuyCheckWindow>();
		buyCheck.messageWindow = Window("Window", buyCheck.transform);
		buy.buyCheckWindow = buyCheck;
		Set(saleManager, "buyDiamondWindow", buy);
		Set(saleManager, "buyDiamondButtonDummy", Child("Dummy", go.transform).AddComponent<BuyDiamondButton>());
		go.SetActive(true);
	}

	/// <summary>Loads scene with the sale manager; it asks the server for the sales and picks one.</summary>
	void LoadSale(string scene = "Cage")
	{
		// The list's arrival restarts the time since the server's clock was read.
		SaveData.instance.minusTime = 1e6;
		Load(scene, BuildSale);
		Assert.True(EngineHost.RunUntil(() => SaveData.instance.minusTime < 1e5, 600));
		EngineHost.RunFrames(2);
	}

	GameObject SaleButton()
	{
		return Get<GameObject>(saleManager, "saleButton");
	}

	string Text(string label)
	{
		return Get<UILabel>(saleManager, label).text;
	}

	Tbl_User_Item SaleRow(int id)
	{
		return SaveData.instance.oRMAccess.GetDataItemList(ORMAccess.CategoryType.Sale, id).FirstOrDefault();
	}

	[Fact]
	public void DiamondSaleFromTheServerShowsItsOfferAndABuyGrantsEachItemAndLogsIt()
	{
		SaveData.PlayerData data = SaveData.instance.data;
		data.level = 3;
		data.diamondPoint = 400;
		// One bird: the count is not its number.
		server.Data["mstSale"][0]["item_info"] = "41_2_1,51_1_0";
		LoadSale();

		// The server's sale (for level 3 and up): its button, prices and items.
		Assert.True(SaleButton().activeSelf);
		Assert.Equal("x500", Text("beforeLabel"));
		Assert.Equal("x350", Text("afterLabel"));
		Assert.Equal("30%OFF", Text("offLabel"));
		Assert.Equal("期間限定セール", Text("titleLabel"));
		Assert.Equal(new[] { "セキセイインコ", "植木鉢" }, Get<List<UILabel>>(saleManager, "nameList").Where(l => l.gameObject.activeSelf).Select(l => l.text));
		Assert.Equal("bird_2_1", Get<List<UISprite>>(saleManager, "spriteList")[0].spriteName);
		// Its own 24 hours start now and count down.
		Assert.Equal(86400f, SaveData.instance.GetSaleRestTime(1).restTime, 0);
		Assert.StartsWith("23:59:5", Text("restTimeButtonLabel"));
		Assert.Equal("あと" + Text("restTimeButtonLabel") + "で終了", Text("restTimeLabel"));
		// The button's view is kept as the sale's row: time, price, scene (Cage), views.
		Tbl_User_Item row = SaleRow(1);
		Assert.Equal(new[] { 86400, 350, 1, 0, 1, 0 }, new[] { row.state01, row.state06, row.state07, row.state08, row.state09, row.state10 });

		// The button opens the dialog: the view is counted and logged.
		saleManager.OpenSale();
		Assert.True(Get<MessageWindow>(saleManager, "messageWindow").openFlag);
		Assert.Equal(1, SaleRow(1).state10);
		Dictionary<string, string> view = Sent("history/insertUserAction2");
		Assert.Equal(new[] { "10", "1", "350", "1" }, Values(view, "action_category", "action_state01", "action_state03", "user_state01"));

		// Bought: 350 diamonds (and stamp points), the bird and the decoration.
		saleManager.Buy();
		Assert.Equal(50, data.diamondPoint);
		Assert.Equal(350, data.stampPoint);
		Assert.Equal(1, BuyDiamondWindow.GetPossession(BuyDiamondWindow.Category.Cat, 2));
		Assert.Equal(1, BuyDiamondWindow.GetPossession(BuyDiamondWindow.Category.Decoration, 1));
		Assert.True(Get<MessageWindow>(saleManager, "successWindow").openFlag);
		Assert.Equal(1, SaleRow(1).state08);
		Assert.Null(SaveData.instance.GetSaleRestTime(1));
		Assert.True(EngineHost.RunUntil(() => Requests("history/insertUserItems").Any(r => r.Form["item_category"] == "59"), 600));
		Dictionary<string, string> items = Requests("history/insertUserItems").Select(r => r.Form).Single(f => f["item_category"] == "59");
		Assert.Equal(new[] { "0", "41", "51", "350", "400", "50" }, Values(items, "item_route", "item_num", "item_before", "item_state01", "item_state02", "item_state03"));
		Assert.Equal("11", Sent("history/insertUserAction2", 2)["action_category"]);

		// Bought once: the next visit offers it no more.
		LoadSale();
		Assert.False(SaleButton().activeSelf);
		NoExceptions();
	}

	/// <summary>A sale for the server's list: the data file's sale with other values.</summary>
	JsonObject Sale(int id, int scene = 0, int needVer = 1, int condition1 = 0, int num1 = 0, int condition2 = 0, int num2 = 0, int saleTime = 86400)
	{
		JsonObject sale = server.Data["mstSale"][0].DeepClone().AsObject();
		sale["id"] = id;
		sale["scene"] = scene;
		sale["need_ver"] = needVer;
		sale["conditions_1"] = condition1;
		sale["conditions_1_num"] = num1;
		sale["conditions_2"] = condition2;
		sale["conditions_2_num"] = num2;
		sale["sale_time"] = saleTime;
		return sale;
	}

	int ChosenSale()
	{
		Mst_Sale sale = Get<Mst_Sale>(saleManager, "sale");
		return SaleButton().activeSelf && sale != null ? sale.id : 0;
	}

	[Fact]
	public void SaleChosenIsTheFirstWhoseSceneVersionAndBothConditionsPass()
	{
		// 16: diamonds 100 and over (kept once met), 6: never purchased, 4: level 3 and up.
		server.Data["mstSale"] = new JsonArray(Sale(1, scene: 2), Sale(2, needVer: 66), Sale(3, condition1: 16, num1: 100, condition2: 6),
			Sale(4, condition1: 4, num1: 3, saleTime: 0));
		SaveData.PlayerData data = SaveData.instance.data;
		data.level = 1;
		data.diamondPoint = 150;
		LoadSale();
		// Sale 1 is for the Stage scene, sale 2 for a newer version.
		Assert.Equal(3, ChosenSale());

		// Met once, the diamond condition holds with no diamonds left.
		data.diamondPoint = 0;
		LoadSale();
		Assert.Equal(3, ChosenSale());

		// A purchase fails sale 3's second condition; level 3 meets sale 4's, which has no timer
		// of its own and runs to the sale's end (29 days and some hours from today).
		data.isPurchase = 1;
		data.level = 3;
		LoadSale();
		Assert.Equal(4, ChosenSale());
		Assert.Null(SaveData.instance.GetSaleRestTime(4));
		Assert.Matches("^2[89]日$", Text("restTimeButtonLabel"));

		// In the Stage scene, sale 1 comes first.
		LoadSale("Stage");
		Assert.Equal(1, ChosenSale());

		data.level = 2;
		LoadSale();
		Assert.Equal(0, ChosenSale());
		NoExceptions();
	}

	[Fact]
	public void SaleRefusesAPurchaseWhenShortAndEndsWhenItsOwnTimeRunsOut()
	{
		SaveData.PlayerData data = SaveData.instance.data;
		data.level = 3;
		data.diamondPoint = 100;
		LoadSale();
		Assert.Equal(1, ChosenSale());

		// 100 diamonds don't pay 350: the shortage notice, nothing taken or given.
		saleManager.Buy();
		Assert.True(buyCheck.messageWindow.openFlag);
		Assert.Equal("ダイヤが足りません", buyCheck.messageWindow.text);
		Assert.Equal(100, data.diamondPoint);
		Assert.Equal(0, BuyDiamondWindow.GetPossession(BuyDiamondWindow.Category.Cat, 2));
		Assert.Equal(0, SaleRow(1).state08);

		// A day passes with the dialog open: the sale closes, and it is not offered again.
		saleManager.OpenSale();
		Time.timeScale = 3600f * 60f;
		EngineHost.RunFrames(25);
		Time.timeScale = 1f;
		Assert.False(SaleButton().activeSelf);
		EngineHost.RunFrames(30);
		Assert.False(Get<MessageWindow>(saleManager, "messageWindow").openFlag);
		Assert.True(SaveData.instance.GetSaleRestTime(1).restTime < 0f);
		LoadSale();
		Assert.Equal(0, ChosenSale());
		NoExceptions();
	}
}
