/*
 * Drives the cage scene's bird windows through the game's own message handlers, then checks what
 * the screen, the save rows, PlayerPrefs and the server's logged requests show. BirdCage.Boot
 * registers a builder for the "Cage" scene, and each Load builds that scene again. A test that
 * reloads must therefore take the new instance from Load or Current and not keep using the old
 * one. Tests grant birds with Give before loading, so the grid is built with them, and read the
 * save back with Row. The skill-bird test builds its own "StageSelect" scene instead, and Dispose
 * clears the static chosen skill bird so one test's choice does not leak into the next.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Bird grid, bird status, skill bird.</summary>
public class BirdWindowTests : TestHost
{

	public override void Dispose()
	{
		// UseCat is static, so a bird chosen in the skill test would otherwise still be set when
		// the next test starts; it is cleared before the host's own teardown runs.
		CatSkillSelectWindow.UseCat = null;
		base.Dispose();
	}

	static string[] Names(System.Collections.Generic.IEnumerable<CatIcon> icons)
	{
		// Icon names carry the bird number, and for an owned bird also its identity after an
		// underscore: owned bird 3 shows as "CatIcon3_0", while bird 4, not owned, is plain
		// "CatIcon4".
		return icons.Select(i => i.name).ToArray();
	}

	/// <summary>The icons from the top left, row by row, as the grid shows them.</summary>
	static string[] Shown(CatSelectWindow select)
	{
		// Highest y first, then smallest x, so with three icons to a row the names read left to
		// right, row by row; the order of catIconList itself is not relied on.
		return Names(select.catIconList.OrderByDescending(i => i.transform.localPosition.y).ThenBy(i => i.transform.localPosition.x));
	}

	System.Collections.Generic.List<GameServer.ReceivedRequest> Actions(string category)
	{
		// Keeps the requests posted to history/insertUserAction whose action_category form field
		// matches, in the order the server received them.
		return server.Requests.Where(r => r.Route == "history/insertUserAction" && r.Form["action_category"] == category).ToList();
	}

	#region Bird grid

	[Fact]
	public void GridShowsOwnedAndLockedBirdsAndATapPutsABirdIntoTheCageAndOut()
	{
		// Bird 1 is granted twice, as identities 0 and 1, and bird 3 once with state04 60, which
		// the grid shows as a baby.
		BirdCage.Boot();
		BirdCage.Give(1);
		BirdCage.Give(1);
		BirdCage.Give(3, 60);
		var c = BirdCage.Load();
		var select = c.select;

		// One icon per owned bird, one locked silhouette per other master bird, in master order;
		// bird 9 (event only) is not shown until owned.
		Assert.Equal(new[] { "CatIcon1_0", "CatIcon1_1", "CatIcon2", "CatIcon3_0", "CatIcon4", "CatIcon5", "CatIcon6", "CatIcon7", "CatIcon8", "CatIcon10" }, Shown(select));
		// Bird 2 is not owned, so its icon is a locked silhouette: the lock badge is on and the
		// picture is tinted black.
		var locked = select.GetCatIcon(2, 0);
		Assert.True(locked.lockSprite.gameObject.activeSelf);
		Assert.Equal(Color.black, locked.iconSprite.color);
		var baby = c.Icon(3);
		Assert.True(baby.babySprite.gameObject.activeSelf);
		Assert.False(baby.lockSprite.gameObject.activeSelf);
		// Three to a row, 130 apart: the fourth icon starts the second row.
		var first = select.catIconList[0].transform.localPosition;
		var fourth = select.catIconList[3].transform.localPosition;
		// Same x and 130 lower: icons 0 and 3 sit in the first column of rows one and two.
		Assert.Equal(new Vector2(first.x, first.y - 130), new Vector2(fourth.x, fourth.y));

		// The window is opened and its open animation left to finish before the title is compared
		// with the localized string.
		select.Open();
		BirdCage.Settle(select.catSelectWindow);
		Assert.Equal(LocalizationCustom.Get("93", LocalizationCustom.LocalizeType.Normal), select.titleLabel.text);

		// A tap puts the bird into the cage...
		var icon = c.Icon(1, 1);
		// SelectCat is sent by name as a message; after it, one cage slot is active showing bird
		// 1, identity 1, its row is flagged Cage1 and the static catNum counts it.
		icon.SendMessage("SelectCat");
		Assert.Equal((int)ORMAccess.UseFlagType.Cage1, BirdCage.Row(1, 1).use_flag);
		var slot = c.cage.catList.Single(b => b.gameObject.activeSelf);
		Assert.Equal(1, slot.catNo);
		Assert.Equal(1, slot.identityNo);
		Assert.True(icon.checkSprite.gameObject.activeSelf);
		Assert.Equal(1, CageManager.catNum);

		// ...and a second tap takes it out again.
		icon.SendMessage("SelectCat");
		// A frame runs before the checks after the second tap, while the first tap's results were
		// checked at once.
		EngineHost.RunFrames(1);
		Assert.Equal((int)ORMAccess.UseFlagType.Get, BirdCage.Row(1, 1).use_flag);
		Assert.False(slot.gameObject.activeSelf);
		Assert.False(icon.checkSprite.gameObject.activeSelf);
		Assert.Equal(0, CageManager.catNum);
	}

	[Fact]
	public void SortOrderIsKeptAndANewBirdCarriesABadgeUntilTapped()
	{
		BirdCage.Boot();
		// Bird 3 is a baby and bird 4 an adult; birds 1, 2, 5 to 8 and 10 stay locked, and bird 9
		// is missing because it is not owned.
		BirdCage.Give(3, 60);
		BirdCage.Give(4);
		var c = BirdCage.Load();

		// Sort 1: owned adults, then babies, then locked birds; kept across a reload.
		c.select.SendMessage("TouchSortButton");
		// The sort choice is stored in PlayerPrefs under SortTypeKey, which is why the reload
		// below keeps it; here each tap switches it between 1 and 0.
		Assert.Equal(1, PlayerPrefs.GetInt("SortTypeKey"));
		string[] sorted = { "CatIcon4_0", "CatIcon3_0", "CatIcon1", "CatIcon2", "CatIcon5", "CatIcon6", "CatIcon7", "CatIcon8", "CatIcon10" };
		Assert.Equal(sorted, Shown(c.select));
		c = BirdCage.Load();
		Assert.Equal(sorted, Shown(c.select));
		c.select.SendMessage("TouchSortButton");
		Assert.Equal(0, PlayerPrefs.GetInt("SortTypeKey"));
		// Sort 0 is master order again, with owned icons suffixed by identity and locked ones not.
		Assert.Equal(new[] { "CatIcon1", "CatIcon2", "CatIcon3_0", "CatIcon4_0", "CatIcon5", "CatIcon6", "CatIcon7", "CatIcon8", "CatIcon10" }, Shown(c.select));

		// The birds owned when the grid was first built count as seen.
		Assert.False(CatSelectWindow.CheckNewHamster());
		Assert.False(c.Icon(4).newSprite.gameObject.activeSelf);

		// A bird that arrives later is new until its icon is tapped, also after a reload.
		BirdCage.Give(2);
		c = BirdCage.Load();
		Assert.True(c.Icon(2).newSprite.gameObject.activeSelf);
		Assert.True(CatSelectWindow.CheckNewHamster());
		// Two loads in a row both show the badge, so rebuilding the grid alone does not mark the
		// bird as seen.
		c = BirdCage.Load();
		Assert.True(c.Icon(2).newSprite.gameObject.activeSelf);
		c.select.Open();
		BirdCage.Settle(c.select.catSelectWindow);
		// The tap clears the badge and the static CheckNewHamster together, and the next reload
		// keeps both cleared.
		c.Icon(2).SendMessage("SelectCat");
		Assert.False(c.Icon(2).newSprite.gameObject.activeSelf);
		Assert.False(CatSelectWindow.CheckNewHamster());
		c = BirdCage.Load();
		Assert.False(c.Icon(2).newSprite.gameObject.activeSelf);
		// A baby carries no badge.
		Assert.False(c.Icon(3).newSprite.gameObject.activeSelf);
	}

	[Fact]
	public void BirdsThatCannotGoInTellWhy()
	{
		BirdCage.Boot();
		// Four copies of bird 1, identities 0 to 3, so the cage can be filled with three and one
		// is left over.
		for (int i = 0; i < 4; i++)
		{
			BirdCage.Give(1);
		}
		var c = BirdCage.Load();
		c.select.Open();
		BirdCage.Settle(c.select.catSelectWindow);
		// catOverWindow is the one prompt shared by the locked-bird text and the buy offer for a
		// money bird.
		var over = c.cage.catOverWindow;

		// A locked bird shows how it is unlocked...
		c.Icon(2).SendMessage("SelectCat");
		Assert.True(over.openFlag);
		Assert.Equal(LocalizationCustom.Get("CatDescription2", LocalizationCustom.LocalizeType.Normal), over.text);
		Assert.False(c.select.catBuyButtonObject.activeSelf);
		// The prompt is closed and left to finish closing before the next tap opens it again.
		over.Close();
		BirdCage.Settle(over);

		// ...and a bird sold for money shows its price and the buy button.
		c.Icon(5).SendMessage("SelectCat");
		Assert.True(over.openFlag);
		Assert.Equal(LocalizationCustom.Get("604", LocalizationCustom.LocalizeType.Button), over.text);
		Assert.Equal("￥99", c.select.valueLabel.text);
		Assert.True(c.select.catBuyButtonObject.activeSelf);
		Assert.Equal(0, CageManager.catNum);

		// A full cage (three birds) offers one more place for diamonds instead.
		for (int i = 0; i < 3; i++)
		{
			// Identities 0, 1 and 2 of bird 1 fill the three places.
			c.Icon(1, i).SendMessage("SelectCat");
		}
		Assert.Equal(3, CageManager.catNum);
		// The fourth tap is refused: catNum stays 3, the row stays Get, and the buy window opens
		// with the button's item type set to CatCapacity + 1.
		c.Icon(1, 3).SendMessage("SelectCat");
		Assert.Equal(3, CageManager.catNum);
		Assert.Equal((int)ORMAccess.UseFlagType.Get, BirdCage.Row(1, 3).use_flag);
		Assert.True(c.buyWindow.window.openFlag);
		Assert.Equal(BuyDiamondButton.ItemType.CatCapacity + 1, c.select.button.itemType);
	}

	[Fact]
	public void ABirdTheServerConfirmsAsGotUnlocksItsIcon()
	{
		BirdCage.Boot();
		BirdCage.Give(1);
		BirdCage.Give(1);
		var c = BirdCage.Load();
		// Bird 2's locked icon is third in the grid, after bird 1's two.
		var icon = c.Icon(2);
		BirdCage.Give(2);
		// The icon was fetched before this call and is the one checked afterwards, so the server's
		// confirmation must update that same icon.
		c.cage.CatOpenCommunication(2, 0, 100);
		string got = LocalizationCustom.Get("314", LocalizationCustom.LocalizeType.Normal);
		// The wait is capped at 600 frames and its result is asserted, so a prompt that never
		// shows fails the test.
		Assert.True(EngineHost.RunUntil(() => c.cage.catOverWindow.text == got, 600));
		// Unlocked means the icon's flag is Get and its picture is white, no longer black.
		Assert.Equal((int)ORMAccess.UseFlagType.Get, icon.useFlag);
		Assert.Equal(Color.white, icon.iconSprite.color);
	}

	[Fact]
	public void BirdSoldForMoneySellsForDiamondsToo()
	{
		BirdCage.Boot();
		var c = BirdCage.Load();
		c.select.Open();
		BirdCage.Settle(c.select.catSelectWindow);
		c.Icon(5).SendMessage("SelectCat");
		// While the prompt is up it shows the diamond price.
		EngineHost.RunFrames(5);
		Assert.Empty(EngineHost.Exceptions);
		Assert.Equal("x80", c.select.catBuyButtonObject.GetComponentInChildren<UILabel>().text);

		// Too few diamonds: refused, nothing changes.
		SaveData.instance.data.diamondPoint = 79;
		c.select.diamondButton.SendMessage("OnClick");
		Assert.True(c.buyWindow.window.openFlag);
		// Buying with too few diamonds changes nothing: the balance stays 79 and bird 5 still has
		// no row at all.
		c.buyWindow.SendMessage("Buy");
		Assert.Equal(79, SaveData.instance.data.diamondPoint);
		Assert.Null(BirdCage.Row(5, 0));

		SaveData.instance.data.diamondPoint = 100;
		// With 100 diamonds the purchase costs 80 and leaves 20, the bird gets a row flagged Get,
		// and an insertUserItems request for item 7 must arrive within 600 frames.
		c.buyWindow.SendMessage("Buy");
		Assert.Equal(20, SaveData.instance.data.diamondPoint);
		Assert.Equal((int)ORMAccess.UseFlagType.Get, BirdCage.Row(5, 0).use_flag);
		Assert.True(EngineHost.RunUntil(() => server.Requests.Any(r => r.Route == "history/insertUserItems" && r.Form["item_id"] == "7"), 600));
	}

	#endregion

	#region Bird status

	/// <summary>Opens a bird's status as a tap on the bird in the cage does.</summary>
	static void OpenStatus(BirdCage c, int catNo, int identityNo)
	{
		// The third argument is the scale of that bird's grid icon picture; a bird with no icon in
		// the grid makes Icon return null and this line throw.
		c.cage.OpenCatStatusWindow(catNo, identityNo, c.Icon(catNo, identityNo).catManager.scale);
		// Waits for the status window's open animation to finish before any label is read.
		BirdCage.Settle(c.status.catStatusWindow);
	}

	/// <summary>The goodbye chain as its windows' buttons run it, up to the scene reloaded after the sale.</summary>
	static void SayGoodbye(CatStatusWindow status)
	{
		// The chain runs in this order: the check window opens, OepnGoodByeWindow swaps it for the
		// goodbye window, and StartGoodByeAnimation runs the animation that ends in a scene load.
		status.SendMessage("OpenCheckWindow");
		Assert.True(status.checkWindow.openFlag);
		Assert.Equal(LocalizationCustom.Get("328", LocalizationCustom.LocalizeType.Normal), status.checkWindow.text);
		status.SendMessage("OepnGoodByeWindow");
		Assert.True(status.goodByeWindow.openFlag);
		Assert.False(status.checkWindow.openFlag);
		// The count of loaded scenes is taken before the animation, so the wait can see one more
		// load, at most 1200 frames (60 × 20) later, and check that it is Cage.
		int loads = EngineHost.LoadedScenes.Count;
		status.SendMessage("StartGoodByeAnimation");
		Assert.True(EngineHost.RunUntil(() => EngineHost.LoadedScenes.Count > loads, 60 * 20));
		Assert.Equal("Cage", EngineHost.LoadedScenes.Last());
	}

	[Fact]
	public void StatusShowsTheBirdLiveAndRenamingAndSellingChangeIt()
	{
		BirdCage.Boot();
		BirdCage.Give(1);
		BirdCage.Give(1);
		var c = BirdCage.Load();
		var status = c.status;
		// Opens the status of bird 1's second copy, identity 1.
		OpenStatus(c, 1, 1);
		Assert.Equal("文鳥", status.breedLabel.text);
		// The skill text joins two skill descriptions with a blank line; for bird 1 they are
		// entries 0 and 3 of skillList.
		Assert.Equal(SaveData.instance.skillList[0].description + "\n\n" + SaveData.instance.skillList[3].description, status.skillLabel.text);
		Assert.Equal("0", status.strokeNumLabel.text);
		Assert.True(status.noNameLabel.gameObject.activeSelf);
		// A bird that can be sold has the frame_1 button and a coin price of +50.
		Assert.Equal("frame_1", status.sellButtonSprite.spriteName);
		Assert.Equal("+50", status.numLabel.text);
		Assert.Equal("coin", status.priceTypeSprite.spriteName);

		// Strokes counted in the cage show within the second.
		SaveData.instance.oRMAccess.AddDataState(ORMAccess.CategoryType.Cat, 1, 1, (int)ORMAccess.StateType.Stroke, 7);
		EngineHost.RunFrames(61);
		Assert.Equal("7", status.strokeNumLabel.text);

		// Renaming through the naming window.
		status.SendMessage("OpenCatNameInputWindow");
		Assert.True(c.nameInput.window.openFlag);
		// The text is set as if typed; SaveUserName stores it in the row at once, while the status
		// label, the grid icon's name and the hidden no-name label follow after the frames.
		c.nameInput.inputName.text = "ピーちゃん";
		c.nameInput.SendMessage("SaveUserName");
		Assert.Equal("ピーちゃん", BirdCage.Row(1, 1).name);
		EngineHost.RunFrames(61);
		Assert.Equal("ピーちゃん", status.catNameLabel.text);
		Assert.Equal("ピーちゃん", c.Icon(1, 1).nameLabel.text);
		Assert.False(status.noNameLabel.gameObject.activeSelf);

		// Goodbye: the bird is sold for its price in coins at the end of the animation.
		int coins = SaveData.instance.data.coinNum;
		SayGoodbye(status);
		Assert.Equal((int)ORMAccess.UseFlagType.Sell, BirdCage.Row(1, 1).use_flag);
		Assert.Equal(coins + 50, SaveData.instance.data.coinNum);
		// The reload built a new scene, so the old c is stale and the grid is read through
		// Current; the sold bird has no icon there.
		Assert.Null(BirdCage.Current.Icon(1, 1));
		// The sale's action log can arrive frames later, so the test waits for exactly one
		// category 102 request before reading its three state fields.
		Assert.True(EngineHost.RunUntil(() => Actions("102").Count == 1, 600));
		var sale = Actions("102")[0].Form;
		Assert.Equal(new[] { "0", "1", "1" }, new[] { sale["action_state01"], sale["action_state02"], sale["action_state03"] });
	}

	[Fact]
	public void SalePriceFollowsTheBirdAndTheFirstOfAKindIsNotForSale()
	{
		BirdCage.Boot();
		BirdCage.Give(8);
		BirdCage.Give(8);
		BirdCage.Give(1);
		// Bird 8 twice, as identities 0 and 1, and bird 1 twice, the second a baby with state04
		// 60.
		BirdCage.Give(1, 60);
		var c = BirdCage.Load();

		// The first of its kind cannot be sold.
		OpenStatus(c, 8, 0);
		// Identity 0 of bird 8 is the first of its kind: its sell button uses frame_1_3 and
		// OpenCheckWindow leaves the check window shut.
		Assert.Equal("frame_1_3", c.status.sellButtonSprite.spriteName);
		c.status.SendMessage("OpenCheckWindow");
		Assert.False(c.status.checkWindow.openFlag);

		// A bird of the master's diamond type sells for its diamonds.
		OpenStatus(c, 8, 1);
		// Identity 1 of the same bird is priced +2 in diamonds, following bird 8's master row.
		Assert.Equal("+2", c.status.numLabel.text);
		Assert.Equal("diamond", c.status.priceTypeSprite.spriteName);

		// A baby sells for one diamond, whatever its kind.
		OpenStatus(c, 1, 1);
		Assert.True(c.status.babyIconSprite.gameObject.activeSelf);
		Assert.Equal("+1", c.status.numLabel.text);
		Assert.Equal("diamond", c.status.priceTypeSprite.spriteName);
		int coins = SaveData.instance.data.coinNum;
		int diamonds = SaveData.instance.data.diamondPoint;
		SayGoodbye(c.status);
		// Only diamonds change after the sale: one more, with coins as before.
		Assert.Equal(diamonds + 1, SaveData.instance.data.diamondPoint);
		Assert.Equal(coins, SaveData.instance.data.coinNum);
		Assert.Equal((int)ORMAccess.UseFlagType.Sell, BirdCage.Row(1, 1).use_flag);
	}

	[Fact]
	public void RemovingAnEffectTakesItOffTheBird()
	{
		BirdCage.Boot();
		// A prefab named Bird_Ef_3 is registered with the engine host before anything wears effect
		// 3.
		EngineHost.RegisterPrefab("Bird_Ef_3", new GameObject("Bird_Ef_3"));
		BirdCage.Give(1);
		// Effect 3 is granted through the game's item path; the next two lines then put it on bird
		// 1 by hand, flagging the effect row Cage1 and setting the bird's Effect state to 3.
		BuyDiamondWindow.GetItem(BuyDiamondWindow.Category.Effect, 3, 1, 0, true);
		// The effect on the bird as CatIcon.EffectSelect leaves it.
		SaveData.instance.oRMAccess.UpdateDataItem(ORMAccess.CategoryType.Effect, 3, 0, ORMAccess.UseFlagType.Cage1);
		SaveData.instance.oRMAccess.UpdateDataState(ORMAccess.CategoryType.Cat, 1, 0, (int)ORMAccess.StateType.Effect, 3);
		// LoadUserCat reloads the save's bird list, so tbl_user_catList holds the new Effect state
		// before the cage is built.
		SaveData.instance.LoadUserCat();
		var c = BirdCage.Load();
		OpenStatus(c, 1, 0);
		// frame_1_4 is the effect button's sprite while the bird wears an effect.
		Assert.Equal("frame_1_4", c.status.effectButton.spriteName);

		c.status.SendMessage("CheckRemoveEffect");
		Assert.True(c.status.removeEffectCheckWindow.openFlag);
		int loads = EngineHost.LoadedScenes.Count;
		c.status.SendMessage("RemoveEffect");
		// RemoveEffect clears the Effect state, read back as state09, in both the row and the
		// loaded list, returns the effect item to Get and reloads the scene.
		Assert.Equal(0, BirdCage.Row(1, 0).state09);
		Assert.Equal(0, SaveData.instance.tbl_user_catList.Single(b => b.item_id == 1).state09);
		Assert.Equal((int)ORMAccess.UseFlagType.Get, SaveData.instance.oRMAccess.GetDataItemOne(ORMAccess.CategoryType.Effect, 3, 0).use_flag);
		Assert.True(EngineHost.RunUntil(() => EngineHost.LoadedScenes.Count > loads, 600));
		// c is switched to the rebuilt scene, and two frames pass before the status opens again,
		// now with frame_1_6.
		c = BirdCage.Current;
		EngineHost.RunFrames(2);
		OpenStatus(c, 1, 0);
		Assert.Equal("frame_1_6", c.status.effectButton.spriteName);
	}

	#endregion

	#region Skill bird

	/// <summary>The skill bird's button and list window with its unlock window, as the scene holds them.</summary>
	static CatSkillSelectWindow SkillWindow(out CatSkillUnlockWindow unlock)
	{
		// Each object is created inactive and switched on only after its components' fields are
		// set, so the windows wake with everything wired.
		var root = new GameObject("SkillBird");
		var unlockObject = Inactive("CatSkillUnlockWindow", root.transform);
		unlock = unlockObject.AddComponent<CatSkillUnlockWindow>();
		unlock.window = Window("UnlockWindow", root.transform);
		unlockObject.SetActive(true);

		var go = Inactive("CatSkillSelectWindow", root.transform);
		var w = go.AddComponent<CatSkillSelectWindow>();
		w.catSelectWindow = Window("SkillSelectWindow", root.transform);
		w.catSkillObject = new GameObject("SkillButton");
		w.catSkillObject.transform.parent = root.transform;
		// The skill button's bird picture is an icon-style CatManager whose catNo the test reads
		// after each choice.
		w.catSkillButton = Inactive("SkillBird", w.catSkillObject.transform).AddComponent<CatManager>();
		w.catSkillButton.catSprite = Add<UISprite>(w.catSkillButton.gameObject, "Sprite");
		w.catSkillButton.iconFlag = true;
		w.catSkillButton.gameObject.SetActive(true);
		w.restTimeLabel = Add<UILabel>(w.catSkillObject, "RestTime");

		var iconObject = Inactive("CatIconBase", w.catSelectWindow.transform);
		var icon = iconObject.AddComponent<CatIcon>();
		// The template is marked as a skill icon and given both windows before the list is built
		// from it.
		icon.skill = true;
		icon.catSkillSelectWindow = w;
		icon.catSkillUnlockWindow = unlock;
		icon.catManager = Inactive("Bird", iconObject.transform).AddComponent<CatManager>();
		icon.catManager.catSprite = Add<UISprite>(icon.catManager.gameObject, "Sprite");
		icon.catManager.iconFlag = true;
		icon.catManager.gameObject.SetActive(true);
		icon.iconSprite = icon.catManager.catSprite;
		// Each badge field is set by name through reflection; a name that is not a public field of
		// CatIcon makes GetField return null and SetValue throw.
		foreach (string badge in new[] { "checkSprite", "heartSprite", "lockSprite", "babySprite", "loveSprite", "loveMeterSprite", "newSprite", "skillLockSprite" })
		{
			typeof(CatIcon).GetField(badge).SetValue(icon, Inactive(badge, iconObject.transform).AddComponent<UISprite>());
		}
		icon.loveMaxLabel = Add<UILabel>(iconObject, "LoveMax");
		icon.nameLabel = Add<UILabel>(iconObject, "Name");
		icon.skillNormalLabel = Add<UILabel>(iconObject, "Skill");
		icon.skillScoreLabel = Add<UILabel>(iconObject, "SkillScore");
		icon.skillRestTimeObject = new GameObject("RestTime");
		icon.skillRestTimeObject.transform.parent = iconObject.transform;
		icon.skillRestTimeLabel = Add<UILabel>(icon.skillRestTimeObject, "Label");
		icon.dragContents = iconObject.AddComponent<UIDragScrollView>();
		w.catIconBase = icon;
		// Activated last, so CatSkillSelectWindow starts with its button, list window and icon
		// template in place.
		go.SetActive(true);
		return w;
	}

	static MessageWindow Window(string name, Transform parent)
	{
		// Same message window as BirdCage.Window, with the name first; the object is activated
		// only after its text label is in place.
		var go = Inactive(name, parent);
		var window = go.AddComponent<MessageWindow>();
		window.textMesh = Add<UILabel>(go, "Text");
		go.SetActive(true);
		return window;
	}

	/// <summary>A bird in the cage with its love full (the master's strokes and meals).</summary>
	static void LovedInCage(int catNo)
	{
		// The master row gives the stroke and eat counts needed; writing exactly those fills the
		// bird's love, and Cage1 puts identity 0 in the cage.
		var mst = SaveData.instance.oRMAccessMst.GetMstCat(catNo);
		var access = SaveData.instance.oRMAccess;
		access.UpdateDataState(ORMAccess.CategoryType.Cat, catNo, 0, (int)ORMAccess.StateType.Stroke, mst.need_stroke);
		access.UpdateDataState(ORMAccess.CategoryType.Cat, catNo, 0, (int)ORMAccess.StateType.Eat, mst.need_eat);
		access.UpdateDataItem(ORMAccess.CategoryType.Cat, catNo, 0, ORMAccess.UseFlagType.Cage1);
	}

	[Fact]
	public void SkillBirdIsChosenAmongLovedCagedBirdsAndShowsItsCoolTime()
	{
		// Boot is not used here: the test needs the first scene and an atlas list but no Cage
		// scene.
		Example.FirstScene.Build();
		var atlases = new GameObject("CatAtlasList").AddComponent<CatAtlasList>();
		MainManager.instance.catAtlasList = atlases;
		// Ten stage entries of three stars each stand for the cleared map that the skill bird
		// needs.
		for (int i = 0; i < 10; i++)
		{
			SaveData.instance.data.stageStars.Add(3);
		}
		BirdCage.Give(1);
		BirdCage.Give(2);
		BirdCage.Give(3);
		LovedInCage(1);
		LovedInCage(2);
		// Bird 3 is caged but not loved, and only bird 2's skill is unlocked.
		SaveData.instance.oRMAccess.UpdateDataItem(ORMAccess.CategoryType.Cat, 3, 0, ORMAccess.UseFlagType.Cage1);
		SaveData.instance.oRMAccess.UnlockSkill(ORMAccess.CategoryType.Cat, 2, 0);
		SaveData.instance.LoadUserCat();

		// With the map cleared, the first loved bird in the cage whose skill is open is the one used.
		CatSkillSelectWindow w = null;
		CatSkillUnlockWindow unlock = null;
		// The builder writes the new window and unlock window into these locals, so the test
		// reaches the rebuilt ones after each load.
		EngineHost.RegisterScene("StageSelect", () => w = SkillWindow(out unlock));
		EngineHost.LoadScene("StageSelect");
		EngineHost.RunFrames(1);
		// Bird 1 comes first but its skill is locked, so bird 2 is chosen; bird 3 is skipped as
		// not loved.
		Assert.Equal(2, CatSkillSelectWindow.UseCat.item_id);
		Assert.Equal(2, w.catSkillButton.catNo);
		Assert.True(w.catSkillObject.activeSelf);

		// The list holds the loved birds in the cage; bird 1's skill is still locked.
		w.SendMessage("Open");
		EngineHost.RunFrames(15);
		// Bird 3 is caged but not loved, so only two icons are listed, in bird order.
		Assert.Equal(new[] { "CatIcon1_0", "CatIcon2_0" }, Names(w.catIconList));
		var icon = w.catIconList[0];
		Assert.True(icon.skillLockSprite.gameObject.activeSelf);
		Assert.Equal(SaveData.instance.skillList[0].description, icon.skillNormalLabel.text);

		// A locked skill opens for diamonds...
		SaveData.instance.data.diamondPoint = unlock.unlockPrice;
		icon.SendMessage("SelectCatSkill");
		Assert.True(unlock.window.openFlag);
		unlock.SendMessage("Unlock");
		// The unlock is stored as 1 in state07 of bird 1's row; the lock badge hides one frame
		// later.
		Assert.Equal(1, BirdCage.Row(1, 0).state07);
		Assert.Equal(0, SaveData.instance.data.diamondPoint);
		EngineHost.RunFrames(1);
		Assert.False(icon.skillLockSprite.gameObject.activeSelf);

		// ...then the bird can be chosen; the list closes and the button shows it.
		icon.SendMessage("SelectCatSkill");
		Assert.Equal(1, CatSkillSelectWindow.UseCat.item_id);
		Assert.Equal(1, w.catSkillButton.catNo);
		Assert.False(w.catSelectWindow.openFlag);

		// A used skill counts down on the button.
		SaveData.instance.oRMAccess.UpdateSkillRestTime(ORMAccess.CategoryType.Cat, 1, 0, 3725);
		SaveData.instance.LoadUserCat();
		EngineHost.RunFrames(1);
		Assert.Equal("01:02:04", w.restTimeLabel.text);
		Assert.Equal(0.5f, w.catSkillButton.catSprite.alpha);

		// The choice is kept for the next time the window starts.
		EngineHost.LoadScene("StageSelect");
		EngineHost.RunFrames(1);
		Assert.Equal(1, CatSkillSelectWindow.UseCat.item_id);
	}

	#endregion
}

/// <summary>
/// The cage scene's bird windows as the scene holds them: the bird grid (CatSelectWindow) with its
/// icon template, the breeding window, the status window with the naming window, the buy window,
/// the header's level prompt and the twelve cage slots. CageManager and Header are held inactive:
/// only their bird methods are on these paths (their own Start and Update are the cage's and the
/// header's jobs). Shared by the bird and breeding tests.
/// </summary>
internal class BirdCage
{
	/// <summary>
	/// References into one build only; each reload replaces the whole BirdCage.
	/// </summary>
	public CageManager cage;
	public CatSelectWindow select;
	public CatStatusWindow status;
	public CouplingCheckWindow coupling;
	public NameInputWindow nameInput;
	public BuyDiamondWindow buyWindow;
	/// <summary>
	/// Ends the breeding wait for diamonds and sits under the coupling window's wait view.
	/// </summary>
	public BuyDiamondButton finishNow;
	/// <summary>
	/// The header's level prompt, held in a private field of Header.
	/// </summary>
	public MessageWindow levelShortage;

	/// <summary>
	/// Written by the Cage builder registered in Boot; Load and Current return it, so it always
	/// points at the latest build.
	/// </summary>
	static BirdCage current;

	/// <summary>The first scene, with the birds' atlases that MainManager holds.</summary>
	public static void Boot()
	{
		Example.FirstScene.Build();
		// MainManager gets an atlas list holding one atlas before any bird picture is built.
		var atlases = Object(MainManager.instance.transform, "CatAtlasList").AddComponent<CatAtlasList>();
		atlases.catAtlasList.Add(Object(atlases.transform, "AtlasBird1").AddComponent<UIAtlas>());
		MainManager.instance.catAtlasList = atlases;
		// The cage's help and tutorial are done.
		CageManager.CatTutorialFlag = true;
		PlayerPrefs.SetInt("HelpFlagKey", 1);
		CatSelectWindow.CatSelectOpenFlag = false;
		// Each load of Cage calls Build and stores the result, so a reload started by the game
		// itself is also seen through Current.
		EngineHost.RegisterScene("Cage", () => current = Build());
	}

	/// <summary>Loads "Cage" and runs its first frames; the scene built.</summary>
	public static BirdCage Load()
	{
		EngineHost.LoadScene("Cage");
		// Two frames let the new components run their start-up before a test looks.
		EngineHost.RunFrames(2);
		return current;
	}

	/// <summary>The scene as it is now (a reload builds it again).</summary>
	public static BirdCage Current
	{
		get { return current; }
	}

	/// <summary>A bird granted as the game grants one (state04 0: its adult size).</summary>
	public static void Give(int catNo, int state04 = 0)
	{
		// Grants one bird through the game's item path; copies of one bird get identities 0, 1, 2
		// in order, and state04 60 shows as a baby in these tests.
		BuyDiamondWindow.GetItem(BuyDiamondWindow.Category.Cat, catNo, 1, state04, true);
	}

	public static Tbl_User_Item Row(int catNo, int identityNo)
	{
		// Returns null for a bird never owned, which the diamond-buy test relies on.
		return SaveData.instance.oRMAccess.GetDataItemOne(ORMAccess.CategoryType.Cat, catNo, identityNo);
	}

	public CatIcon Icon(int catNo, int identityNo = 0)
	{
		return select.GetCatIcon(catNo, identityNo);
	}

	/// <summary>Runs frames until the window has finished opening or closing.</summary>
	public static void Settle(MessageWindow window)
	{
		// An opening window counts as settled once its y scale reaches 1, a closing one once its
		// object is inactive; more than 120 frames fails the test.
		Assert.True(EngineHost.RunUntil(() => window.openFlag ? window.transform.localScale.y >= 1f : !window.gameObject.activeSelf, 120));
	}

	static BirdCage Build()
	{
		var c = new BirdCage();
		// catNum is static and counts birds in the cage, so it is reset for the new build.
		CageManager.catNum = 0;

		c.cage = Inactive(null, "CageManager").AddComponent<CageManager>();
		c.cage.catOverWindow = Window(null, "CatOverWindow");
		c.cage.menuWindow = Window(null, "MenuWindow");
		c.cage.catHelpManager = c.cage.gameObject.AddComponent<HelpManager>();
		c.cage.catBase = Bird(null, "CatBase", false);
		var cats = Object(null, "Cats");
		// One CatManager slot per CreateCatMax under Cats, each pointing back to the cage.
		for (int i = 0; i < CageManager.CreateCatMax; i++)
		{
			var bird = Bird(cats.transform, "Cat" + i, false);
			bird.cageManager = c.cage;
			c.cage.catList.Add(bird);
		}

		var headerObject = Inactive(null, "Header");
		var header = headerObject.AddComponent<Header>();
		c.levelShortage = Window(null, "LevelShortageWindow");
		// Header's levelShortageWindow field is private, so it is set through Set.
		Set(header, "levelShortageWindow", c.levelShortage);

		var buy = Inactive(null, "BuyDiamondWindow");
		c.buyWindow = buy.AddComponent<BuyDiamondWindow>();
		c.buyWindow.window = Window(null, "BuyWindow");
		// Activated only after its message window is assigned.
		buy.SetActive(true);

		// Order matters: Select needs the coupling window's wait view and the buy window, so both
		// are built first, and select and status are activated only after CageManager holds them.
		c.coupling = Coupling(c);
		c.status = Status(c);
		c.select = Select(c, header);
		c.cage.catSelectWindow = c.select;
		c.cage.catStatusWindow = c.status;
		c.select.gameObject.SetActive(true);
		c.status.gameObject.SetActive(true);
		return c;
	}

	static CatSelectWindow Select(BirdCage c, Header header)
	{
		var s = Inactive(null, "CatSelectWindow").AddComponent<CatSelectWindow>();
		s.cageManager = c.cage;
		s.header = header;
		s.catSelectWindow = Window(null, "CatSelectMessageWindow");
		s.catDraggablePanel = Object(s.catSelectWindow.transform, "Panel").AddComponent<UIPanel>();
		// The icons are laid out in this scroll panel, clipped to 400 by 600.
		s.catDraggablePanel.baseClipRegion = new Vector4(0, 0, 400, 600);
		var grid = s.catDraggablePanel.transform;
		s.line = Object(grid, "Line");
		s.catIconBase = IconTemplate(c, grid);
		s.dragFillter = Object(s.catSelectWindow.transform, "DragFillter");
		s.catOverBackButton = Object(null, "CatOverBackButton");
		s.babyButton = Object(s.catSelectWindow.transform, "BabyButton");
		s.babyBackButton = Object(s.catSelectWindow.transform, "BabyBackButton");
		s.button = BuyButton(c, "CapacityButton");
		// The buy button, the price and the select button live in the shared catOverWindow prompt.
		s.catBuyButtonObject = Inactive(c.cage.catOverWindow.transform, "CatBuyButton");
		s.diamondButton = BuyButton(c, "CatDiamondButton");
		s.diamondButton.transform.parent = s.catBuyButtonObject.transform;
		// This button sells a money bird for diamonds and sits inside the cat buy button.
		s.diamondButton.itemType = BuyDiamondButton.ItemType.Cat;
		// The breeding's wait view: the button that ends it now.
		c.finishNow = BuyButton(c, "FinishNowButton");
		c.finishNow.transform.parent = c.coupling.waitObject.transform;
		c.finishNow.itemType = BuyDiamondButton.ItemType.Coupling;
		// When the finish-now purchase succeeds, BuySuccessCoupling is called on the grid's
		// object.
		c.finishNow.buySuccessMethodList.Add(new Cross.CallMethod(s.gameObject, "BuySuccessCoupling"));
		// A private field, named as it stands; it is the only UILabel under the buy button, which
		// the diamond-buy test reads with GetComponentInChildren.
		Set(s, "diamondValueLavel", Object(s.catBuyButtonObject.transform, "Value").AddComponent<UILabel>());
		s.valueLabel = Object(c.cage.catOverWindow.transform, "Price").AddComponent<UILabel>();
		s.selectButtonObject = Inactive(c.cage.catOverWindow.transform, "SelectButton");
		s.selectButtonLabel = Object(s.selectButtonObject.transform, "Label").AddComponent<UILabel>();
		s.titleLabel = Object(s.catSelectWindow.transform, "Title").AddComponent<UILabel>();
		s.desLabel = Object(s.catSelectWindow.transform, "Description").AddComponent<UILabel>();
		s.couplingCheckWindow = c.coupling;
		s.couplingButtonSprite = Object(s.catSelectWindow.transform, "CouplingButton").AddComponent<UISprite>();
		s.couplingButtoncollider = s.couplingButtonSprite.gameObject.AddComponent<BoxCollider>();
		s.couplingLabel = Object(s.couplingButtonSprite.transform, "Label").AddComponent<UILabel>();
		s.couplingLock = Object(s.catSelectWindow.transform, "CouplingLock").AddComponent<UISprite>();
		s.coupleInfo = Object(s.catSelectWindow.transform, "CoupleInfo");
		s.catLeftObject = Object(s.coupleInfo.transform, "Left");
		s.catRightObject = Object(s.coupleInfo.transform, "Right");
		s.catLeftIcon = Bird(s.catLeftObject.transform, "LeftBird", true);
		s.catRightIcon = Bird(s.catRightObject.transform, "RightBird", true);
		s.catLeftName = Object(s.catLeftObject.transform, "Name").AddComponent<UILabel>();
		s.catRightName = Object(s.catRightObject.transform, "Name").AddComponent<UILabel>();
		s.catLeftIcon.gameObject.SetActive(true);
		s.catRightIcon.gameObject.SetActive(true);
		return s;
	}

	/// <summary>The icon prefab of the grid: the bird, its badges and its name.</summary>
	static CatIcon IconTemplate(BirdCage c, Transform grid)
	{
		var go = Inactive(grid, "CatIconBase");
		var icon = go.AddComponent<CatIcon>();
		icon.cageManager = c.cage;
		icon.catManager = Bird(go.transform, "Bird", true);
		icon.catManager.gameObject.SetActive(true);
		icon.iconSprite = icon.catManager.catSprite;
		// The icon's picture is 200 wide, against the 100 that Bird gives.
		icon.iconSprite.width = 200;
		icon.checkSprite = Badge(go, "Check");
		icon.heartSprite = Badge(go, "Heart");
		icon.lockSprite = Badge(go, "Lock");
		icon.babySprite = Badge(go, "Baby");
		icon.loveSprite = Badge(go, "Love");
		icon.loveMeterSprite = Badge(go, "LoveMeter");
		icon.newSprite = Badge(go, "New");
		icon.loveMaxLabel = Object(go.transform, "LoveMax").AddComponent<UILabel>();
		icon.nameLabel = Object(go.transform, "Name").AddComponent<UILabel>();
		icon.dragContents = go.AddComponent<UIDragScrollView>();
		return icon;
	}

	static CouplingCheckWindow Coupling(BirdCage c)
	{
		var w = Inactive(null, "CouplingCheckWindow").AddComponent<CouplingCheckWindow>();
		w.window = Window(null, "CouplingMessageWindow");
		var t = w.window.transform;
		w.checkObject = Object(t, "Check");
		w.startObject = Object(w.checkObject.transform, "Start");
		w.waitObject = Object(w.checkObject.transform, "Wait");
		w.finishObject = Object(w.checkObject.transform, "Finish");
		w.restTimeLabel = Object(w.waitObject.transform, "RestTime").AddComponent<UILabel>();
		w.leftCat = Bird(t, "Left", true);
		w.rightCat = Bird(t, "Right", true);
		w.babyObject = Object(t, "Baby");
		w.babyCat = Bird(w.babyObject.transform, "BabyBird", true);
		w.bornObject = Object(w.babyObject.transform, "Born");
		w.newObject = Object(w.babyObject.transform, "New");
		w.notBornObject = Object(w.babyObject.transform, "NotBorn");
		// The three bird pictures are activated only after their fields are set.
		foreach (var bird in new[] { w.leftCat, w.rightCat, w.babyCat })
		{
			bird.gameObject.SetActive(true);
		}
		w.gameObject.SetActive(true);
		return w;
	}

	static CatStatusWindow Status(BirdCage c)
	{
		var s = Inactive(null, "CatStatusWindow").AddComponent<CatStatusWindow>();
		s.cageManager = c.cage;
		s.catStatusWindow = Window(null, "StatusMessageWindow");
		var t = s.catStatusWindow.transform;
		s.iconSprite = Bird(t, "StatusBird", true);
		s.iconSprite.gameObject.SetActive(true);
		s.titleLabel = Label(t, "Title");
		s.catNameDesLabel = Label(t, "NameDes");
		s.strokeNumDesLabel = Label(t, "StrokeDes");
		s.eatNumDesLabel = Label(t, "EatDes");
		s.catNameLabel = Label(t, "Name");
		s.strokeNumLabel = Label(t, "Stroke");
		s.eatNumLabel = Label(t, "Eat");
		s.noNameLabel = Label(t, "NoName");
		s.loveDesLabel = Label(t, "LoveDes");
		s.loveBarSprite = Object(t, "LoveBar").AddComponent<UISprite>();
		s.loveMaxLabel = Label(t, "LoveMax");
		s.nameButtonLabel = Label(t, "NameButton");
		s.mixButtonSprite = Object(t, "MixButton").AddComponent<UISprite>();
		s.breedLabel = Label(t, "Breed");
		s.skillLabel = Label(t, "Skill");
		s.babyIconSprite = Object(t, "BabyIcon").AddComponent<UISprite>();
		s.background = Object(t, "Background").AddComponent<UISprite>();
		s.sellButton = Object(t, "SellButton");
		s.sellButtonSprite = s.sellButton.AddComponent<UISprite>();
		s.desLabel = Label(s.sellButton.transform, "Label");
		s.numLabel = Label(s.sellButton.transform, "Price");
		s.priceTypeSprite = Object(s.sellButton.transform, "PriceType").AddComponent<UISprite>();
		s.effectButton = Object(t, "EffectButton").AddComponent<UISprite>();
		s.checkWindow = Window(null, "SellCheckWindow");
		s.removeEffectCheckWindow = Window(null, "RemoveEffectCheckWindow");
		s.goodByeWindow = Window(null, "GoodByeWindow");
		var g = s.goodByeWindow.transform;
		s.babyMove = Object(g, "BabyMove");
		s.babyScale = Object(s.babyMove.transform, "BabyScale");
		s.babySprite = Bird(s.babyScale.transform, "GoodByeBird", true);
		s.babySprite.gameObject.SetActive(true);
		s.myHouseSprite = Object(g, "MyHouse").AddComponent<UISprite>();
		s.otherHouseSprite = Object(g, "OtherHouse").AddComponent<UISprite>();
		s.heartObject = Inactive(g, "Heart");
		// Fixed start and end points for the goodbye animation's bird and heart.
		s.babyEndPosMy = new Vector3(0, 100, 0);
		s.babyStartPosOther = new Vector3(150, 100, 0);
		s.babyEndPosOther = new Vector3(200, 150, 0);
		s.heartEndPos = new Vector3(200, 250, 0);

		var input = Inactive(null, "CatNameInputWindow");
		c.nameInput = input.AddComponent<NameInputWindow>();
		c.nameInput.catNameFlag = true;
		c.nameInput.window = Window(null, "NameMessageWindow");
		c.nameInput.titleText = Label(c.nameInput.window.transform, "Title");
		c.nameInput.inputName = Object(c.nameInput.window.transform, "Input").AddComponent<UIInput>();
		c.nameInput.inputName.label = Label(c.nameInput.inputName.transform, "Label");
		input.SetActive(true);
		s.catNameInputWindow = c.nameInput;
		// The status window and the cage hold the same naming window.
		c.cage.nameInputWindow = c.nameInput;
		return s;
	}

	static BuyDiamondButton BuyButton(BirdCage c, string name)
	{
		// Every buy button opens the one shared buy window of this build.
		var button = Object(null, name).AddComponent<BuyDiamondButton>();
		button.buyDiamondWindow = c.buyWindow;
		return button;
	}

	/// <summary>A bird picture (CatManager), inactive so its fields are set before it wakes.</summary>
	static CatManager Bird(Transform parent, string name, bool icon)
	{
		var bird = Inactive(parent, name).AddComponent<CatManager>();
		bird.catSprite = Object(bird.transform, "Sprite").AddComponent<UISprite>();
		bird.catSprite.width = 100;
		bird.iconFlag = icon;
		return bird;
	}

	/// <summary>A message window with its text label.</summary>
	static MessageWindow Window(Transform parent, string name)
	{
		var go = Inactive(parent, name);
		var window = go.AddComponent<MessageWindow>();
		window.textMesh = Label(go.transform, "Text");
		go.SetActive(true);
		return window;
	}

	static UISprite Badge(GameObject icon, string name)
	{
		return Inactive(icon.transform, name).AddComponent<UISprite>();
	}

	static UILabel Label(Transform parent, string name)
	{
		return Object(parent, name).AddComponent<UILabel>();
	}

	static GameObject Object(Transform parent, string name)
	{
		var go = new GameObject(name);
		// A null parent leaves the object at the scene root.
		if (parent != null)
		{
			go.transform.parent = parent;
		}
		return go;
	}

	static GameObject Inactive(Transform parent, string name)
	{
		var go = Object(parent, name);
		// Deactivated before any component is added, so Unity holds back Awake and OnEnable until
		// the caller activates it.
		go.SetActive(false);
		return go;
	}

	public static void Set(object target, string field, object value)
	{
		// Only non-public instance fields declared on the target's runtime type are found; a wrong
		// name makes GetField return null and SetValue throw.
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
	}
}
