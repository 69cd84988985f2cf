/*
 * Drives the cage scene and several small components end to end through the EngineHost harness.
 * Each cage test seeds save rows and flags through CageHost helpers (Bird, Item, iconBirds,
 * extraScene) and then loads the scene. It then acts by SendMessage, simulated touches or stepped
 * frames, and asserts on component fields, saved data and server requests. extraScene is assigned
 * before LoadCage and receives the scene root, so a test can build extra objects and wire them
 * into the cage. Static state such as CageManager's tutorial flags, VisitManager.VisitMode,
 * ZoomOutButton.zoomeOutFlag and AdManager.Enabled outlives a single step, so later assertions in
 * a test depend on the order of the earlier steps.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The cage tutorials, dress-up, effects, visiting, rain, zoom, map touch, flick and the small parts.</summary>
public class CageExtrasTests : CageHost
{
	/// <summary>
	/// Goes through the same localization lookup as the game, so label assertions compare against
	/// whatever text the key resolves to rather than a copied string.
	/// </summary>
	static string Text(string key)
	{
		return LocalizationCustom.Get(key, LocalizationCustom.LocalizeType.Normal);
	}

	/// <summary>Waits for SceneManager2 to have loaded the scene once more.</summary>
	static void WaitForLoad(string scene)
	{
		// Counts the loads of this scene seen so far, so that a reload of the scene already open
		// is still detected: the wait ends only when the count grows past this number, within the
		// limit of 600 given to RunUntil.
		int loads = EngineHost.LoadedScenes.Count(s => s == scene);
		Assert.True(EngineHost.RunUntil(() => EngineHost.LoadedScenes.Count(s => s == scene) > loads, 600));
		// A few extra frames let the reloaded scene's objects run before anything is asserted on
		// them.
		EngineHost.RunFrames(5);
	}

	[Fact]
	public void CareTutorialLeadsFromChoosingABirdToCleaningTheCage()
	{
		// Removing the saved flag makes the care tutorial start from its first step instead of
		// being skipped as already done.
		PlayerPrefs.DeleteKey("CatTutorialFlagKey");
		// A fixed seed makes the dust and other random placement the same on every run, so the
		// finger positions below can be checked exactly.
		Random.InitState(17);
		SaveData.instance.data.dustTimer = 0f;
		Bird(1, 0, use: ORMAccess.UseFlagType.Get);
		// The bowl the tutorial later points at; after the click the test expects foodNum to reach
		// foodMax.
		Item(ORMAccess.CategoryType.Bowl, 1, 0, -150, state06: 0);
		iconBirds = new[] { 1 };
		LoadCage();

		// The finger shows the bird collection button.
		Assert.True(cage.finger.gameObject.activeSelf);
		// At compares the finger's local position with the given point.
		At(61f, 318f, cage.finger.transform);
		Assert.Equal(Text("611"), cage.tutorialLabel.text);
		Assert.False(cage.catDraggablePanel.enabled);
		// The collection opens (its button sends the step), and the starter bird is put in the cage.
		cage.gameObject.SendMessage("SetFinger", "1");
		EngineHost.Step();
		Assert.Equal(Text("612"), cage.tutorialLabel.text);
		// Puts bird 1 in the cage at scale 1.1; the true result means the change was accepted.
		Assert.True(cage.ChangeCatAtlas(1, 0, 1.1f));
		EngineHost.Step();
		Assert.False(cage.tutorialMessage.activeSelf);
		// Closed, the finger goes to the bird: stroke it.
		cage.gameObject.SendMessage("CheckCatDisp");
		EngineHost.Step();
		CatManager bird = BirdOf(1, 0);
		Assert.Equal(Text("618"), cage.tutorialLabel.text);
		// The finger sits 70 above the bird it points at, the same offset checked for the dust
		// further down.
		Assert.Equal(bird.transform.localPosition.y + 70f, cage.finger.transform.localPosition.y, 1);
		// The bird is moved to a known spot and its motion stopped so it cannot walk away between
		// the press and the release, which would make the stroke miss.
		bird.transform.localPosition = new Vector3(-150f, 100f, 0f);
		bird.ChangeMotion(CatManager.MotionType.None);
		Finger(ScreenOf(bird.transform.localPosition), TouchPhase.Began);
		Release(ScreenOf(bird.transform.localPosition));
		// Stroked: now fill the bowl.
		Assert.Equal(Text("617"), cage.tutorialLabel.text);
		At(0f, -100f, cage.finger.transform);
		cage.bowl.gameObject.SendMessage("OnClick");
		EngineHost.Step();
		Assert.Equal(cage.bowl.foodMax, cage.bowl.foodNum);
		// Filled: now the dust.
		Assert.Equal(Text("619"), cage.tutorialLabel.text);
		// Dust exists here because of the zeroed timer and the seed set at the start.
		DustManager[] dust = Object.FindObjectsOfType<DustManager>();
		Assert.NotEmpty(dust);
		Assert.Equal(dust[0].transform.localPosition.y + 70f, cage.finger.transform.localPosition.y, 1);
		// The flag stays false until every piece is gone; clearing only some would leave the
		// tutorial running.
		Assert.False(CageManager.CatTutorialFlag);
		foreach (DustManager piece in dust)
		{
			piece.gameObject.SendMessage("OnClick");
			// Two frames per piece give each cleared piece time to go before the next one is
			// tapped.
			EngineHost.RunFrames(2);
		}

		// All clean: the tutorial is over, for good, and the finger shows the stage button.
		EngineHost.Step();
		Assert.True(CageManager.CatTutorialFlag);
		// The finished tutorial is written to PlayerPrefs as 1, which is why the first step
		// deletes this key.
		Assert.Equal(1, PlayerPrefs.GetInt("CatTutorialFlagKey"));
		Assert.Equal(Text("613"), cage.tutorialLabel.text);
		At(120f, -212f, cage.finger.transform);
		NoExceptions();
	}

	[Fact]
	public void BreedingTutorialStartsWithTwoBirdsAtLevelThreeAndFollowsTheMenu()
	{
		SaveData.instance.data.level = 3;
		// Second argument 0 marks a bird not born of breeding; Bird(3, 1) further down is the
		// contrast.
		Bird(1, 0);
		Bird(2, 0);
		iconBirds = new[] { 1, 2 };
		GameObject finger = null, breath = null;
		var parents = new List<GameObject>();
		BoxCollider magnifier = null, breedingTab = null;
		// Builds the objects the breeding tutorial moves through: a finger, a holder and a breath
		// object that gets reparented per step, a list of step parents, one magnifier collider and
		// the buy dialog.
		extraScene = root =>
		{
			cage.catSelectWindow.header = Inactive("Header", root.transform).AddComponent<Header>();
			finger = new GameObject("MixFinger");
			finger.transform.parent = root.transform;
			GameObject fingerHolder = new GameObject("FingerHolder");
			fingerHolder.transform.parent = finger.transform;
			breath = new GameObject("Breath");
			breath.transform.parent = fingerHolder.transform;
			// Eleven empty slots let the list be indexed by step number; only steps 1 and 3 get an
			// object, as only those are reached by reparenting here.
			for (int i = 0; i < 11; i++)
			{
				parents.Add(null);
			}
			parents[1] = new GameObject("MenuBreedingButton");
			parents[3] = new GameObject("BreedingTab");
			breedingTab = parents[3].AddComponent<BoxCollider>();
			// Starting disabled makes step 2 wait; enabling it later is what lets the tutorial
			// advance.
			breedingTab.enabled = false;
			magnifier = new GameObject("Magnifier").AddComponent<BoxCollider>();
			Set(cage, "mixFinger", finger);
			Set(cage, "mixBreathMove", breath);
			Set(cage, "mixTutorialPanel", new GameObject("MixTutorialPanel").AddComponent<UIPanel>());
			Set(cage, "mixTutorialParentObjList", parents);
			Set(cage, "enableMagniList", new List<BoxCollider> { magnifier });
			GameObject buyDialog = new GameObject("BuyDiamondWindow");
			// Inactive counts as closed, which is what sends step 6 back to step 5 below.
			buyDialog.SetActive(false);
			Set(cage, "buyDiamondWindow", buyDialog);
		};
		LoadCage();

		// Two unbred birds at level 3: the finger shows the menu button, the magnifiers are off.
		Assert.False(CageManager.MixTutorialFlag);
		Assert.Equal(0, CageManager.MixTutorialIndex);
		At(-40f, -200f, finger.transform);
		Assert.Equal(180f, finger.transform.localEulerAngles.z, 1);
		Assert.False(magnifier.enabled);
		// Step 1 is the menu's breeding button, so it needs the menu open.
		cage.gameObject.SendMessage("SetMixFinger", "1");
		Assert.Equal(0, CageManager.MixTutorialIndex);
		cage.menuWindow.Open();
		EngineHost.Step();
		cage.gameObject.SendMessage("SetMixFinger", "1");
		Assert.Equal(1, CageManager.MixTutorialIndex);
		// Each step reparents the breath object under that step's entry in the parent list, so the
		// finger follows the button it points at.
		Assert.True(breath.transform.parent == parents[1].transform);
		At(0f, -85f, finger.transform);
		// Step 2 waits, finger hidden, until the breeding tab can be tapped; then it points there.
		cage.gameObject.SendMessage("SetMixFinger", "2");
		Assert.False(finger.activeSelf);
		EngineHost.Step();
		// After one frame the index reads 2 and the finger is still hidden, because the tab
		// collider is disabled.
		Assert.Equal(2, CageManager.MixTutorialIndex);
		breedingTab.enabled = true;
		EngineHost.Step();
		Assert.Equal(3, CageManager.MixTutorialIndex);
		Assert.True(finger.activeSelf);
		Assert.True(breath.transform.parent == parents[3].transform);
		// Step 6 waits on the buy dialog; closed with no breeding done, it goes back to step 5.
		cage.gameObject.SendMessage("SetMixFinger", "6");
		EngineHost.Step();
		Assert.Equal(5, CageManager.MixTutorialIndex);

		// A bird born of breeding: the tutorial counts as done, and stays done.
		Bird(3, 1);
		// Reloads the bird list from the save so the new bred bird is seen when the scene loads
		// again.
		SaveData.instance.LoadUserCat();
		EngineHost.LoadScene("Cage");
		EngineHost.RunFrames(2);
		Assert.True(CageManager.MixTutorialFlag);
		// couplingFree is set to 1 along with the finished flag.
		Assert.Equal(1, SaveData.instance.data.couplingFree);
		Assert.Equal(1, PlayerPrefs.GetInt("MixTutorialFlagKey"));
		NoExceptions();
	}

	[Fact]
	public void DressUpModeShowsTheOwnedItemsAndWearsThemUpToTheCapacity()
	{
		// Two copies of head item 2 (identities 1 and 2) make the "x2" count below; the clothes
		// item has a single copy.
		Item(ORMAccess.CategoryType.Head, 2, 0, 0, identity: 1, use: ORMAccess.UseFlagType.Get);
		Item(ORMAccess.CategoryType.Head, 2, 0, 0, identity: 2, use: ORMAccess.UseFlagType.Get);
		Item(ORMAccess.CategoryType.Clothes, 1, 0, 0, identity: 1, use: ORMAccess.UseFlagType.Get);
		// Capacity 1 means the second item worn must be refused.
		SaveData.instance.data.dressCapacity = 1;
		DressUpWindow window = null;
		GameObject normal = null, dress = null;
		// The normal buttons and the dress-up object go in the cage's two mode lists, so loading
		// the cage in either mode shows one group and hides the other.
		extraScene = root =>
		{
			normal = new GameObject("CageButtons");
			normal.transform.parent = root.transform;
			dress = new GameObject("DressUp");
			dress.transform.parent = root.transform;
			dress.SetActive(false);
			window = dress.AddComponent<DressUpWindow>();
			window.cageManager = cage;
			window.capacityWindow = new GameObject("Capacity").AddComponent<MessageWindow>();
			window.capacityWindow.textMesh = window.capacityWindow.gameObject.AddComponent<UILabel>();
			GameObject itemObject = new GameObject("DressUpItem");
			itemObject.transform.parent = dress.transform;
			// The item template the window copies for each entry: a sprite, a count label and the
			// worn marker.
			DressUpItem item = itemObject.AddComponent<DressUpItem>();
			item.itemSprite = itemObject.AddComponent<UISprite>();
			item.numLabel = new GameObject("Num").AddComponent<UILabel>();
			item.numLabel.transform.parent = itemObject.transform;
			item.useObject = new GameObject("Use");
			item.useObject.transform.parent = itemObject.transform;
			window.itemBase = item;
			cage.nomalCageObjectList.Add(normal);
			cage.dressUpSceneObjectList.Add(dress);
		};
		LoadCage();
		Assert.True(normal.activeSelf);
		Assert.False(dress.activeSelf);

		// The dress-up button reloads the cage in dress-up mode.
		cage.gameObject.SendMessage("SetDressUpScene");
		WaitForLoad("Cage");
		Assert.True(CageManager.DressUpScene);
		Assert.False(normal.activeSelf);
		Assert.True(dress.activeSelf);
		// The head tab lists head item 2, owned twice, by its id.
		Assert.Equal(2, window.dressUpItemList.Count);
		Assert.Null(window.dressUpItemList[0]);
		DressUpItem hat = window.dressUpItemList[1];
		Assert.Equal("x2", hat.numLabel.text);
		Assert.Equal("head_2", hat.itemSprite.spriteName);
		Assert.False(hat.useObject.activeSelf);

		// Tapped, it is worn.
		hat.gameObject.SendMessage("OnClick");
		Assert.Equal(1, SaveData.instance.GetDressUseNum());
		Assert.True(window.dressUpItemList[1].useObject.activeSelf);
		// One worn is the capacity: the clothes are not put on, the window says why.
		dress.SendMessage("SelectClothes");
		window.dressUpItemList[0].gameObject.SendMessage("OnClick");
		Assert.True(window.capacityWindow.openFlag);
		// Row takes the category, the item id and the identity; the clothes row's use_flag is
		// still -1 after the refused tap.
		Assert.Equal(-1, Row(ORMAccess.CategoryType.Clothes, 1, 1).use_flag);
		// The hat tapped again comes off.
		dress.SendMessage("SelectHead");
		window.dressUpItemList[1].gameObject.SendMessage("OnClick");
		Assert.Equal(0, SaveData.instance.GetDressUseNum());

		// And back to the cage.
		cage.gameObject.SendMessage("SetDressUpScene");
		WaitForLoad("Cage");
		Assert.False(CageManager.DressUpScene);
		Assert.True(normal.activeSelf);
		NoExceptions();
	}

	[Fact]
	public void VisitedCageIsBuiltFromTheServerAndStrokesThereGoBackToIt()
	{
		GameServer.User friend = server.Store.GetOrCreateUser("friend-device");
		friend.Fields["user_name"] = "Piyo";
		// Each cat's s is its scale in hundredths: 120 gives 1.2 and 90 gives 0.9, as checked
		// after the visit.
		friend.Ouchi["cats"] = "[{\"id\":3,\"s\":120},{\"id\":5,\"s\":90}]";
		friend.Ouchi["bowl"] = "{\"id\":2,\"x\":100,\"y\":-150}";
		friend.Ouchi["decoration"] = "[{\"id\":1,\"x\":-100,\"y\":50}]";
		Bird(1, 0);
		// The dust timer is zeroed here too, yet the visited cage must show no dust.
		SaveData.instance.data.dustTimer = 0f;
		LoadCage();

		// Visit: the friend's cage comes from the server, and the cage loads again with it.
		cage.visitManager.Visit(friend.UserId);
		WaitForLoad("Cage");
		Assert.True(VisitManager.VisitMode);
		Assert.Equal("Piyo", VisitManager.userOuchiInfo.user_name);
		Assert.Equal(new[] { 3, 5 }, ActiveBirds().Select(b => b.catNo));
		// Visited birds are found with -1 as the second argument, unlike the home birds.
		Assert.Equal(1.2f, BirdOf(3, -1).scale, 3);
		Assert.Equal(0.9f, BirdOf(5, -1).scale, 3);
		Assert.Equal(2, cage.bowl.itemNo);
		At(100f, -150f, cage.bowl.transform);
		Assert.Equal(1, cage.decorationManager.decorationList.Single().itemNo);
		Assert.Empty(Object.FindObjectsOfType<DustManager>());

		// A stroke there is the friend's: sent to the server, nothing counted at home.
		CatManager bird = BirdOf(3, -1);
		bird.transform.localPosition = new Vector3(-150f, 100f, 0f);
		bird.ChangeMotion(CatManager.MotionType.None);
		Finger(ScreenOf(bird.transform.localPosition), TouchPhase.Began);
		Release(ScreenOf(bird.transform.localPosition));
		Assert.Equal(CatManager.MotionType.Stroke, bird.motionType);
		// The stroke raises friendStrokeGetNum and leaves CatManager.StrokeNum at 0, so it does
		// not count as a stroke at home.
		Assert.Equal(1, SaveData.instance.data.friendStrokeGetNum);
		Assert.Equal(0, CatManager.StrokeNum);
		// The request goes out asynchronously, so the test waits for it with a limit of 600 rather
		// than checking right away.
		Assert.True(EngineHost.RunUntil(() => server.Requests.Any(r => r.Route == "history/insertUserAction" && r.Form["action_category"] == "103"), 600));
		GameServer.ReceivedRequest sent = server.Requests.Last(r => r.Route == "history/insertUserAction");
		// action_state01 carries the friend's user id as text and action_state02 is "0".
		Assert.Equal(friend.UserId.ToString(), sent.Form["action_state01"]);
		Assert.Equal("0", sent.Form["action_state02"]);
		// Its furniture stays put.
		Hold(ScreenOf(cage.bowl.transform.localPosition), 0.8f);
		Assert.False(cage.bowl.stationaryMove.catchFlag);
		Release(ScreenOf(cage.bowl.transform.localPosition));

		// Home again.
		cage.visitManager.ReturnHome();
		WaitForLoad("Cage");
		Assert.False(VisitManager.VisitMode);
		Assert.Equal(new[] { 1 }, ActiveBirds().Select(b => b.catNo));
		NoExceptions();
	}

	[Fact]
	public void BoughtEffectGoesToTheBirdChosenFromTheList()
	{
		Bird(1, 0);
		// Bird 2 already wears effect 3, so it must be left out of the list of birds to choose
		// from.
		Bird(2, 0, effect: 3);
		Bird(4, 0, use: ORMAccess.UseFlagType.Get);
		Item(ORMAccess.CategoryType.Effect, 2, 0, 0, identity: 1, use: ORMAccess.UseFlagType.Get);
		// Registered prefabs let the effect objects be created; Unity names each copy with
		// "(Clone)", which the final assertions check.
		EngineHost.RegisterPrefab("Bird_Ef_2", new GameObject("Bird_Ef_2"));
		EngineHost.RegisterPrefab("Bird_Ef_3", new GameObject("Bird_Ef_3"));
		iconBirds = new[] { 1, 2, 4 };
		EffectSetCatList list = null;
		MessageWindow confirm = null;
		TouchMessage confirmButton = null;
		extraScene = root =>
		{
			GameObject status = Inactive("CatStatusWindow", root.transform);
			cage.catStatusWindow = status.AddComponent<CatStatusWindow>();
			cage.catStatusWindow.catStatusWindow = status.AddComponent<MessageWindow>();
			GameObject windowObject = new GameObject("EffectSetCatList");
			windowObject.transform.parent = root.transform;
			list = windowObject.AddComponent<EffectSetCatList>();
			list.window = windowObject.AddComponent<MessageWindow>();
			confirm = new GameObject("EffectCheck").AddComponent<MessageWindow>();
			confirmButton = new GameObject("Yes").AddComponent<TouchMessage>();
			// The confirm button's one send object names EffectSelect, so clicking it applies the
			// chosen effect.
			confirmButton.sendObjects.Add(new TouchMessage.SendObject { methodName = "EffectSelect" });
			// The icon template: the bird picture, its name and marks.
			GameObject iconObject = Inactive("CatIcon", windowObject.transform);
			CatIcon icon = iconObject.AddComponent<CatIcon>();
			icon.cageManager = cage;
			icon.effectCheckWindow = confirm;
			icon.effectAction = confirmButton;
			icon.nameLabel = iconObject.AddComponent<UILabel>();
			icon.dragContents = iconObject.AddComponent<UIDragScrollView>();
			icon.iconSprite = iconObject.AddComponent<UISprite>();
			icon.heartSprite = new GameObject("Heart").AddComponent<UISprite>();
			icon.heartSprite.transform.parent = iconObject.transform;
			icon.heartSprite.gameObject.SetActive(false);
			icon.lockSprite = new GameObject("Lock").AddComponent<UISprite>();
			icon.lockSprite.transform.parent = iconObject.transform;
			icon.lockSprite.gameObject.SetActive(false);
			GameObject birdObject = new GameObject("Bird");
			birdObject.transform.parent = iconObject.transform;
			icon.catManager = birdObject.AddComponent<CatManager>();
			icon.catManager.iconFlag = true;
			icon.catManager.catSprite = birdObject.AddComponent<UISprite>();
			list.catIconBase = icon;
			cage.efcatWindow = list;
		};
		LoadCage();
		// As the effect shop leaves them after effect 2 was bought.
		EffectShopItem.buyItemNum = 2;
		EffectShopItem.buyItemidentityNo = 1;

		// The list shows the birds without an effect.
		cage.gameObject.SendMessage("EffectCatSelect");
		Assert.True(list.window.openFlag);
		// Birds 1 and 4 are listed in order; bird 2 is dropped because it has an effect.
		Assert.Equal(new[] { 1, 4 }, list.catIconList.Select(i => i.catManager.catNo));
		// Bird 1 chosen and confirmed: it wears the effect, the effect is in use, the cage reloads.
		list.catIconList[0].gameObject.SendMessage("SelectCat");
		Assert.True(confirm.openFlag);
		// Confirming closes the list, writes effect 2 into bird 1's state09, marks the effect row
		// in use and reloads the cage.
		confirmButton.gameObject.SendMessage("OnClick");
		Assert.False(list.window.openFlag);
		Assert.Equal(2, Row(ORMAccess.CategoryType.Cat, 1).state09);
		Assert.Equal(0, Row(ORMAccess.CategoryType.Effect, 2, 1).use_flag);
		WaitForLoad("Cage");
		Assert.Equal("Bird_Ef_2(Clone)", BirdOf(1, 0).objectEffect.name);
		// Bird 2 keeps its earlier effect 3 through the reload.
		Assert.Equal("Bird_Ef_3(Clone)", BirdOf(2, 0).objectEffect.name);
		NoExceptions();
	}

	[Fact]
	public void RainKeepsFallingInDropsThatGoAtTheBottom()
	{
		EngineHost.LoadScene("Cage");
		Random.InitState(5);
		GameObject rainObject = Inactive("Rain");
		Rain rain = rainObject.AddComponent<Rain>();
		GameObject dropObject = Inactive("Drop", rainObject.transform);
		dropObject.transform.localPosition = new Vector3(0f, 300f, 0f);
		RainDrop drop = dropObject.AddComponent<RainDrop>();
		drop.sprite = dropObject.AddComponent<UISprite>();
		// Set writes the rain's private template field before activation, so the rain finds the
		// drop when it starts.
		Set(rain, "dropBase", drop);
		rainObject.SetActive(true);
		dropObject.SetActive(true);
		EngineHost.Step();

		// Ten drops to begin with, 700 wide, up to 100 above the template, at 250 to 550 a second.
		var drops = (List<RainDrop>)Get(rain, "rainDropList");
		Assert.Equal(10, drops.Count);
		Assert.False(dropObject.activeSelf);
		Assert.All(drops, d => Assert.InRange(d.transform.localPosition.x, -350f, 350f));
		// The lower bound 290 rather than 300 leaves room for one step of fall: at 550 a second
		// and 60 steps a second that is about 9.2.
		Assert.All(drops, d => Assert.InRange(d.transform.localPosition.y, 290f, 400f));
		Assert.All(drops, d => Assert.InRange(d.speed, 250f, 550f));
		// More fall in, and a drop that passes the bottom is gone.
		RainDrop first = drops[0];
		// Three seconds of steps; after every one no drop may be below -250, so drops are removed
		// as soon as they pass the bottom.
		for (int i = 0; i < 60 * 3; i++)
		{
			EngineHost.Step();
			Assert.All(drops, d => Assert.True(d.transform.localPosition.y >= -250f));
		}
		// Unity's == compares destroyed objects as null, which is how the removed first drop is
		// detected.
		Assert.True(first == null);
		Assert.InRange(drops.Count, 40, 120);
		// Turned off, every drop goes.
		List<RainDrop> last = drops.ToList();
		rainObject.SetActive(false);
		EngineHost.Step();
		Assert.Empty(drops);
		Assert.All(last, d => Assert.True(d == null));
		NoExceptions();
	}

	[Fact]
	public void ZoomOutButtonSellsTheWideCageThenTurnsTheViewToThePanorama()
	{
		// Forty stage entries of 3 stars each are the progress at which the zoom button is
		// expected to show.
		SaveData.instance.data.stageStars = Enumerable.Repeat(3, 40).ToList();
		ZoomOutButton button = null;
		var cameras = new Camera[3];
		// Three orthographic cameras with aspect and drag components, and the windows the button
		// opens in each state.
		extraScene = root =>
		{
			GameObject buttonObject = Inactive("ZoomOutButton", root.transform);
			button = buttonObject.AddComponent<ZoomOutButton>();
			button.cagemanager = cage;
			for (int i = 0; i < 3; i++)
			{
				cameras[i] = new GameObject("Camera" + i).AddComponent<Camera>();
				cameras[i].orthographic = true;
				cameras[i].transform.parent = root.transform;
			}
			button.camera1 = cameras[0];
			button.camera2 = cameras[1];
			button.camera3 = cameras[2];
			button.camera1Aspect = cameras[0].gameObject.AddComponent<AdjustAspect>();
			button.camera2Aspect = cameras[1].gameObject.AddComponent<AdjustAspect>();
			button.camera3Aspect = cameras[2].gameObject.AddComponent<AdjustAspect>();
			button.dragcamera1 = cameras[0].gameObject.AddComponent<UIDraggableCamera>();
			button.ui = new GameObject("UI");
			button.buttonSprite = buttonObject.AddComponent<UISprite>();
			button.buyWindow = new GameObject("Buy").AddComponent<MessageWindow>();
			button.noticeWindow = new GameObject("Notice").AddComponent<MessageWindow>();
			button.helpWindow = new GameObject("Help").AddComponent<MessageWindow>();
			button.firstnoticeWindow = new GameObject("FirstNotice").AddComponent<MessageWindow>();
			button.screenShotPortlateObj = new GameObject("PortraitShot");
			button.screenShotlandScapeObj = new GameObject("LandscapeShot");
			button.positionObj = new GameObject("Position");
			buttonObject.SetActive(true);
		};
		LoadCage();
		// 40 stages played: the button shows, offering the wider cage, told once.
		Assert.True(button.gameObject.activeSelf);
		Assert.Equal("extension_jp", button.buttonSprite.spriteName);
		Assert.True(button.firstnoticeWindow.openFlag);
		// Not bought yet: the click opens the buy window and leaves the view as it is.
		button.SendMessage("OnClick");
		Assert.True(button.buyWindow.openFlag);
		Assert.False(ZoomOutButton.zoomeOutFlag);
		// Bought but the cage not yet widened: a notice.
		SaveData.instance.data.cageExtension = 1;
		button.SendMessage("OnClick");
		Assert.True(button.noticeWindow.openFlag);
		Assert.False(ZoomOutButton.zoomeOutFlag);

		// Wide: the screen turns to landscape and the cameras letterbox to 5:3.
		SaveData.instance.data.cagesize = 1;
		button.SendMessage("OnClick");
		EngineHost.Step();
		Assert.True(ZoomOutButton.zoomeOutFlag);
		Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);
		Assert.False(button.ui.activeSelf);
		Assert.Equal(Vector2.zero, button.dragcamera1.scale);
		Assert.Equal("panorama_back_jp", button.buttonSprite.spriteName);
		Assert.Equal(new Vector3(240f, 55f, 0f), cameras[0].transform.localPosition);
		Assert.Equal(0.9f, cameras[0].orthographicSize);
		Assert.Equal(0.6f, cameras[2].orthographicSize);
		// Landscape 1136 by 640 is 1.775 wide against 5:3 at 1.667, a ratio of about 1.065; the
		// camera rect width is its inverse, about 0.939, at full height.
		float wide = (1136f / 640f) / (5f / 3f);
		Assert.Equal(1f / wide, cameras[0].rect.width, 3);
		Assert.Equal(1f, cameras[0].rect.height, 3);

		// Back: portrait, 3:5, the UI again.
		button.SendMessage("OnClick");
		EngineHost.Step();
		Assert.False(ZoomOutButton.zoomeOutFlag);
		Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
		Assert.True(button.ui.activeSelf);
		Assert.Equal(1f, cameras[0].orthographicSize);
		// Back in portrait 640 by 1136 is 0.563 against 3:5 at 0.6, so the height is about 0.939
		// at full width.
		float tall = (640f / 1136f) / (3f / 5f);
		Assert.Equal(1f, cameras[0].rect.width, 3);
		Assert.Equal(tall, cameras[0].rect.height, 3);
		NoExceptions();
	}

	[Fact]
	public void MapPansWithOneFingerAndZoomsWithTwoInsideTheBackground()
	{
		EngineHost.LoadScene("StageSelect000");
		GameObject map = new GameObject("Map");
		Camera camera = new GameObject("MapCamera").AddComponent<Camera>();
		camera.orthographic = true;
		camera.transform.parent = map.transform;
		GameObject background = new GameObject("Background");
		background.transform.parent = map.transform;
		// The background's scale is the area the view may not leave; the pan and zoom limits below
		// come from it.
		background.transform.localScale = new Vector3(960f, 1200f, 1f);
		GameObject moverObject = Inactive("TouchMove", map.transform);
		TouchMove mover = moverObject.AddComponent<TouchMove>();
		mover.camera = camera;
		mover.background = background;
		MessageWindow window = new GameObject("Window").AddComponent<MessageWindow>();
		window.textMesh = window.gameObject.AddComponent<UILabel>();
		moverObject.SetActive(true);
		EngineHost.Step();

		// A drag moves the view the other way, and no further than the background's edge.
		Drag(new Vector2(300f, 500f), new Vector2(250f, 450f));
		Assert.Equal(new Vector3(50f, 50f, 0f), camera.transform.localPosition);
		// From x 50 a 600 pixel drag left would reach 650, but the view stops at 240.
		Drag(new Vector2(300f, 500f), new Vector2(-300f, 500f));
		Assert.Equal(240f, camera.transform.localPosition.x, 3);
		// From y 50 a 400 pixel drag up would reach -350, but the view stops at -200.
		Drag(new Vector2(300f, 500f), new Vector2(300f, 900f));
		Assert.Equal(-200f, camera.transform.localPosition.y, 3);

		// Two fingers closing zoom out, up to the background's size (1.5 here).
		Pinch(300f, 100f);
		Assert.Equal(1.5f, camera.orthographicSize, 3);
		// Opening, they zoom in to 0.65, and let go it eases back to 1.
		Pinch(100f, 400f);
		Assert.Equal(0.65f, camera.orthographicSize, 3);
		EngineHost.RunFrames(60);
		Assert.Equal(1f, camera.orthographicSize, 3);

		// While a window is open, drags do nothing.
		window.Open();
		Vector3 before = camera.transform.localPosition;
		Drag(new Vector2(300f, 500f), new Vector2(200f, 500f));
		Assert.Equal(before, camera.transform.localPosition);
		NoExceptions();
	}

	/// <summary>
	/// One finger pressed at from, moved in ten equal steps to to (step 5 is halfway), and lifted;
	/// the extra final step lets the release be handled before assertions.
	/// </summary>
	static void Drag(Vector2 from, Vector2 to)
	{
		EngineHost.SetTouches(new Touch { position = from, phase = TouchPhase.Began });
		EngineHost.Step();
		for (int i = 1; i <= 10; i++)
		{
			EngineHost.SetTouches(new Touch { position = from + (to - from) * (i / 10f), phase = TouchPhase.Moved });
			EngineHost.Step();
		}
		EngineHost.SetTouches(new Touch { position = to, phase = TouchPhase.Ended });
		EngineHost.Step();
		EngineHost.Step();
	}

	/// <summary>Two fingers about the screen's middle, from one distance apart to another.</summary>
	static void Pinch(float from, float to)
	{
		// The screen's middle for 640 by 1136.
		var middle = new Vector2(320f, 568f);
		for (int i = 0; i <= 20; i++)
		{
			// Half the current distance goes to each side; from 300 to 100, step 10 gives 200
			// apart, fingers at x 220 and 420.
			float half = Mathf.Lerp(from, to, i / 20f) / 2f;
			// Only the first frame is Began, so both fingers count as one continuous pinch.
			TouchPhase phase = i == 0 ? TouchPhase.Began : TouchPhase.Moved;
			EngineHost.SetTouches(new Touch { fingerId = 0, position = middle + new Vector2(-half, 0f), phase = phase },
				new Touch { fingerId = 1, position = middle + new Vector2(half, 0f), phase = phase });
			EngineHost.Step();
		}
	}

	[Fact]
	public void TouchOnTheStageMapSparklesWhileHeldAndFadesAfter()
	{
		EngineHost.LoadScene("StageSelect000");
		Camera camera = new GameObject("Camera").AddComponent<Camera>();
		camera.orthographic = true;
		// Half the screen height as orthographic size gives one world unit per pixel, with the
		// screen's centre at the origin.
		camera.orthographicSize = EngineHost.ScreenHeight / 2f;
		GameObject effect = Inactive("TouchParticle");
		TouchParticle touch = effect.AddComponent<TouchParticle>();
		touch.touchCamera = camera;
		touch.activeFalse = new GameObject("Effect");
		touch.activeFalse.transform.parent = effect.transform;
		touch.move = new GameObject("Move");
		touch.move.transform.parent = touch.activeFalse.transform;
		touch.sprite = touch.move.AddComponent<UISprite>();
		touch.tweenScale = touch.move.AddComponent<TweenScale>();
		touch.particle = touch.move.AddComponent<ParticleSystem>();
		touch.particleBase = new GameObject("Particle").AddComponent<ParticleSystem>();
		touch.particleBase.transform.parent = touch.activeFalse.transform;
		// Two-second particles that do not loop or start on their own, so the timing below comes
		// from the touch code alone.
		foreach (ParticleSystem p in new[] { touch.particle, touch.particleBase })
		{
			p.loop = false;
			p.playOnAwake = false;
			p.duration = 2f;
			p.startLifetime = 2f;
		}
		effect.SetActive(true);
		EngineHost.Step();
		var pool = (List<ParticleSystem>)Get(touch, "particleList");
		Assert.Equal(20, pool.Count);

		// A finger down: the sparkle starts where it touches.
		var at = new Vector2(420f, 668f);
		EngineHost.SetTouches(new Touch { position = at, phase = TouchPhase.Began });
		EngineHost.Step();
		Assert.True(touch.activeFalse.activeSelf);
		Assert.Equal(100f, touch.move.transform.position.x, 2);
		Assert.Equal(100f, touch.move.transform.position.y, 2);
		Assert.Equal(0.75f, touch.sprite.alpha);
		Assert.True(touch.particle.isPlaying);
		Assert.Equal(0, pool.Count(p => p.isPlaying));
		// Held past half the sparkle's life, the pool starts one every 0.1 s at the finger.
		for (int i = 0; i < 90; i++)
		{
			EngineHost.SetTouches(new Touch { position = at, phase = TouchPhase.Stationary });
			EngineHost.Step();
		}
		Assert.InRange(pool.Count(p => p.isPlaying), 4, 6);
		Assert.All(pool.Where(p => p.isPlaying), p => Assert.True(Vector2.Distance(new Vector2(100f, 100f), p.transform.position) < 0.01f));
		// Let go, it stays until the last one is done, then hides.
		EngineHost.RunFrames(60);
		Assert.True(touch.activeFalse.activeSelf);
		Assert.True(EngineHost.RunUntil(() => !touch.activeFalse.activeSelf, 60 * 3));
		NoExceptions();
	}

	[Fact]
	public void FlickedObjectEasesAfterTheFinger()
	{
		EngineHost.LoadScene("Cage");
		Camera camera = new GameObject("Camera").AddComponent<Camera>();
		camera.orthographic = true;
		// One world unit per pixel and a camera at z -10 so the card at z 0 is in view and screen
		// points map straight to world x and y.
		camera.orthographicSize = EngineHost.ScreenHeight / 2f;
		camera.transform.position = new Vector3(0f, 0f, -10f);
		GameObject board = new GameObject("Board");
		GameObject card = Inactive("Card", board.transform);
		card.transform.localPosition = new Vector3(100f, 0f, 0f);
		var flick = card.AddComponent<ObveZa.MonoBehaviour.Finger.Flick>();
		flick.mainCamera = camera;
		flick.speed = 10f;
		card.SetActive(true);
		EngineHost.Step();

		// Taken 20 right of its middle and moved: it follows, keeping the grip, easing in.
		Vector2 grip = ScreenOf(new Vector3(120f, 0f, 0f));
		EngineHost.SetTouches(new Touch { position = grip, phase = TouchPhase.Began });
		EngineHost.Step();
		Assert.Equal(100f, card.transform.position.x, 2);
		EngineHost.SetTouches(new Touch { position = grip + new Vector2(100f, 50f), phase = TouchPhase.Moved });
		EngineHost.Step();
		EngineHost.SetTouches(new Touch { position = grip + new Vector2(100f, 50f), phase = TouchPhase.Stationary });
		EngineHost.Step();
		// After one frame it has only eased part of the way, strictly between start and goal, at
		// speed 10.
		Assert.InRange(card.transform.position.x, 100.1f, 199f);
		for (int i = 0; i < 120; i++)
		{
			EngineHost.SetTouches(new Touch { position = grip + new Vector2(100f, 50f), phase = TouchPhase.Stationary });
			EngineHost.Step();
		}
		Assert.Equal(200f, card.transform.position.x, 1);
		Assert.Equal(50f, card.transform.position.y, 1);
		// Let go, it stays where it was put, under the board.
		EngineHost.RunFrames(10);
		Assert.Equal(200f, card.transform.position.x, 1);
		Assert.Same(board.transform, card.transform.parent);
		NoExceptions();
	}

	[Fact]
	public void AdBirdShowsOnlyWithItsAdAndFlapsItsWings()
	{
		EngineHost.LoadScene("Cage");
		Random.InitState(3);
		// AdBird builds each bird with its ad setting before activation; each call adds a new
		// object and leaves the earlier ones in the scene.
		ChangeCat shown = AdBird(Cross.AdSetting.ScreenSwitchingInterstitical);
		Cross.Android.Ad.AdManager.Enabled.Add(Cross.AdSetting.ScreenSwitchingInterstitical);
		try
		{
			EngineHost.Step();
			Assert.True(shown.gameObject.activeSelf);
			string first = shown.cat.spriteName;
			// The sprite name picks one of five birds with frame 4; after 50 frames it shows frame
			// 5, and 45 frames later frame 4 again.
			Assert.Matches("^ad_cat[1-5]_4$", first);
			EngineHost.RunFrames(50);
			Assert.Equal(first.Replace("_4", "_5"), shown.cat.spriteName);
			EngineHost.RunFrames(45);
			Assert.Equal(first, shown.cat.spriteName);
			// Visiting, it does not show.
			VisitManager.VisitMode = true;
			ChangeCat visiting = AdBird(Cross.AdSetting.ScreenSwitchingInterstitical);
			EngineHost.Step();
			Assert.False(visiting.gameObject.activeSelf);
		}
		finally
		{
			// The ad list and visit mode are static, so both are restored even when an assertion
			// fails, keeping later tests unaffected.
			Cross.Android.Ad.AdManager.Enabled.Remove(Cross.AdSetting.ScreenSwitchingInterstitical);
			VisitManager.VisitMode = false;
		}
		// With its ad off, it does not show either.
		ChangeCat hidden = AdBird(Cross.AdSetting.ScreenSwitchingInterstitical);
		EngineHost.Step();
		Assert.False(hidden.gameObject.activeSelf);
		NoExceptions();
	}

	static ChangeCat AdBird(Cross.AdSetting setting)
	{
		// Built inactive and activated only after the sprite and ad are set, so the component
		// starts with its fields in place.
		GameObject go = Inactive("AdBird");
		ChangeCat bird = go.AddComponent<ChangeCat>();
		bird.cat = go.AddComponent<UISprite>();
		bird.ad = go.AddComponent<Cross.Android.Ad.AdController>();
		bird.ad.adSetting = setting;
		go.SetActive(true);
		return bird;
	}

	[Fact]
	public void MeshMergerJoinsTheMeshesIntoOneSkinnedMeshBoneByBone()
	{
		EngineHost.LoadScene("Cage");
		GameObject merged = new GameObject("Merged");
		MeshMerger merger = merged.AddComponent<MeshMerger>();
		// An empty list to start with; the parts come in through Regist.
		merger.meshFilters = new MeshFilter[0];
		var material = new Material((Shader)null);
		var filters = new List<Component>();
		for (int i = 0; i < 2; i++)
		{
			GameObject part = new GameObject("Part" + i);
			part.transform.parent = merged.transform;
			MeshFilter filter = part.AddComponent<MeshFilter>();
			// Each part is one triangle; part 1 is shifted one unit right, so its second vertex is
			// (1, 1, 0).
			filter.mesh.vertices = new[] { new Vector3(i, 0f, 0f), new Vector3(i, 1f, 0f), new Vector3(i + 1, 0f, 0f) };
			filter.mesh.normals = new[] { Vector3.back, Vector3.back, Vector3.back };
			filter.mesh.uv = new[] { Vector2.zero, Vector2.up, Vector2.right };
			filter.mesh.triangles = new[] { 0, 1, 2 };
			part.AddComponent<MeshRenderer>().material = i == 0 ? material : new Material((Shader)null);
			filters.Add(filter);
		}

		// Merging two three-vertex parts gives six vertices; part 1's triangle indices are offset
		// by 3, giving 3, 4, 5.
		merger.Regist(filters.ToArray());
		SkinnedMeshRenderer skin = merged.GetComponent<SkinnedMeshRenderer>();
		Mesh mesh = skin.sharedMesh;
		Assert.Equal("Merged", mesh.name);
		Assert.Equal(6, mesh.vertices.Length);
		Assert.Equal(new Vector3(1f, 1f, 0f), mesh.vertices[4]);
		Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, mesh.triangles);
		// Each vertex is bound with full weight to the bone of the part it came from: 0 for part 0
		// and 1 for part 1.
		Assert.Equal(new[] { 0, 0, 0, 1, 1, 1 }, mesh.boneWeights.Select(w => w.boneIndex0));
		Assert.All(mesh.boneWeights, w => Assert.Equal(1f, w.weight0));
		Assert.Equal(6, mesh.uv.Length);
		Assert.Equal(new[] { filters[0].transform, filters[1].transform }, skin.bones);
		Assert.Equal(2, mesh.bindposes.Length);
		// The merged renderer takes its material from the first part, the only one holding this
		// instance.
		Assert.True(skin.material.shader == material.shader);
		NoExceptions();
	}

	[Fact]
	public void CopyPositionKeepsTheCopyOnItsBase()
	{
		EngineHost.LoadScene("Cage");
		GameObject parent = new GameObject("Parent");
		GameObject original = new GameObject("Base");
		original.transform.parent = parent.transform;
		GameObject copy = new GameObject("Copy");
		copy.transform.parent = parent.transform;
		// A scale of 2 on the copy checks that position and rotation are copied but scale is left
		// alone.
		copy.transform.localScale = new Vector3(2f, 2f, 1f);
		CopyPosition follower = copy.AddComponent<CopyPosition>();
		follower.baseObject = original;
		follower.copyObject = copy;
		original.transform.localPosition = new Vector3(10f, -20f, 3f);
		original.transform.localEulerAngles = new Vector3(0f, 0f, 30f);
		EngineHost.Step();
		Assert.Equal(new Vector3(10f, -20f, 3f), copy.transform.localPosition);
		Assert.Equal(30f, copy.transform.localEulerAngles.z, 3);
		Assert.Equal(new Vector3(2f, 2f, 1f), copy.transform.localScale);
		NoExceptions();
	}
}
