using System.Collections.Generic;
using System.Linq;
using Cross.Android;
using TapjoyUnity;
using UnityEngine;
using Xunit;

/// <summary>In-app purchase through a buy button (BillingControllerCustom), the store stand-in and the billing report.</summary>
public class BillingTests : TestHost
{

	public BillingTests()
	{
		Store.Pending.Clear();
		Tapjoy.TrackedPurchases.Clear();
		DiamondShop.diamondInfoList.Clear();
		DiamondShop.saleList.Clear();
		DiamondShop.ItemPackNum = 3;
		DiamondShop.ItemPackPriceJp = 360;
		DiamondShop.ItemPackFlag = true;
		DiamondShop.ABTest_Starter_Flag = 0;
		DiamondShop.ABTest_Starter_A = 0;
		DiamondShop.ABTest_Starter_B = 1;
	}

	/// <summary>The first scene up to Title, with the user id the server gave, and the shop's products loaded from the server.</summary>
	SaveData.PlayerData Boot()
	{
		Example.FirstScene.Build();
		Assert.True(EngineHost.RunUntil(() => EngineHost.ActiveScene == "Title" && !SceneManager2.instance.loading.activeSelf, 600));
		SaveData.instance.data.user_id = 42;
		DiamondShop.LoadProductInfo();
		Assert.True(EngineHost.RunUntil(() => DiamondShop.GetDiamondInfo("diamond2") != null && DiamondShop.saleList.Count > 0, 600));
		return SaveData.instance.data;
	}

	/// <summary>A buy button of the shop for product, initialised on its first frame.</summary>
	static BillingControllerCustom Button(BillingProductId product)
	{
		var button = new GameObject("Buy " + product).AddComponent<BillingControllerCustom>();
		button.BillingProductId = product;
		EngineHost.RunFrames(1);
		return button;
	}

	/// <summary>The player taps the button and pays in the store.</summary>
	static void Buy(BillingProductId product, string price)
	{
		Button(product).gameObject.SendMessage("OnClick");
		Store.CompleteNextPurchase(product.ToString(), price);
	}

	List<GameServer.ReceivedRequest> Requests(string route)
	{
		return server.Requests.Where(r => r.Route == route).ToList();
	}

	[Fact]
	public void DiamondsAreGrantedOnlyOncePaidAndReportedToTheBillingServer()
	{
		var data = Boot();
		data.diamondPoint = 30;
		var button = Button(BillingProductId.diamond2);

		button.gameObject.SendMessage("OnClick");
		EngineHost.RunFrames(30);
		// The store waits for the player: nothing is granted or reported yet.
		Assert.Equal("diamond2", Assert.Single(Store.Pending).productId);
		Assert.Equal(30, data.diamondPoint);
		Assert.Empty(Requests("billing/reflectPurchase"));

		Store.CompleteNextPurchase("diamond2", "¥600");
		Assert.Equal(30 + 550, data.diamondPoint);
		Assert.Equal(new[] { "diamond2 600 JPY" }, Tapjoy.TrackedPurchases);
		Assert.True(EngineHost.RunUntil(() => Requests("billing/reflectPurchase").Count == 1, 600));
		var form = Requests("billing/reflectPurchase")[0].Form;
		Assert.Equal("42", form["userId"]);
		Assert.Equal("diamond2", form["productId"]);
		Assert.Equal("¥600", form["price"]);
		Assert.Equal(Global.deviceId, form["generateId"]);
		Assert.StartsWith("GPA.", form["orderId"]);
		// The purchase record: count, before, after, price in yen.
		Assert.Equal(new[] { "550", "30", "580", "600" }, new[] { form["int01"], form["int02"], form["int03"], form["int04"] });

		// Saved: the diamonds are there after a restart.
		Restart();
		Example.FirstScene.Build();
		EngineHost.RunFrames(2);
		Assert.Equal(580, SaveData.instance.data.diamondPoint);
	}

	[Fact]
	public void EachProductGrantsItsGoods()
	{
		var data = Boot();
		int chance = data.chancePoint, continues = data.continuePoint, eventContinues = data.eventContinueTicket;

		Buy(BillingProductId.lifepoint, "¥99");
		Assert.Equal(chance + 5, data.chancePoint);

		data.playLockStage = 35;
		Buy(BillingProductId.unlock, "¥99");
		Assert.Equal(60, data.playLockStage);

		// The two ticket handlers are spelt BuySccess...: they are reached all the same.
		Buy(BillingProductId.continueticket, "¥99");
		Buy(BillingProductId.eventcontinueticket, "¥99");
		Assert.Equal(continues + 1, data.continuePoint);
		Assert.Equal(eventContinues + 1, data.eventContinueTicket);

		// Starter pack: 3 of each item and 25 diamonds, never offered again.
		data.user_id = 42;
		data.itemPack = 1;
		data.firstPlayTimer = 100;
		data.diamondPoint = 0;
		data.hammerPoint = data.crossPoint = data.bombPoint = data.rainbowPoint = 1;
		Buy(BillingProductId.starterpack, "¥360");
		Assert.Equal(new[] { 4, 4, 4, 4, 25 }, new[] { data.hammerPoint, data.crossPoint, data.bombPoint, data.rainbowPoint, data.diamondPoint });
		Assert.Equal(2, data.itemPack);
		Assert.Equal(0, (int)data.firstPlayTimer);
		Assert.False(DiamondShop.ItemPackFlag);

		// The sale pack of the group on sale (the server's group 1), marked bought.
		Assert.Equal(0, data.saleid);
		data.coinNum = 0;
		data.colorhammerPoint = 0;
		int continuesBefore = data.continuePoint;
		Buy(BillingProductId.package1, "¥480");
		Assert.Equal(new[] { 125, 3000, 7, 3 }, new[] { data.diamondPoint, data.coinNum, data.hammerPoint, data.colorhammerPoint });
		Assert.Equal(continuesBefore + 1, data.continuePoint);
		Assert.Equal(1, PlayerPrefs.GetInt("PackageBuyKey_1", 0));

		// The new package the login bonus offered.
		PackageManager.SaleId = 7;
		PackageManager.Salediamond = 50;
		PackageManager.Salecoin = 5000;
		data.packageTimer = 3600f;
		Buy(BillingProductId.newpackage1, "¥480");
		Assert.Equal(175, data.diamondPoint);
		Assert.Equal(8000, data.coinNum);
		Assert.Equal(0f, data.packageTimer);

		// A bird.
		int birds = BuyDiamondWindow.GetPossession(BuyDiamondWindow.Category.Cat, 2);
		Buy(BillingProductId.cat2, "¥99");
		Assert.Equal(birds + 1, BuyDiamondWindow.GetPossession(BuyDiamondWindow.Category.Cat, 2));

		// The logs: starter pack A/B (user 42 is even: group A), new package shown and bought.
		Assert.True(EngineHost.RunUntil(() => Requests("history/insertUserAction_2").Count == 4
			&& Requests("billing/reflectPurchase").Count == 8, 600));
		// Requests sent in the same frame may arrive in either order.
		var actions = Requests("history/insertUserAction_2").Select(r => r.Form["action_category"]).OrderBy(a => a).ToList();
		Assert.Equal(new[] { "12", "13", "600", "700" }, actions);
		Assert.Equal("7", Requests("history/insertUserAction_2").Single(r => r.Form["action_category"] == "13").Form["action_state01"]);
	}

	[Fact]
	public void NothingIsGrantedForAProductNotOnSale()
	{
		// The server's sale is group 2's.
		server.Data["productInfo"]["sale_group"] = 2;
		var data = Boot();
		data.diamondPoint = 10;

		// The server sells no diamond6: the tap never reaches the store.
		Button(BillingProductId.diamond6).gameObject.SendMessage("OnClick");
		Assert.Empty(Store.Pending);

		// package1 belongs to sale group 1, not the one on sale: paid, nothing granted.
		Buy(BillingProductId.package1, "¥480");
		Assert.Equal(10, data.diamondPoint);
		Assert.Equal(0, PlayerPrefs.GetInt("PackageBuyKey_1", 0));
	}
}
