/*
 * Tests the daily login bonus, the login campaign and the gift box against the test host's server.
 * The constructor and Dispose reset RouletteManager.roulette_list and LoginBonus.isBonus, because
 * these statics would otherwise carry one test's state into the next. Bonus and Gifts wire each
 * component to its UI parts while the object is inactive, then activate it so that it asks the
 * server. Launch and Requests count requests by route, which tells a new launch apart from earlier
 * ones. Relaunch restarts on the same save. Rows reads the gift box's private row lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

/// <summary>The daily login bonus (LoginBonus), the gift box (GiftWinodw, GiftIndex).</summary>
public class LoginBonusTests : TestHost
{

	public LoginBonusTests()
	{
		// Cleared before the test as well as in Dispose, so a table left by a test in another
		// class does not affect these assertions.
		RouletteManager.roulette_list = new List<RouletteManager.RouletteList>();
	}

	public override void Dispose()
	{
		RouletteManager.roulette_list = new List<RouletteManager.RouletteList>();
		LoginBonus.isBonus = false;
		base.Dispose();
	}

	/// <summary>The app closes and starts again on the same data.</summary>
	void Relaunch()
	{
		// The data path is reassigned between Restart and Boot, so the next boot reads the save
		// written before the restart.
		Restart();
		EngineHost.PersistentDataPath = dataPath;
		Boot();
	}

	/// <summary>The player on the server, with a welcome present of 500 coins.</summary>
	GameServer.User Me()
	{
		var me = server.Store.GetOrCreateUser(Global.deviceId);
		// Present type 1 shows as coins in the gift box; 500 is its amount, and the text is the
		// row's message.
		server.Store.AddPresent(me.UserId, 1, -1, 500, "ようこそ！");
		return me;
	}

	int Requests(string route)
	{
		// Counts every request made to the route since the test began, so callers compare counts
		// taken before and after an action.
		return server.Requests.Count(q => q.Route == route);
	}

	/// <summary>The login bonus of the first scene the player enters (StageSelect000), with its one-row grid.</summary>
	static LoginBonus Bonus()
	{
		EngineHost.LoadScene("StageSelect000");
		var go = Inactive("LoginBonus");
		var bonus = go.AddComponent<LoginBonus>();
		bonus.loginBonusPanel = Child(go, "Panel");
		bonus.dispFilter = Child(go, "Filter");
		bonus.loginBonusLogo = Add<UISprite>(go, "Logo");
		bonus.messageWindow = Window(go, "Window");
		bonus.packageWindow = Window(go, "PackageWindow");
		bonus.bonusParticle = Child(go, "Particle");
		bonus.bonusParticle.SetActive(false);
		bonus.totalLabel = Add<UILabel>(go, "Total");
		bonus.continueLabel = Add<UILabel>(go, "Continue");
		bonus.itemLabel = Add<UILabel>(go, "Item");
		// This cell is the template for the grid. The bonus hides it after copying it into the
		// seven day cells.
		var cell = Add<LoginBonusBase>(bonus.loginBonusPanel, "Bonus");
		cell.icon = Add<UISprite>(cell.gameObject, "Icon");
		cell.icon.gameObject.AddComponent<BreathMove>();
		cell.check = Add<UISprite>(cell.gameObject, "Check");
		cell.iconLabel = Add<UILabel>(cell.gameObject, "Day");
		cell.desLabel = Add<UILabel>(cell.gameObject, "Description");
		cell.NextLine_Down = Child(cell.gameObject, "Down");
		cell.NextLine_Up = Child(cell.gameObject, "Up");
		cell.itemNumFrame = Child(cell.gameObject, "NumFrame");
		cell.point = new List<UISprite> { Add<UISprite>(cell.gameObject, "Point") };
		bonus.bonusBase = cell;
		bonus.bonusTotalY = 1;
		// With bonusTotalY 1 and a 100-unit x offset, the cells sit at x = 0, 100, 200 and so on
		// along a single row.
		bonus.offsetPos = new Vector3(100f, 0f, 0f);
		go.SetActive(true);
		return bonus;
	}

	static LoginBonusBase[] Cells(LoginBonus bonus)
	{
		return bonus.loginBonusPanel.GetComponentsInChildren<LoginBonusBase>();
	}

	[Fact]
	public void NewDayCreditsTheDaysCoinsAndSetsUpRouletteAndPackage()
	{
		// No login campaign runs.
		server.Data["loginBonus"].AsObject().Remove("campaign");
		Boot();
		var data = SaveData.instance.data;
		int coins = data.coinNum;
		var bonus = Bonus();
		Assert.True(EngineHost.RunUntil(() => bonus.messageWindow.openFlag, 600));
		var ask = server.Requests.Single(q => q.Route == "user/checkUtil");
		// The first request carries sale_first "1" and the lower-cased country code.
		Assert.Equal("1", ask.Form["sale_first"]);
		Assert.Equal(Global.country.ToLower(), ask.Form["country_code"]);

		Assert.Equal(1, data.continueLoginTotal);
		Assert.Equal(1, data.totalLoginDay);
		Assert.Equal(LocalizationCustom.Get("351") + 1 + LocalizationCustom.Get("352"), bonus.continueLabel.text);
		Assert.Equal(LocalizationCustom.Get("353") + 1 + LocalizationCustom.Get("354"), bonus.totalLabel.text);
		// Day 1 of the seven: 100 coins.
		Assert.Equal(coins + 100, data.coinNum);
		Assert.Equal(LocalizationCustom.Get("355") + LocalizationCustom.Get("85") + LocalizationCustom.Get("356") + 100 + LocalizationCustom.Get("357"), bonus.itemLabel.text);
		var cells = Cells(bonus);
		Assert.Equal(new[] { "coin", "coin", "diamond", "coin", "coin", "diamond", "diamond" }, cells.Select(c => c.icon.spriteName));
		Assert.Equal(new[] { "1", "2", "3", "4", "5", "6", "7" }, cells.Select(c => c.iconLabel.text));
		Assert.Equal("コイン100枚", cells[0].desLabel.text);
		Assert.Equal(new[] { true, false, false, false, false, false, false }, cells.Select(c => c.check.gameObject.activeSelf));
		Assert.Equal(new[] { 0f, 100f, 200f }, cells.Take(3).Select(c => c.transform.localPosition.x));
		// Only the first, third and fifth cells show their downward connector.
		Assert.Equal(new[] { true, false, true, false, true, false, false }, cells.Select(c => c.NextLine_Down.activeSelf));
		Assert.True(bonus.bonusParticle.activeSelf);
		Assert.False(bonus.bonusBase.gameObject.activeSelf);

		// The day's roulette: four spins on the server's table, kept for the cage.
		Assert.Equal(4, RouletteManager.RouletteBonusCount);
		// The roulette table is kept in serialized form, and LoginBonus can read it back. The
		// server's table holds eight entries with r_id 1.
		Assert.Equal(8, LoginBonus.DeserializeRouletteList<List<RouletteManager.RouletteList>>().Count(r => r.r_id == 1));
		Assert.True(RouletteManager.DispPercentageEqualFlag);
		// The sale package starts its 24 hours.
		Assert.Equal((string)server.Data["loginBonus"]["salepackage"]["product_id"], PackageManager.SaleProductId);
		Assert.Equal(5000, PackageManager.Salecoin);
		// 86400 seconds is 24 hours. The lower bound leaves room for time spent between the server
		// answer and this check.
		Assert.InRange(data.packageTimer, 86000f, 86400f);
		Assert.Equal(0, data.packageFirst);

		// Closing the bonus shows the package offer, and logs it.
		bonus.SendMessage("FinishClose");
		Assert.True(bonus.packageWindow.openFlag);
		Assert.False(bonus.loginBonusPanel.activeSelf);
		Assert.True(EngineHost.RunUntil(() => Requests("history/insertUserAction_2") > 0, 600));
		var shown = server.Requests.Single(q => q.Route == "history/insertUserAction_2");
		Assert.Equal("10", shown.Form["action_category"]);
		Assert.Equal("1", shown.Form["action_state01"]);
	}

	[Fact]
	public void CampaignDayFollowsTheBonusThenThePackage()
	{
		Boot();
		var data = SaveData.instance.data;
		int coins = data.coinNum;
		var bonus = Bonus();
		var go = bonus.gameObject;
		// The campaign parts are added after Bonus() has activated the component. This works
		// because the server's answer, which uses them, arrives only in later frames.
		var cell = Add<LoginBonusBase>(go, "SpecialBonus");
		cell.icon = Add<UISprite>(cell.gameObject, "Icon");
		cell.check = Add<UISprite>(cell.gameObject, "Check");
		cell.iconLabel = Add<UILabel>(cell.gameObject, "Day");
		cell.desLabel = Add<UILabel>(cell.gameObject, "Description");
		cell.itemNumFrame = Child(cell.gameObject, "NumFrame");
		cell.point = new List<UISprite>();
		bonus.specialLoginBonusBase = cell;
		bonus.specialLoginWindow = Window(go, "SpecialWindow");
		bonus.titleLabel = Add<UILabel>(go, "Title");
		bonus.description = Add<UILabel>(go, "Description");
		bonus.day = Add<UILabel>(go, "Period");
		bonus.moveObj = Child(go, "Move");
		Assert.True(EngineHost.RunUntil(() => bonus.messageWindow.openFlag, 600));
		Assert.Equal(coins + 100, data.coinNum);

		// Closing the day's bonus opens the campaign on its first day: 500 coins, logged.
		bonus.SendMessage("FinishClose");
		Assert.True(bonus.specialLoginWindow.openFlag);
		Assert.Equal(1, data.specialLoginId);
		Assert.Equal(1, data.specialLoginDay);
		// The campaign's first day adds 500 coins to the day's 100, giving 600.
		Assert.Equal(coins + 600, data.coinNum);
		Assert.Equal("ログインキャンペーン", bonus.titleLabel.text);
		// The period text starts with today's date, formatted with the invariant culture, followed
		// by "～". So the campaign starts today.
		var period = DateTime.Today.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture);
		Assert.StartsWith(period + "～", bonus.day.text);
		var cells = bonus.GetComponentsInChildren<LoginBonusBase>().Where(c => c.name.StartsWith("SpecialBonus")).ToArray();
		Assert.Equal(new[] { "x500", "x1", "x1000", "x2", "x3" }, cells.Select(c => c.desLabel.text));
		Assert.Equal(new[] { "coin", "life", "coin", "cheese", "life" }, cells.Select(c => c.icon.spriteName));
		// Today's check comes in with its animation.
		Assert.False(cells[0].check.enabled);
		Assert.True(EngineHost.RunUntil(() => cells[0].check.enabled, 120));
		Assert.True(EngineHost.RunUntil(() => Requests("history/insertUserAction") > 0, 600));
		var log = server.Requests.Single(q => q.Route == "history/insertUserAction");
		// The campaign day is logged as category 800, with state02 holding the campaign day.
		Assert.Equal("800", log.Form["action_category"]);
		Assert.Equal("1", log.Form["action_state02"]);

		// Then the package offer.
		bonus.SendMessage("FinishSpecialClose");
		Assert.True(bonus.packageWindow.openFlag);
		Assert.False(bonus.loginBonusPanel.activeSelf);
	}

	/// <summary>A launch: the bonus screen asks the server; true when a bonus day opened its window.</summary>
	bool Launch(out LoginBonus bonus)
	{
		// Counting checkUtil requests first lets the wait end only on this launch's own request.
		// The result is false when no bonus window opens within 120 frames after it, as on a
		// second launch the same day.
		int asked = Requests("user/checkUtil");
		bonus = Bonus();
		Assert.True(EngineHost.RunUntil(() => Requests("user/checkUtil") > asked, 600));
		var window = bonus.messageWindow;
		return EngineHost.RunUntil(() => window.openFlag, 120);
	}

	[Fact]
	public void StreakCountsConsecutiveDaysAndWrapsAroundTheGrid()
	{
		Boot();
		LoginBonus bonus;
		Assert.True(Launch(out bonus));
		var me = server.Store.FindUser(Global.deviceId);
		int coins = SaveData.instance.data.coinNum;

		// Again the same day: no bonus.
		Relaunch();
		Assert.False(Launch(out bonus));
		Assert.Equal(1, SaveData.instance.data.totalLoginDay);
		Assert.Equal(coins, SaveData.instance.data.coinNum);

		// The next day: day 2 of the streak, its 200 coins, kept over a restart; the dailies start again.
		me.LastBonusDate = DateTime.Today.AddDays(-1);
		SaveData.instance.data.friendStrokeGetNum = 5;
		Assert.True(Launch(out bonus));
		// A new bonus day resets friendStrokeGetNum from 5 to 0.
		Assert.Equal(0, SaveData.instance.data.friendStrokeGetNum);
		Assert.Equal(new[] { true, true, false }, Cells(bonus).Take(3).Select(c => c.check.gameObject.activeSelf));
		// The day-1 cell's icon is hidden once the streak has passed it.
		Assert.False(Cells(bonus)[0].icon.gameObject.activeSelf);
		Relaunch();
		Assert.Equal(2, SaveData.instance.data.continueLoginTotal);
		Assert.Equal(2, SaveData.instance.data.totalLoginDay);
		// Coins were counted after day 1, so day 2 adds 200.
		Assert.Equal(coins + 200, SaveData.instance.data.coinNum);

		// A day missed: the streak starts over, the total goes on.
		me.LastBonusDate = DateTime.Today.AddDays(-3);
		Assert.True(Launch(out bonus));
		Assert.Equal(1, SaveData.instance.data.continueLoginTotal);
		Assert.Equal(3, SaveData.instance.data.totalLoginDay);
		Assert.Equal(coins + 300, SaveData.instance.data.coinNum);

		// Day 8 of a streak is the grid's first cell again.
		SaveData.instance.data.continueLoginTotal = 7;
		int diamonds = SaveData.instance.data.diamondPoint;
		me.LastBonusDate = DateTime.Today.AddDays(-1);
		Assert.True(Launch(out bonus));
		Assert.Equal(8, SaveData.instance.data.continueLoginTotal);
		Assert.Equal(coins + 400, SaveData.instance.data.coinNum);
		Assert.Equal(diamonds, SaveData.instance.data.diamondPoint);
		Assert.Equal(new[] { true, false }, Cells(bonus).Take(2).Select(c => c.check.gameObject.activeSelf));
	}

	/// <summary>The gift box as the header holds it: the window, the tabs, the row template with its get button.</summary>
	static GiftWinodw Gifts()
	{
		var go = Inactive("GiftWindow");
		var gifts = go.AddComponent<GiftWinodw>();
		gifts.messageWindow = Window(go, "Window");
		gifts.draggablePanel = Add<UIPanel>(go, "Panel");
		gifts.giftTabSprite = Add<UISprite>(go, "GiftTab");
		gifts.recordTabSprite = Add<UISprite>(go, "RecordTab");
		gifts.giftTabLabel = Add<UILabel>(go, "GiftTabLabel");
		gifts.recordTabLabel = Add<UILabel>(go, "RecordTabLabel");
		gifts.openButton = Child(go, "OpenButton");
		gifts.newLabel = Add<UISprite>(gifts.openButton, "New");
		var row = Add<GiftIndex>(gifts.draggablePanel.gameObject, "Index");
		row.textLabel = Add<UILabel>(row.gameObject, "Text");
		row.insertTimeLabel = Add<UILabel>(row.gameObject, "InsertTime");
		row.getTimeLabel = Add<UILabel>(row.gameObject, "GetTime");
		row.getCountLabel = Add<UILabel>(row.gameObject, "Count");
		row.icon = Add<UISprite>(row.gameObject, "Icon");
		row.background = row.gameObject.AddComponent<UISprite>();
		row.getButton = Add<TouchMessage>(row.gameObject, "GetButton");
		// The get button forwards its touch to the row's OnClick, the message the tests send to
		// claim a present.
		row.getButton.sendObjects.Add(new TouchMessage.SendObject { sendObject = row.gameObject, methodName = "OnClick" });
		Add<UILabel>(row.getButton.gameObject, "Label");
		row.errorWindow = Window(go, "ErrorWindow");
		gifts.indexOriginal = row;
		go.SetActive(true);
		return gifts;
	}

	static List<GiftIndex> Rows(GiftWinodw gifts, string list)
	{
		// Returns the live list the gift box fills, so tests can poll its Count while the server
		// answers.
		return (List<GiftIndex>)typeof(GiftWinodw).GetField(list, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(gifts);
	}

	[Fact]
	public void GiftsAreListedAndClaimedWithinTheBirdCapacity()
	{
		Boot();
		var me = Me();
		// Present type 41 with element 2 and amount 1 is shown as the bird sprite bird_2_1.
		server.Store.AddPresent(me.UserId, 41, 2, 1, "とり");
		var data = SaveData.instance.data;
		int coins = data.coinNum;
		var gifts = Gifts();
		var rows = Rows(gifts, "indexList");
		Assert.True(EngineHost.RunUntil(() => rows.Count == 2, 600));
		// The welcome coins, then the bird.
		Assert.Equal("ようこそ！", rows[0].textLabel.text);
		Assert.Equal("500", rows[0].getCountLabel.text);
		Assert.Equal("coin", rows[0].icon.spriteName);
		Assert.Equal("bird_2_1", rows[1].icon.spriteName);
		Assert.Equal("", rows[0].getTimeLabel.text);
		Assert.NotEqual("", rows[0].insertTimeLabel.text);
		// Each row sits 105 units below the one before it.
		Assert.Equal(-105f, rows[1].transform.localPosition.y - rows[0].transform.localPosition.y, 3);
		Assert.True(gifts.newLabel.gameObject.activeSelf);

		rows[0].getButton.SendMessage("OnClick");
		Assert.True(EngineHost.RunUntil(() => rows[0].getFlag, 600));
		Assert.Equal(coins + 500, data.coinNum);
		EngineHost.RunFrames(1);
		// The button is destroyed one frame after the claim. The comparison uses Unity's
		// overloaded ==, which treats a destroyed object as null, where Assert.Null would not.
		Assert.True(rows[0].getButton == null);
		Assert.NotNull(server.Store.Presents.Single(p => p.UserId == me.UserId && p.PresentType == 1).GetDatetime);

		// As many of this bird as the player may keep: refused here, without a request.
		for (int i = 0; i < data.catTypecapacityCurrent; i++)
		{
			BuyDiamondWindow.GetItem(BuyDiamondWindow.Category.Cat, 2, 1, 0, true);
		}
		int asked = Requests("user/requestPresentItem");
		rows[1].getButton.SendMessage("OnClick");
		// Over capacity, the row opens its error window, sends no request, and stays unclaimed.
		Assert.True(rows[1].errorWindow.openFlag);
		EngineHost.RunFrames(30);
		Assert.Equal(asked, Requests("user/requestPresentItem"));
		Assert.False(rows[1].getFlag);

		// One more slot lets the claim through. Afterwards the stored count of type-2 birds equals
		// the raised capacity.
		data.catTypecapacityCurrent++;
		rows[1].getButton.SendMessage("OnClick");
		Assert.True(EngineHost.RunUntil(() => rows[1].getFlag, 600));
		Assert.Equal(data.catTypecapacityCurrent, SaveData.instance.oRMAccess.GetCatTypeNum(2).Count);
		EngineHost.RunFrames(1);
		// The "new" marker hides once no present is waiting.
		Assert.False(gifts.newLabel.gameObject.activeSelf);

		// The history tab: both, as received.
		gifts.SendMessage("GetHistory");
		var history = Rows(gifts, "indexHistoryList");
		Assert.True(EngineHost.RunUntil(() => history.Count == 2, 600));
		Assert.All(history, h => Assert.True(h.getFlag));
		Assert.All(history, h => Assert.Equal("", h.insertTimeLabel.text));
		Assert.All(history, h => Assert.NotEqual("", h.getTimeLabel.text));
		// Switching to history hides the list rows and greys the gift tab while the record tab
		// turns white.
		Assert.All(rows, r => Assert.False(r.gameObject.activeSelf));
		Assert.Equal(Color.gray, gifts.giftTabSprite.color);
		Assert.Equal(Color.white, gifts.recordTabSprite.color);
	}

	[Fact]
	public void QuickTabSwitchKeepsEachTabsOwnRows()
	{
		Boot();
		var me = Me();
		// The welcome present received already, one waiting.
		server.Store.Presents.Single(p => p.UserId == me.UserId).GetDatetime = DateTime.Now;
		server.Store.AddPresent(me.UserId, 5, -1, 3, "ハート");
		var gifts = Gifts();
		var rows = Rows(gifts, "indexList");
		var history = Rows(gifts, "indexHistoryList");
		Assert.True(EngineHost.RunUntil(() => rows.Count == 1, 600));
		gifts.SendMessage("GetHistory");
		Assert.True(EngineHost.RunUntil(() => history.Count == 1, 600));
		// Back to the list and at once to the history again, before either answer has come.
		gifts.SendMessage("GetList");
		gifts.SendMessage("GetHistory");
		// Each switch clears both lists at once, before any answer arrives.
		Assert.Empty(rows);
		Assert.Empty(history);
		// After two requests of each kind, the wait gives the late answers time to be applied.
		Assert.True(EngineHost.RunUntil(() => Requests("user/requestPresentList") == 2 && Requests("user/requestPresentHistory") == 2, 600));
		EngineHost.RunFrames(10);
		// Each list holds only its own tab's present: the 3 hearts in the list, the 500 coins in
		// the history.
		Assert.Equal(new[] { "3" }, rows.Select(r => r.getCountLabel.text));
		Assert.Equal(new[] { "500" }, history.Select(r => r.getCountLabel.text));
	}
}
