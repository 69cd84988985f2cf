using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

/// <summary>The header bar (Header) on the stage map and in the cage; the no-life prompt (NoLifeWindow).</summary>
public class HeaderTests : TestHost
{

	public HeaderTests()
	{
		FreshStatics();
	}

	/// <summary>The statics a new process starts with, for the ones these jobs read or set.</summary>
	internal static void FreshStatics()
	{
		WorldManager.worldMode = WorldManager.Mode.Normal;
		VisitManager.VisitMode = false;
		CageManager.DressUpScene = false;
		CageManager.catNum = 0;
		Heart.HeartAnimeNum = 0;
		StageSelectManager.ReadyActive = false;
		StageModeManager.AccumulationEventFlag = false;
		StageModeManager.WeeklyEvent = false;
		StageModeManager.BattleFlag = false;
		StageModeManager.GuildFlag = false;
		StageData.EndlessEventFlag = false;
		Header.EventWindowStartOpen = false;
		Header.WeeklyEventWindowStartOpen = false;
		Header.BattleEventWindowStartOpen = false;
		Header.GuildEventWindowStartOpen = false;
		DiamondShop.ABTest_Starter_Flag = 0;
		DiamondShop.ABTest_Starter_A = 0;
		DiamondShop.ABTest_Starter_B = 1;
		DiamondShop.FirstSaleStage = 10;
		DiamondShop.FirstSaleTimer = 86400f;
		DiamondShop.SaleFlag = false;
		DiamondShop.CoinSaleFlag = false;
		DiamondShop.HeartSale = false;
		EventRankingManager.EventId = -1;
		EventRankingManager.EventIdTemp = -1;
		EventRankingManager.CurrentScore = 0;
		EventRankingManager.SaveSuccess = true;
		EventRankingManager.SaveSuccessOldMap = false;
		EventRankingManager.eventReward = null;
		ResetStatic(typeof(EventRankingManager), "eventRankList", null);
		WeeklyEventRankingManager.EventId = -1;
		WeeklyEventRankingManager.EventIdTemp = -1;
		WeeklyEventRankingManager.CurrentScore = 0;
		WeeklyEventRankingManager.SaveSuccess = false;
		WeeklyEventRankingManager.eventReward = null;
		ResetStatic(typeof(WeeklyEventRankingManager), "eventRankList", null);
		ResetStatic(typeof(WeeklyEventRankingManager), "eventRankListLastWeek", null);
		RaceRankingManager.EventId = -1;
		BattleEventRankingManager.EventId = -1;
		GuildEventRankingManager.EventId = -1;
	}

	/// <summary>Loads scene with the objects build makes, as the engine builds a scene.</summary>
	internal static void Load(string scene, Action build)
	{
		EngineHost.RegisterScene(scene, build);
		EngineHost.LoadScene(scene);
	}

	internal static T Get<T>(object target, string field)
	{
		return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
	}

	/// <summary>The game's widgets that the scene gives an object of their own, as it does the engine's and NGUI's.</summary>
	static readonly Type[] Widgets = { typeof(MessageWindow), typeof(RankingIndex), typeof(RewardIndex), typeof(TouchMessage), typeof(CircleRotation),
		typeof(BreathMove), typeof(UILocalizeCustom), typeof(ResourcesBytesLoader) };

	/// <summary>
	/// Sets each unset inspector field of c that holds an object, an engine or NGUI component or a game widget to a
	/// child object of its own, as the scene does (a window with its text label, a row with its labels). Fields of the
	/// game's other classes are left to the caller.
	/// </summary>
	internal static void Wire(Component c)
	{
		for (Type t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if ((!f.IsPublic && !f.IsDefined(typeof(SerializeField))) || (f.GetValue(c) as Object) != null)
				{
					continue;
				}
				bool outside = typeof(Component).IsAssignableFrom(f.FieldType) && f.FieldType.Assembly != typeof(Header).Assembly
					&& f.FieldType != typeof(Transform) && f.FieldType != typeof(Renderer) && !f.FieldType.IsAbstract;
				if (f.FieldType != typeof(GameObject) && !outside && Array.IndexOf(Widgets, f.FieldType) < 0)
				{
					continue;
				}
				var go = new GameObject(f.Name);
				go.transform.parent = c.transform;
				// A window starts hidden until it is opened.
				go.SetActive(f.FieldType != typeof(MessageWindow));
				if (f.FieldType == typeof(GameObject))
				{
					f.SetValue(c, go);
					continue;
				}
				Component widget = go.AddComponent(f.FieldType);
				f.SetValue(c, widget);
				if (widget is MessageWindow)
				{
					((MessageWindow)widget).textMesh = Add<UILabel>(go, "Text");
				}
				else if (widget is RankingIndex || widget is RewardIndex)
				{
					Wire(widget);
				}
			}
		}
	}

	/// <summary>The life purchase button with its buy window.</summary>
	internal static BuyDiamondButton LifeBuyButton(GameObject parent)
	{
		var window = Add<BuyDiamondWindow>(parent, "BuyDiamondWindow");
		Wire(window);
		var button = Add<BuyDiamondButton>(parent, "LifeBuyButton");
		button.itemType = BuyDiamondButton.ItemType.Life;
		button.buyDiamondWindow = window;
		return button;
	}

	/// <summary>An event window's manager on an inactive object of its own, wired; the caller turns it on.</summary>
	internal static T EventManager<T>(GameObject parent) where T : MonoBehaviour
	{
		var go = Inactive(typeof(T).Name, parent != null ? parent.transform : null);
		var manager = go.AddComponent<T>();
		Wire(manager);
		return manager;
	}

	/// <summary>
	/// The header as its scenes hold it: every widget, the shops' windows, the help, and the event windows' managers
	/// (inactive: their own start is theirs to test).
	/// </summary>
	internal static Header NewHeader()
	{
		var go = Inactive("Header");
		var header = go.AddComponent<Header>();
		Wire(header);
		header.furnitureShopWindow.window = new GameObject("Window");
		header.furnitureShopWindow.window.transform.parent = header.furnitureShopWindow.transform;
		header.coinButtonPos = new Vector3(-120, 40, 0);
		header.saleTimerLabel2 = new List<UILabel> { Add<UILabel>(go, "SaleTimer2") };
		header.saleTestList = new List<GameObject>();
		for (int i = 0; i < 4; i++)
		{
			header.saleTestList.Add(Inactive("SaleTest" + i, go.transform));
		}
		header.hideHeaderObjectList = new List<GameObject> { new GameObject("Hidden"), null };
		header.hideHeaderObjectList[0].transform.parent = go.transform;
		header.helpManager = Add<HelpManager>(go, "Help");
		header.catHelpManager = Add<HelpManager>(go, "CatHelp");
		header.catHelpManager.HelpFlagKey = "CatHelpFlagKey";
		header.lifePointBuyButton = LifeBuyButton(go);
		var shop = Inactive("DiamondShop", go.transform);
		header.diamondShopWindow = shop.AddComponent<DiamondShop>();
		Wire(header.diamondShopWindow);
		shop.SetActive(true);
		header.eventRankingManager = EventManager<EventRankingManager>(go);
		header.weeklyEventRankingManager = EventManager<WeeklyEventRankingManager>(go);
		header.battleEventRankingManager = EventManager<BattleEventRankingManager>(go);
		header.guildEventRankingManager = EventManager<GuildEventRankingManager>(go);
		header.raceRankingManager = EventManager<RaceRankingManager>(go);
		go.SetActive(true);
		return header;
	}

	static NoLifeWindow NewNoLifeWindow()
	{
		var go = Inactive("NoLifeWindow");
		var prompt = go.AddComponent<NoLifeWindow>();
		Wire(prompt);
		prompt.lifePointBuyButton = LifeBuyButton(go);
		go.SetActive(true);
		return prompt;
	}

	List<GameServer.ReceivedRequest> Sent(string route)
	{
		return server.Requests.Where(r => r.Route == route).ToList();
	}

	[Fact]
	public void HeaderShowsThePlayerAndStartsTheStarterSaleOnTheMap()
	{
		Boot();
		var data = SaveData.instance.data;
		data.stageStars = Enumerable.Repeat(3, 9).ToList();
		data.user_id = 4;
		data.chancePoint = 3;
		data.diamondPoint = 120;
		data.coinNum = 3400;
		data.catCapacityCurrent = 6;
		CageManager.catNum = 2;
		DiamondShop.ABTest_Starter_A = 2;
		DiamondShop.ABTest_Starter_B = 3;
		server.Data["saleProductInfo"]["sale_flag"] = 1;
		Header header = null;
		Load("StageSelect000", () => header = NewHeader());
		data.addChanceTimer = 125.5f;
		EngineHost.RunFrames(1);

		Assert.Equal("3", header.heartLabel.text);
		Assert.Equal("02:05", header.timerLabel.text);
		Assert.Equal("120", header.diamondNum.text);
		Assert.Equal("3400", header.coinNum.text);
		Assert.Equal("2/6", header.catNum.text);
		Assert.Equal("0/3", header.dressUpNum.text);
		// Diamonds just spent count down on the dummy label, one a frame.
		header.diamondDummy = 3;
		EngineHost.RunFrames(2);
		Assert.False(header.diamondNum.gameObject.activeSelf);
		Assert.Equal("118", header.diamondNumDummy.text);
		// The server's diamond sale shows its badge; its animation waits for the starter sale to end.
		Assert.True(EngineHost.RunUntil(() => header.saleSprite.gameObject.activeSelf, 600));
		Assert.False(header.saleAnimation.activeSelf);
		// The starter sale starts: a day's timer, an even user's pattern A, the group sent to the server.
		Assert.Equal(1, data.itemPack);
		Assert.StartsWith("23:59:", header.saleTimerLabel.text);
		Assert.Equal(LocalizationCustom.Get("738") + header.saleTimerLabel.text + LocalizationCustom.Get("739"), header.saleTimerLabel2[0].text);
		Assert.True(header.saleButton.activeSelf);
		Assert.Equal(new[] { false, false, true, false }, header.saleTestList.Select(s => s.activeSelf));
		Assert.True(EngineHost.RunUntil(() => Sent("history/insertUserAction_2").Count == 1, 600));
		Assert.Equal("502", Sent("history/insertUserAction_2")[0].Form["action_category"]);
		Assert.Equal(Global.deviceId, Sent("history/insertUserAction_2")[0].Form["device_id"]);

		// Saved at once: a restart finds the sale running.
		Restart();
		EngineHost.PersistentDataPath = dataPath;
		Boot();
		Assert.Equal(1, SaveData.instance.data.itemPack);
		Assert.True(SaveData.instance.data.firstPlayTimer > 86000f);
	}

	[Fact]
	public void HeaderButtonsOpenTheirWindowsHideTheHeaderAndSwitchTheWorld()
	{
		Boot();
		SaveData.instance.data.stageStars = new List<int> { 3 };
		Header header = null;
		Load("StageSelect000", () => header = NewHeader());
		EngineHost.RunFrames(1);

		header.SendMessage("OpenLifePointBuyWindow");
		var buyWindow = header.lifePointBuyButton.buyDiamondWindow;
		Assert.True(buyWindow.window.openFlag);
		Assert.Equal("x5", buyWindow.addNumLabel.text);
		header.SendMessage("OpenShopWindow");
		Assert.True(header.shopWindow.openFlag);
		header.SendMessage("OpenCoinShopWindow");
		Assert.True(header.coinShopWindow.openFlag);
		header.SendMessage("OpenDressUpWindow");
		Assert.True(header.dressUpWindow.openFlag);
		header.SendMessage("OpenFurnitureShopWindow");
		Assert.True(header.furnitureShopWindow.openFlag);
		Assert.True(header.furnitureHelpObject.activeSelf);
		Assert.Equal(DiamondShop.TapjoyAndCARewardList[3].show, header.furnitureShopTapJoyObject.activeSelf);
		// The diamond shop opens once the shop's products are loaded.
		header.SendMessage("OpenDiamondShopWindow");
		Assert.True(EngineHost.RunUntil(() => header.diamondShopWindow.window.openFlag, 600));

		// Hiding the header is kept.
		header.SendMessage("SetHideHeaderObject");
		Assert.False(header.hideHeaderObjectList[0].activeSelf);
		Assert.True(Header.HideHeaderFlag);
		header.SendMessage("SetHideHeaderObject");
		Assert.True(header.hideHeaderObjectList[0].activeSelf);
		Assert.False(Header.HideHeaderFlag);

		// The difficult world and back; its finger hint is done with.
		Assert.True(FingerPrefs.GetFingerPrefsKey(FingerPrefs.FingerType.Difficlt));
		header.SendMessage("SetDifficultWorld");
		Assert.Equal(WorldManager.Mode.Difficult, WorldManager.worldMode);
		Assert.False(FingerPrefs.GetFingerPrefsKey(FingerPrefs.FingerType.Difficlt));
		header.SendMessage("SetDifficultWorld");
		Assert.Equal(WorldManager.Mode.Normal, WorldManager.worldMode);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void LifeShowsItsTimerUntilFullAndTheFreeTimeWhileItRuns()
	{
		Boot();
		var data = SaveData.instance.data;
		Header header = null;
		Load("StageSelect000", () => header = NewHeader());
		EngineHost.RunFrames(1);
		Assert.Equal("5", header.heartLabel.text);
		Assert.Equal("FULL", header.timerLabel.text);

		// mm:ss with no hour part; a heart still flying to the bar is not counted yet.
		data.chancePoint = 2;
		data.addChanceTimer = 6000.5f;
		Heart.HeartAnimeNum = 1;
		EngineHost.RunFrames(1);
		Assert.Equal("1", header.heartLabel.text);
		Assert.Equal("100:00", header.timerLabel.text);
		Heart.HeartAnimeNum = 0;

		// The timer brings a heart back when it ends, and starts again.
		data.addChanceTimer = 0.02f;
		EngineHost.RunFrames(3);
		Assert.Equal("3", header.heartLabel.text);
		Assert.Equal("29:59", header.timerLabel.text);

		data.chancePoint = 0;
		EngineHost.RunFrames(1);
		Assert.Equal("0", header.heartLabel.text);

		// Free play time: only its timer shows.
		data.stageFreeTimer = 90.5f;
		EngineHost.RunFrames(1);
		Assert.Equal("01:30", header.timerLabel.text);
		Assert.Equal("", header.heartLabel.text);
	}

	[Fact]
	public void ButtonsFollowTheSceneTheWorldAndTheVisit()
	{
		Boot();
		var data = SaveData.instance.data;
		data.stageStars = new List<int> { 3 };
		data.cageStartFlag = true;
		data.loginTotal = 5;
		Header header = null;
		Load("StageSelect000", () => header = NewHeader());
		EngineHost.RunFrames(1);
		// The map: the events, the difficult world, the way to the cage; no furniture shop.
		Assert.True(header.eventButton.activeSelf);
		Assert.True(header.weeklyEventButton.activeSelf);
		Assert.True(header.battleEventButton.activeSelf);
		Assert.True(header.circleRotation.gameObject.activeSelf);
		Assert.True(Get<GameObject>(header, "difficultButton").activeSelf);
		Assert.False(header.eventMapBackButton.activeSelf);
		Assert.False(header.furnitureShopButton.activeSelf);
		Assert.False(header.catHousePanel.activeSelf);
		Assert.True(header.lifePointBuyButton.gameObject.activeSelf);
		Assert.True(header.sceneMoveButton.activeSelf);
		Assert.Equal("Cage", header.SceneMoveButtonMessage.nextSceneName);
		Assert.Equal("StageSelect_Cage", header.sceneMoveAnalyticsButton.label);

		// The cage: the furniture shop with the coin button in its window, no life purchase, back to the map.
		Load("Cage", () => header = NewHeader());
		EngineHost.RunFrames(1);
		Assert.False(header.eventButton.activeSelf);
		Assert.False(Get<GameObject>(header, "difficultButton").activeSelf);
		Assert.True(header.furnitureShopButton.activeSelf);
		Assert.True(header.catHousePanel.activeSelf);
		Assert.True(header.coinButton.transform.parent == header.furnitureShopWindow.window.transform);
		Assert.Equal(header.coinButtonPos, header.coinButton.transform.localPosition);
		Assert.False(header.lifePointBuyButton.gameObject.activeSelf);
		Assert.Equal("StageSelect000", header.SceneMoveButtonMessage.nextSceneName);
		Assert.Equal(Color.white, header.visitButton.color);
		Assert.True(header.visitButtonColider.enabled);

		// The event world's map: only the way back, and the wheel pinned to the difficult button.
		WorldManager.worldMode = WorldManager.Mode.Event1;
		Load("StageSelect000", () => header = NewHeader());
		EngineHost.RunFrames(1);
		Assert.True(header.eventMapBackButton.activeSelf);
		Assert.False(header.eventButton.activeSelf);
		Assert.False(header.circleRotation.gameObject.activeSelf);
		Assert.True(header.circleRotation.onlyMode);
		Assert.Equal(1, header.circleRotation.onlyIndex);
		WorldManager.worldMode = WorldManager.Mode.Normal;

		// No stage cleared yet: no events and no way to the cage.
		data.stageStars = new List<int>();
		data.cageStartFlag = false;
		Load("StageSelect000", () => header = NewHeader());
		EngineHost.RunFrames(1);
		Assert.False(header.eventButton.activeSelf);
		Assert.False(header.sceneMoveButton.activeSelf);
		Assert.False(Get<GameObject>(header, "difficultButton").activeSelf);

		// Visiting a friend's cage: the way home, and the header turns itself off.
		data.stageStars = new List<int> { 3 };
		VisitManager.VisitMode = true;
		Load("Cage", () => header = NewHeader());
		EngineHost.RunFrames(1);
		Assert.True(header.visitReturnButton.activeSelf);
		Assert.Equal(Color.gray, header.visitButton.color);
		Assert.False(header.gameObject.activeSelf);
	}

	[Fact]
	public void CheckLevelStopsOnlyNewPlayersBelowTheLevel()
	{
		Boot();
		var data = SaveData.instance.data;
		Header header = null;
		Load("StageSelect000", () => header = NewHeader());
		EngineHost.RunFrames(1);
		var shortage = Get<MessageWindow>(header, "levelShortageWindow");
		data.newUser = 1;
		data.level = 4;

		Assert.True(header.CheckLevel(4));
		Assert.False(header.CheckLevel(5, false));
		Assert.False(shortage.openFlag);
		// By name, as a button sends it: the window says which level is needed.
		header.SendMessage("CheckLevel", "12");
		Assert.True(shortage.openFlag);
		Assert.Equal(LocalizationCustom.Get("340") + "12\n" + LocalizationCustom.Get("341"), shortage.text);
		// The level lock of the difficult world follows the same rule, at level 11.
		Assert.True(Get<GameObject>(header, "difficultButtonLevelLockSprite").activeSelf);

		// A player from before levels existed is never stopped.
		data.newUser = 0;
		Assert.True(header.CheckLevel(50));
	}

	[Fact]
	public void StarterSaleStartsOnceOnTheMapByUserIdParityAndEndsWithItsTimer()
	{
		Boot();
		var data = SaveData.instance.data;
		data.user_id = 7;
		DiamondShop.ABTest_Starter_A = 2;
		DiamondShop.ABTest_Starter_B = 3;
		Header header = null;

		// Too few stages cleared, or the cage: no sale.
		data.stageStars = Enumerable.Repeat(3, 8).ToList();
		Load("StageSelect000", () => header = NewHeader());
		EngineHost.RunFrames(1);
		data.stageStars = Enumerable.Repeat(3, 9).ToList();
		Load("Cage", () => header = NewHeader());
		EngineHost.RunFrames(1);
		Assert.Equal(0, data.itemPack);
		Assert.False(header.saleButton.activeSelf);

		// On the map: an odd user gets pattern B.
		Load("StageSelect000", () => header = NewHeader());
		EngineHost.RunFrames(1);
		Assert.True(EngineHost.RunUntil(() => Sent("history/insertUserAction_2").Count == 1, 600));
		Assert.Equal("503", Sent("history/insertUserAction_2")[0].Form["action_category"]);
		Assert.Equal(new[] { false, false, false, true }, header.saleTestList.Select(s => s.activeSelf));

		// When the timer ends, the sale window closes and its button goes.
		header.saleWindow.Open();
		data.firstPlayTimer = 0.01f;
		EngineHost.RunFrames(20);
		Assert.False(header.saleWindow.openFlag);
		Assert.False(header.saleButton.activeSelf);

		// Once only.
		Load("StageSelect000", () => header = NewHeader());
		EngineHost.RunFrames(30);
		Assert.Single(Sent("history/insertUserAction_2"));
		Assert.Equal(0f, data.firstPlayTimer);
	}

	[Fact]
	public void NoLifePromptOpensOnceWhenLivesRunOutAndSellsLives()
	{
		Boot();
		Assert.True(EngineHost.RunUntil(() => MainManager.instance.GetAdFlag(22) != null, 600));
		SaveData.instance.data.chancePoint = 0;
		NoLifeWindow prompt = null;
		Random.InitState(1);    // rolls 24, under the ad's 30%
		Load("StageSelect000", () => prompt = NewNoLifeWindow());
		EngineHost.RunFrames(1);
		Assert.True(prompt.noLifeWindow.openFlag);
		Assert.True(NoLifeWindow.NoLifeFlag);
		Assert.Equal("ライフが回復するまでの\nひまつぶしに", prompt.titleLabel.text);
		Assert.True(prompt.moreObject.activeSelf);
		Assert.Equal(MainManager.instance.GetTweetButtonLabel(), prompt.tweetButtonLabel.text);

		// Its life button opens the life purchase.
		prompt.SendMessage("Life");
		Assert.True(prompt.lifePointBuyButton.buyDiamondWindow.window.openFlag);
		Assert.False(prompt.adIcon.activeSelf);

		// Once only: out of lives again after a restart, it stays shut.
		Restart();
		EngineHost.PersistentDataPath = dataPath;
		Boot();
		Assert.True(EngineHost.RunUntil(() => MainManager.instance.GetAdFlag(22) != null, 600));
		SaveData.instance.data.chancePoint = 0;
		Random.InitState(1);
		Load("StageSelect000", () => prompt = NewNoLifeWindow());
		EngineHost.RunFrames(1);
		Assert.False(prompt.noLifeWindow.openFlag);
	}

	[Fact]
	public void NoLifePromptNeedsNoLivesTheAdPlaceAndALowRoll()
	{
		// The ad place turned off on the server.
		server.Data["adStatus"][1]["flag"] = 0;
		Boot();
		Assert.True(EngineHost.RunUntil(() => MainManager.instance.GetAdFlag(1) != null, 600));
		SaveData.instance.data.chancePoint = 0;
		NoLifeWindow prompt = null;
		Random.InitState(1);
		Load("StageSelect000", () => prompt = NewNoLifeWindow());
		EngineHost.RunFrames(1);
		Assert.False(prompt.noLifeWindow.openFlag);

		server.Data["adStatus"][1]["flag"] = 1;
		Restart();
		EngineHost.PersistentDataPath = dataPath;
		Boot();
		Assert.True(EngineHost.RunUntil(() => MainManager.instance.GetAdFlag(22) != null, 600));
		// A life left.
		SaveData.instance.data.chancePoint = 1;
		Random.InitState(1);
		Load("StageSelect000", () => prompt = NewNoLifeWindow());
		EngineHost.RunFrames(1);
		Assert.False(prompt.noLifeWindow.openFlag);
		// A roll of 77, over the ad's 30%.
		SaveData.instance.data.chancePoint = 0;
		Random.InitState(2);
		Load("StageSelect000", () => prompt = NewNoLifeWindow());
		EngineHost.RunFrames(1);
		Assert.False(prompt.noLifeWindow.openFlag);
		Assert.False(NoLifeWindow.NoLifeFlag);
	}
}
