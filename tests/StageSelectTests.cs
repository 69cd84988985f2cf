/*
 * Tests that drive the stage select and its map scenes through the engine host: from the title's
 * mode select, through a direct load with the next-stage show, through the mode buttons, and with
 * every stage cleared. The constructor's Register resets the static state the game keeps between
 * scenes, then registers builders for the title, the stage select, two map scenes and four
 * icon-page prefabs. A test builds the first scene, adds sound clips and waits for the title. It
 * then adds cleared-stage stars to SaveData and either sends FacebookLoginFinish to the mode
 * select or loads "StageSelect000". WaitForStageSelect then waits for two new scene loads and a
 * hidden loading overlay. The builders wire every field, some of them private ones set through
 * reflection, before setting the root active.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Cross.Android.Analytics;
using UnityEngine;
using Xunit;

/// <summary>
/// The stage select ("StageSelect000") and its map ("StageMap1", "StageMapDifficult1"), as the host
/// builds them, entered from the title's mode select. The scene builders here are used by ReadyWindowTests too.
/// </summary>
public class StageSelectTests : TestHost
{

	/// <summary>
	/// xUnit makes a new instance for each test method, so this constructor runs once per test and
	/// each test starts from the same reset statics and registrations.
	/// </summary>
	public StageSelectTests()
	{
		Register();
	}

	[Fact]
	public void ModeSelectOpensTheMapOnTheNextStage()
	{
		// 30 stages cleared: stage 31 is next, on the second page of 25.
		var stars = Enumerable.Range(0, 30).Select(i => i % 3 + 1).ToList();
		// Sounds must run after the first scene is built, because it appends to
		// MainManager.instance's lists.
		Example.FirstScene.Build();
		Sounds();
		Assert.True(EngineHost.RunUntil(() => EngineHost.ActiveScene == "Title", 600));
		// Stars are added only once the title is active, just before the stage select reads them.
		SaveData.instance.data.stageStars.AddRange(stars);
		var mode = Object.FindObjectOfType<ModeSelectManager>();
		// After 11 frames in all the window is still closed, and after 14 it is open, which pins
		// the open to frames 12 to 14.
		EngineHost.RunFrames(1);
		Assert.False(mode.window.gameObject.activeSelf);
		// The mode window opens after 0.2 s.
		EngineHost.RunFrames(10);
		Assert.False(mode.window.openFlag);
		EngineHost.RunFrames(3);
		Assert.True(mode.window.openFlag);
		Assert.True(EngineHost.RunUntil(() => !SceneManager2.instance.loading.activeSelf, 600));

		// The count is taken before the message, so WaitForStageSelect can wait for exactly two
		// scenes past it.
		int loads = EngineHost.LoadedScenes.Count;
		mode.SendMessage("FacebookLoginFinish");
		var select = WaitForStageSelect(loads);
		var map = Object.FindObjectOfType<StageMapManager>();
		var icons = map.stageIconManager.stageIconList;

		// The stage select and its map load in that order, and nothing else loads.
		Assert.Equal(new[] { "StageSelect000", "StageMap1" }, EngineHost.LoadedScenes.Skip(loads));
		// 30 cleared stages make 31 the next stage, in world 0.
		Assert.Equal(31, WorldManager.GetStageNumber());
		Assert.Equal(0, WorldManager.GetWorldNumber());
		Assert.False(select.prevWorldButton.activeSelf);
		Assert.False(select.nextWorldButton.activeSelf);
		// With i % 3 + 1 over 0..29 the stars run 1, 2, 3 ten times, so the label must read 60.
		Assert.Equal(stars.Sum().ToString(), select.stageStarNum.text);
		// The normal mode's cloud sprite; the difficult and event maps expect "object_1_2" and
		// "object_1_3" in the mode test.
		Assert.Equal("object_1", Object.FindObjectOfType<StageSelectObjects>().cloud1.spriteName);

		// Pages from the one holding stage 31; the page past the reached one is hidden.
		Assert.Equal(new[] { "map_2", "map_3", "map_4" }, map.stageSelectMapBgList.Select(p => p.sprite.spriteName));
		// Stage 31 falls on the second page of 25 stages (26..50), so the three page objects show
		// map_2 to map_4, stacked 800 units apart.
		Assert.Equal(new[] { 800f, 1600f, 2400f }, map.stageSelectMapBgList.Select(p => p.transform.localPosition.y));
		// map_3 (stages 51..75) stays shown and map_4 (stages 76..100) is hidden.
		Assert.Equal(new[] { true, true, false }, map.stageSelectMapBgList.Select(p => p.gameObject.activeSelf));

		// Icons of stages 26..100 from the prefabs Stage2..Stage4, numbered in order; stage 1..25 not made.
		Assert.Equal(100, icons.Count);
		// The first page's slots stay null, because that page is not built.
		Assert.All(icons.Take(25), i => Assert.Null(i));
		// Icons are numbered 26 to 100 without gaps, from the prefabs Stage2, Stage3 and Stage4 in
		// turn.
		Assert.Equal(Enumerable.Range(26, 75), icons.Skip(25).Select(i => i.stageIndex));
		for (int stage = 26; stage <= 30; stage++)
		{
			// Stage n sits at index n - 1, and it shows as many active stars as its saved count.
			Assert.Equal(stars[stage - 1], icons[stage - 1].stars.Count(s => s.gameObject.activeSelf));
			Assert.True(icons[stage - 1].sprite.gameObject.activeSelf);
		}
		// Stage 31, at index 30, is open but has no stars yet.
		Assert.False(icons[30].lockIcon.gameObject.activeSelf);
		Assert.Equal(0, icons[30].stars.Count(s => s.gameObject.activeSelf));
		// Stage 32 is the first locked one.
		Assert.True(icons[31].lockIcon.gameObject.activeSelf);
		// The pack of stages 76..100 is past the reach (page 2) and hidden.
		Assert.True(icons[50].transform.parent.gameObject.activeSelf);
		Assert.False(icons[75].transform.parent.gameObject.activeSelf);

		// The camera is on stage 31's icon, in the map's units.
		Assert.Same(icons[30], select.targetStageIcon);
		// The 0.6 matches the scale BuildMap gives "StageIcons", so the icon's place within its
		// pack and the pack's place are scaled into the map's units; the check allows two decimal
		// places.
		float y = (icons[30].transform.localPosition.y + icons[30].transform.parent.localPosition.y) * 0.6f;
		Assert.Equal(y, map.touchMove.camera.transform.localPosition.y, 2);
		Assert.Contains("StageMap1", AnalyticsManager.ScreenViews);
		Assert.Contains("BgmMap", EngineHost.PlayedSounds);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void NextStageShowEndsInTheReadyWindowWithTheNewItem()
	{
		// Stage 6 was just cleared for the first time: the stage back asks for stage 7's show.
		StartGame();
		// Six stages are cleared, so stage 7 is the newly reached one.
		SaveData.instance.data.stageStars.AddRange(new[] { 3, 3, 3, 2, 2, 1 });
		// The stage number and the show request are set before the load, so the stage select sees
		// them when it starts.
		WorldManager.SetStageNumber(7);
		StageMapManager.SetNextStageMotion();
		int loads = EngineHost.LoadedScenes.Count;
		SceneManager2.instance.Load("StageSelect000");
		var select = WaitForStageSelect(loads);
		// Index 6 is stage 7's icon.
		var icon = Object.FindObjectOfType<StageMapManager>().stageIconManager.stageIconList[6];

		// The lock spins and shrinks over the hidden art, then the art bounces back.
		Assert.True(icon.lockIcon.gameObject.activeSelf);
		Assert.False(icon.sprite.gameObject.activeSelf);
		Assert.True(select.animeFilter.activeSelf);
		// The request flag is already false right after the load, before the show has finished.
		Assert.False(StageMapManager.autoNextStageOpen);
		// Within 120 frames the art reappears, and the particle and the "StageOpen" sound come
		// with it.
		Assert.True(EngineHost.RunUntil(() => icon.sprite.gameObject.activeSelf, 120));
		Assert.True(Object.FindObjectOfType<StageMapManager>().stageParticle.isPlaying);
		Assert.Contains("StageOpen", EngineHost.PlayedSounds);
		// The ready window then opens within another 180 frames, by which time the art is back at
		// unit scale and the filter is gone.
		Assert.True(EngineHost.RunUntil(() => select.readyWindow.openFlag, 180));
		Assert.Equal(Vector3.one, icon.sprite.transform.localScale);
		Assert.False(select.animeFilter.activeSelf);

		// Stage 7 unlocks the bomb: one is given and chosen for the stage.
		Assert.True(select.unlockManager.unlockWindow.openFlag);
		Assert.Equal(1, SaveData.instance.data.bombPoint);
		// stageNumLabel is read through reflection with Label.
		Assert.Equal("Stage:7", Label(select, "stageNumLabel").text);
		Assert.True(select.bombBlock.checkSprite.gameObject.activeSelf);
		// The bomb is queued as a start block, while ItemDefaultUseNo keeps the Total that
		// Register set.
		Assert.Equal(new[] { BlockManager.Type.Bomb }, BlockManager.startCreateBlocks);
		Assert.Equal(BlockManager.Type.Total, StageSelectManager.ItemDefaultUseNo);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ModeButtonsSwitchTheMapAndItsStars()
	{
		// 30 normal stages with 2 stars each make 31 the next normal stage.
		var select = Enter(Enumerable.Repeat(2, 30).ToList());
		// Two difficult stages cleared (3 + 1 = 4 stars), so difficult stage 3 is next.
		SaveData.instance.stageStarsData.difficult.AddRange(new[] { 3, 1 });
		// The player looks at stage 12 on the normal map.
		select.SendMessage("SetCameraTargetIcon", "12");

		// The difficult button: its own stars and stage, the difficult map and colours.
		int loads = EngineHost.LoadedScenes.Count;
		// The button is found by its first message's method name; OnClick sends SetDifficultWorld
		// to the stage select root and reloads "StageSelect000".
		ModeButton("SetDifficultWorld").SendMessage("OnClick");
		// The filter goes up at once, on the click itself.
		Assert.True(select.animeFilter.activeSelf);
		EngineHost.RunFrames(1);
		// One frame later the next-world button has no BoxCollider any more.
		Assert.Null(select.nextWorldButton.GetComponent<BoxCollider>());
		select = WaitForStageSelect(loads);
		var map = Object.FindObjectOfType<StageMapManager>();
		Assert.Equal("StageMapDifficult1", EngineHost.LoadedScenes.Last());
		Assert.Equal(WorldManager.Mode.Difficult, WorldManager.worldMode);
		// Difficult stage 3 sits at index 2, and index 3 (stage 4) is locked.
		Assert.Equal(3, WorldManager.GetStageNumber());
		Assert.Same(map.stageIconManager.stageIconList[2], select.targetStageIcon);
		Assert.Equal(3, map.stageIconManager.stageIconList[0].stars.Count(s => s.gameObject.activeSelf));
		Assert.True(map.stageIconManager.stageIconList[3].lockIcon.gameObject.activeSelf);
		Assert.Equal("bg_d_1", map.stageSelectMapBgList[0].sprite.spriteName);
		Assert.Equal("object_1_2", Object.FindObjectOfType<StageSelectObjects>().cloud1.spriteName);
		Assert.Equal(Color.magenta, select.rankingStarSprite.color);
		// The star label shows the difficult total, 3 + 1.
		Assert.Equal("4", select.stageStarNum.text);

		// Back to normal: the first visit's target again, the next stage.
		loads = EngineHost.LoadedScenes.Count;
		// The same button again, now leading back from the difficult map to the normal one.
		ModeButton("SetDifficultWorld").SendMessage("OnClick");
		select = WaitForStageSelect(loads);
		Assert.Equal("StageMap1", EngineHost.LoadedScenes.Last());
		Assert.Equal(31, WorldManager.GetStageNumber());

		// The event world has no map of its own: the old map.
		loads = EngineHost.LoadedScenes.Count;
		// The event button loads the stage select again, and the map it brings is "StageMapOld".
		ModeButton("SetEvent1World").SendMessage("OnClick");
		select = WaitForStageSelect(loads);
		Assert.Equal("StageMapOld", EngineHost.LoadedScenes.Last());
		Assert.Equal("object_1_3", Object.FindObjectOfType<StageSelectObjects>().cloud1.spriteName);
		Assert.Equal(Color.green, select.rankingStarSprite.color);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AllStagesClearedKeepTheMapOnItsLastPage()
	{
		// All 100 stages are cleared with 3 stars each.
		var select = Enter(Enumerable.Repeat(3, 100).ToList());
		var map = Object.FindObjectOfType<StageMapManager>();
		var icons = map.stageIconManager.stageIconList;

		// Stage 101 does not exist: the last stage's icon is the target, and the last three pages show.
		Assert.Equal(0, WorldManager.GetWorldNumber());
		// With no stage 101, the target is stage 100's icon, at index 99.
		Assert.Same(icons[99], select.targetStageIcon);
		Assert.Equal(new[] { "map_2", "map_3", "map_4" }, map.stageSelectMapBgList.Select(p => p.sprite.spriteName));
		Assert.All(map.stageSelectMapBgList, p => Assert.True(p.gameObject.activeSelf));
		// Every built pack, stages 26 to 100, is active.
		Assert.All(icons.Skip(25), i => Assert.True(i.transform.parent.gameObject.activeSelf));
		// The camera stops under the cloud above the last page.
		Assert.Equal(3 * 800f + map.cloudSprite.height - 7f, map.touchMove.camera.transform.localPosition.y, 2);
		// The cloud itself sits at 2400 + 400 - 7 = 2793.
		Assert.Equal(3 * 800f + 400f - 7f, map.cloudSprite.transform.localPosition.y, 2);
		Assert.Empty(EngineHost.Exceptions);
	}

	// ---- the scenes as the host builds them ----

	/// <summary>The static state a new process would have, and the scene builders and icon prefabs.</summary>
	internal static void Register()
	{
		// Each mode's world number is reset while that mode is current, and Normal is set last, so
		// every test begins in Normal mode.
		WorldManager.worldMode = WorldManager.Mode.Difficult;
		WorldManager.SetWorldNumber(-1);
		WorldManager.worldMode = WorldManager.Mode.Normal;
		WorldManager.SetWorldNumber(-1);
		StageData.stageNumber = 1;
		DifficultStageData.stageNumber = 1;
		Event1StageData.stageNumber = 1;
		StageData.EndlessEventFlag = false;
		// The three first-visit flags are true again, so each mode's first visit of a test behaves
		// as a first visit.
		StageSelectManager.firstFlag = true;
		StageSelectManager.eventFirstFlag = true;
		StageSelectManager.difficultFirstFlag = true;
		StageSelectManager.ReadyWindowStartOpen = false;
		// Total is the reset value the ready-window test expects to still find after the bomb is
		// chosen.
		StageSelectManager.ItemDefaultUseNo = BlockManager.Type.Total;
		StageMapManager.autoNextStageOpen = false;
		StageModeManager.CreateFlag = false;
		StageModeManager.stageTreasureItem = null;
		BlockManager.startCreateBlocks.Clear();
		SaveData.StageFreePlay = false;
		DiamondShop.DifficultStageFree = false;
		CatManager.StrokeNum = -1;
		// The recorded analytics and Tapjoy events are cleared, so Contains checks only see what
		// this test caused.
		TapjoyUnity.Tapjoy.TrackedEvents.Clear();
		AnalyticsManager.ScreenViews.Clear();

		EngineHost.RegisterScene("Title", BuildTitle);
		EngineHost.RegisterScene("StageSelect000", BuildStageSelect);
		// The normal map gets 4 map numbers and 3 pages, the difficult map 1 and 1.
		EngineHost.RegisterScene("StageMap1", () => BuildMap(4, 3));
		EngineHost.RegisterScene("StageMapDifficult1", () => BuildMap(1, 1));
		for (int n = 1; n <= 4; n++)
		{
			// Prefabs "Stage1" to "Stage4", one page of 25 icons each.
			EngineHost.RegisterPrefab("Stage" + n, IconPack("Stage" + n));
		}
	}

	/// <summary>The first scene, the title, then the stage select with these stars cleared.</summary>
	internal static StageSelectManager Enter(List<int> stars)
	{
		// The stars are added after the title has faded in, and the count is taken before the
		// message, for WaitForStageSelect.
		StartGame();
		SaveData.instance.data.stageStars.AddRange(stars);
		int loads = EngineHost.LoadedScenes.Count;
		Object.FindObjectOfType<ModeSelectManager>().SendMessage("FacebookLoginFinish");
		return WaitForStageSelect(loads);
	}

	/// <summary>The first scene, with a clip for each sound and music, until the title has faded in.</summary>
	static void StartGame()
	{
		Example.FirstScene.Build();
		Sounds();
		// The wait needs both the title active and the loading overlay hidden, up to 600 frames.
		Assert.True(EngineHost.RunUntil(() => EngineHost.ActiveScene == "Title" && !SceneManager2.instance.loading.activeSelf, 600));
	}

	static void Sounds()
	{
		// One clip is appended per enum value, in the order Enum.GetValues gives, and each is
		// named after its value; 4410 samples at 44100 Hz mono make 0.1 s.
		foreach (MainManager.SoundType type in System.Enum.GetValues(typeof(MainManager.SoundType)))
		{
			MainManager.instance.soundList.Add(AudioClip.Create(type.ToString(), 4410, 1, 44100, false));
		}
		foreach (MainManager.BgmType type in System.Enum.GetValues(typeof(MainManager.BgmType)))
		{
			MainManager.instance.bgmList.Add(AudioClip.Create(type.ToString(), 4410, 1, 44100, false));
		}
	}

	/// <summary>Frames until the stage select and its map have loaded and started.</summary>
	internal static StageSelectManager WaitForStageSelect(int loadsBefore)
	{
		// Two loads, the stage select and its map, and a hidden overlay within 600 frames, or the
		// test fails.
		Assert.True(EngineHost.RunUntil(() => EngineHost.LoadedScenes.Count >= loadsBefore + 2 && !SceneManager2.instance.loading.activeSelf, 600));
		return Object.FindObjectOfType<StageSelectManager>();
	}

	internal static UILabel Label(StageSelectManager select, string field)
	{
		return (UILabel)Get(select, field);
	}

	internal static object Get(object target, string field)
	{
		// Public and non-public instance fields of the runtime type are reached; a misspelt name
		// gives null from GetField and a NullReferenceException here.
		return target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
	}

	static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
	}

	static TouchMessage ModeButton(string method)
	{
		// First throws if no TouchMessage in the scene sends that method first.
		return Object.FindObjectsOfType<TouchMessage>().First(t => t.sendObjects[0].methodName == method);
	}

	static T Add<T>(string name, Transform parent) where T : Component
	{
		var go = new GameObject(name);
		// The parent is set through transform.parent, so the new object hangs under the given
		// transform.
		go.transform.parent = parent;
		return go.AddComponent<T>();
	}

	static GameObject Child(string name, Transform parent)
	{
		var go = new GameObject(name);
		go.transform.parent = parent;
		return go;
	}

	static MessageWindow Window(string name, Transform parent)
	{
		var window = Add<MessageWindow>(name, parent);
		// Every window gets a "Text" label as its textMesh.
		window.textMesh = Add<UILabel>("Text", window.transform);
		return window;
	}

	static void BuildTitle()
	{
		var root = Inactive("ModeSelect");
		var mode = root.AddComponent<ModeSelectManager>();
		mode.window = Window("ModeWindow", root.transform);
		// The root is set active only after the window is wired.
		root.SetActive(true);
	}

	static void BuildStageSelect()
	{
		var root = Inactive("StageSelectManager");
		var t = root.transform;
		var select = root.AddComponent<StageSelectManager>();
		select.rankingStarSprite = Add<UISprite>("RankingStar", t);
		select.tapJoyObject = Child("TapJoy", t);
		select.playAnalyticsButton = Add<AnalyticsButton>("PlayAnalytics", t);
		select.nextWorldButton = Child("Next", t);
		// Both world buttons get colliders, which the mode test expects to be removed during a
		// switch.
		select.nextWorldButton.AddComponent<BoxCollider>();
		select.prevWorldButton = Child("Prev", t);
		select.prevWorldButton.AddComponent<BoxCollider>();
		select.animeFilter = Child("AnimeFilter", t);
		// The filter starts hidden; the show and the mode switch are checked by it turning on.
		select.animeFilter.SetActive(false);
		select.stageStarNum = Add<UILabel>("StageStarNum", t);
		select.itemHelpLabel = Add<UILabel>("ItemHelp", t);
		select.playButton = Child("Play", t);
		select.playButtonCollider = select.playButton.AddComponent<BoxCollider>();
		select.playEventButton = Child("PlayEvent", t);
		select.weekly = Child("Weekly", t);

		// The diamond shop, the buy window and its shortage notice.
		select.diamondShopWindow = Add<DiamondShop>("DiamondShop", t);
		select.diamondShopWindow.window = Window("DiamondShopWindow", t);
		select.diamondItemInfoWindow = Add<BuyDiamondWindow>("BuyDiamondWindow", t);
		select.diamondItemInfoWindow.window = Window("BuyWindow", t);
		var buyCheck = Add<BuyCheckWindow>("BuyCheckWindow", t);
		buyCheck.messageWindow = Window("BuyCheckMessage", t);
		select.diamondItemInfoWindow.buyCheckWindow = buyCheck;
		// The same buy-check window is given to the buy window and to the stage select's private
		// field.
		Set(select, "buyCheckWindow", buyCheck);
		select.lifePointBuyButton = Add<BuyDiamondButton>("LifeBuy", t);
		select.lifePointBuyButton.itemType = BuyDiamondButton.ItemType.Life;
		select.lifePointBuyButton.buyDiamondWindow = select.diamondItemInfoWindow;

		// The header: only its diamond reservation is used here (its own work is the header's job).
		var header = Inactive("Header", t);
		// Only the Header component is kept, on an object built under the name "Inactive".
		Set(select, "header", header.AddComponent<Header>());

		var noLife = Add<NoLifeWindow>("NoLife", t);
		noLife.noLifeWindow = Window("NoLifeWindow", t);
		noLife.tapJoyObject = Child("NoLifeTapJoy", noLife.transform);
		noLife.adIcon = Child("AdIcon", noLife.transform);
		noLife.lifePointBuyButton = select.lifePointBuyButton;
		select.noLifeWindow = noLife;

		var unlock = Add<UnlockManager>("Unlock", t);
		unlock.unlockWindow = Window("UnlockWindow", t);
		unlock.atlas = Add<UIAtlas>("Atlas", t);
		unlock.localizeAtlas = unlock.atlas;
		unlock.unlockItemSprite = Add<UISprite>("UnlockItem", unlock.transform);
		unlock.unlockItemSprite.atlas = unlock.atlas;
		unlock.unlockItemName = Add<UILabel>("UnlockName", unlock.transform);
		unlock.unlockPowerText = Add<UILabel>("UnlockPower", unlock.transform);
		unlock.unlockTitleText = Add<UILabel>("UnlockTitle", unlock.transform);
		unlock.okButton = Child("Ok", unlock.transform);
		unlock.strokeButton = Child("Stroke", unlock.transform);
		select.unlockManager = unlock;

		// The ready window: stage, stars, treasure, bird, items.
		select.readyWindow = Window("ReadyWindow", t);
		var ready = select.readyWindow.transform;
		select.readyWindow.endMyFillter = Child("EndMyFillter", ready);
		Set(select, "stageNumLabel", Add<UILabel>("StageNum", ready));
		// Three star sprites for the ready window, set into a private list.
		Set(select, "readyStars", Enumerable.Range(1, 3).Select(i => Add<UISprite>("Star" + i, ready)).ToList());
		// The ready window is the only entry in readyWindowList.
		Set(select, "readyWindowList", new List<GameObject> { select.readyWindow.gameObject });
		select.treasureWindow = Child("Treasure", ready);
		select.treasureSprite = Add<UISprite>("TreasureFrame", select.treasureWindow.transform);
		select.treasureItem = Add<UISprite>("TreasureItem", select.treasureWindow.transform);
		select.treasureNum = Add<UILabel>("TreasureNum", select.treasureWindow.transform);
		select.treasureCheck = Add<UISprite>("TreasureCheck", select.treasureWindow.transform);
		select.descriptionWindow = Child("Description", ready);
		select.descriptionLabel = Add<UILabel>("DescriptionLabel", select.descriptionWindow.transform);
		select.catSprite = Add<UISprite>("Bird", ready);
		select.rainbowBlock = Item("Rainbow", BuyDiamondButton.ItemType.Rainbow, ready, select.diamondItemInfoWindow);
		select.bombBlock = Item("Bomb", BuyDiamondButton.ItemType.Bomb, ready, select.diamondItemInfoWindow);
		select.crossBlock = Item("Cross", BuyDiamondButton.ItemType.Cross, ready, select.diamondItemInfoWindow);
		select.slowBlock = Item("Slow", BuyDiamondButton.ItemType.Slow, ready, select.diamondItemInfoWindow);
		select.movePlus = Item("MovePlus", BuyDiamondButton.ItemType.MovePlus, ready, select.diamondItemInfoWindow);

		// The play lock and its unlock options.
		select.playLock = Child("PlayLock", ready);
		select.buyLockStageButton = select.playLock.AddComponent<BoxCollider>();
		select.playLockWindow = Window("PlayLockWindow", t);
		select.playLockTextWindow = Window("PlayLockText", t);
		select.unlocksuccseccWindow = Window("UnlockSuccess", t);
		var lockWindow = select.playLockWindow.transform;
		select.unlockTitleLabel = Add<UILabel>("UnlockTitle", lockWindow);
		select.unlockBackground = Add<UISprite>("UnlockBackground", lockWindow);
		select.unlockButtonObject = Child("UnlockButton", lockWindow);
		select.unlockBuyObject = Child("UnlockBuy", lockWindow);
		select.unlockDiamondObject = Child("UnlockDiamond", lockWindow);
		select.unlockStarObject = Child("UnlockStar", lockWindow);
		select.unlockTimeObject = Child("UnlockTime", lockWindow);
		select.unlockStrokeObject = Child("UnlockStroke", lockWindow);
		select.unlockFacebookObject = Child("UnlockFacebook", lockWindow);
		// The twelve label names are also the private field names Set fills, so each must match a
		// field exactly.
		foreach (var name in new[] { "unlockTimeTitleLabel", "unlockTimeLabel", "unlockDiamondTitleLabel", "unlockDiamondLabel",
			"unlockStarTitleLabel", "unlockStarLabel", "unlockTicketTitleLabel", "unlockTicketLabel", "unlockFacebookTitleLabel",
			"unlockFacebookLabel", "unlockStrokeTitleLabel", "unlockStrokeLabel" })
		{
			Set(select, name, Add<UILabel>(name, lockWindow));
		}

		// Lives.
		var heartRoot = Child("Heart", t);
		var heart = heartRoot.AddComponent<Heart>();
		// The heart shares the stage select's filter object rather than having its own.
		heart.animeFilter = select.animeFilter;
		heart.heartBase = Add<UISprite>("HeartBase", heartRoot.transform);
		heart.heartFrame = Add<UISprite>("HeartFrame", heartRoot.transform);
		heart.heartFree = Add<UISprite>("HeartFree", heartRoot.transform);
		heart.heartParticle = Add<ParticleSystem>("HeartParticle", heartRoot.transform);
		heart.heartLoopParticle = Add<ParticleSystem>("HeartLoopParticle", heartRoot.transform);
		Set(heart, "buyHeartParticle", Add<ParticleSystem>("BuyHeartParticle", heartRoot.transform));
		select.heart = heart;

		// The world and mode buttons: a message to the stage select, then the scene again.
		foreach (var method in new[] { "SetNextWorld", "SetPrevWorld", "SetDifficultWorld", "SetEvent1World" })
		{
			var button = Add<TouchMessage>(method, t);
			button.sendObjects.Add(new TouchMessage.SendObject { sendObject = root, methodName = method });
			button.nextSceneName = "StageSelect000";
		}

		var objects = Add<StageSelectObjects>("StageSelectObjects", t);
		objects.cloud1 = Add<UISprite>("Cloud1", objects.transform);
		objects.cloud2 = Add<UISprite>("Cloud2", objects.transform);
		// The root becomes active only after every field above is set.
		root.SetActive(true);
	}

	static StageItem Item(string name, BuyDiamondButton.ItemType type, Transform parent, BuyDiamondWindow window)
	{
		var item = Add<StageItem>(name, parent);
		item.itemType = type;
		item.numLabel = Add<UILabel>("Num", item.transform);
		item.itemSprite = Add<UISprite>("Item", item.transform);
		item.lockSprite = Add<UISprite>("Lock", item.transform);
		item.checkSprite = Add<UISprite>("Check", item.transform);
		// The check starts hidden; the ready-window test expects the bomb's check to be shown once
		// the bomb is chosen.
		item.checkSprite.gameObject.SetActive(false);
		item.buyButton = Add<BuyDiamondButton>("Buy", item.transform);
		// The buy button takes the item's type and the shared buy window.
		item.buyButton.itemType = type;
		item.buyButton.buyDiamondWindow = window;
		return item;
	}

	/// <summary>A map scene: pages of 800 units, the icon pages made from the prefabs, the camera.</summary>
	static void BuildMap(int mapNum, int pages)
	{
		var root = Inactive("StageMap");
		var t = root.transform;
		var map = root.AddComponent<StageMapManager>();
		map.mapNum = mapNum;
		var bgParent = Child("Bg", t);
		for (int i = 0; i < pages; i++)
		{
			var page = Add<StageSelectMapBg>("Page" + i, bgParent.transform);
			page.sprite = page.gameObject.AddComponent<UISprite>();
			// Each page is 640 by 800, the 800-unit page step the map tests check.
			page.sprite.SetDimensions(640, 800);
			map.stageSelectMapBgList.Add(page);
		}
		var camera = Child("MapCamera", t);
		map.bgCamera = camera.AddComponent<UICamera>();
		map.draggableCamera = camera.AddComponent<UIDraggableCamera>();
		map.touchMove = camera.AddComponent<TouchMove>();
		map.touchMove.camera = camera.AddComponent<Camera>();
		map.touchMove.background = Child("MapArea", t);
		// The drag area is scaled to 480 by 8000.
		map.touchMove.background.transform.localScale = new Vector3(480, 8000, 1);
		var manager = Child("StageIcons", t);
		// This 0.6 scale is the factor the first test multiplies into the camera target.
		manager.transform.localScale = Vector3.one * 0.6f;
		map.stageIconManager = manager.AddComponent<StageIconManager>();
		map.stageParticle = Add<ParticleSystem>("StageParticle", t);
		// The particle neither starts nor loops by itself, so isPlaying in the show test comes
		// from the show.
		map.stageParticle.playOnAwake = false;
		map.stageParticle.loop = false;
		map.stageIconCreaterBase = Inactive("IconCreater", t).AddComponent<StageIconCreater>();
		map.underSprite = Add<UISprite>("Under", t);
		map.underSprite.SetDimensions(640, 200);
		map.cloudSprite = Add<UISprite>("Cloud", t);
		map.cloudSprite.SetDimensions(640, 300);
		// One null prefab slot and one null parent slot per map number: 4 each for "StageMap1" and
		// 1 each for the difficult map.
		for (int i = 0; i < mapNum; i++)
		{
			map.stageIconPrefabList.Add(null);
			map.stageIconParentList.Add(null);
		}
		root.SetActive(true);
	}

	/// <summary>A prefab of one map page: 25 stage icons from the bottom up. Stage 11's icon holds a treasure.</summary>
	static GameObject IconPack(string name)
	{
		var root = new GameObject(name);
		var pack = root.AddComponent<StageIconPack>();
		for (int i = 0; i < 25; i++)
		{
			var icon = Add<StageIcon>("Icon" + i, root.transform);
			// Icons alternate between x -100 and x 100 and rise 60 units each, from 0 for the
			// first to 1440 for the 25th.
			icon.transform.localPosition = new Vector3(i % 2 == 0 ? -100 : 100, 60 * i, 0);
			icon.gameObject.AddComponent<BoxCollider>();
			icon.sprite = Add<UISprite>("Art", icon.transform);
			icon.lockIcon = Add<UISprite>("Lock", icon.transform);
			icon.numLabel = Add<UILabel>("Num", icon.transform);
			for (int s = 0; s < 3; s++)
			{
				icon.stars.Add(Add<UISprite>("Star" + s, icon.transform));
			}
			pack.stageIconList.Add(icon);
		}
		// Only the "Stage1" pack gets the treasure, at index 10 (stage 11): two hammers.
		if (name == "Stage1")
		{
			var treasure = pack.stageIconList[10];
			treasure.treasureFlag = true;
			treasure.treasureCategory = BuyDiamondWindow.Category.Hammer;
			treasure.treasureNum = 2;
		}
		return root;
	}
}
