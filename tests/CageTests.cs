using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The Cage scene as the host builds it: the objects the scene holds (the bird template and its
/// parts, the furniture with their StationaryMove, the dust template, the HUD, the windows the code
/// reaches) with the references its inspector would set, on the first scene's databases. The
/// camera is orthographic with one world unit a screen pixel, so a local position p is at screen
/// p + (ScreenWidth/2, ScreenHeight/2).
/// </summary>
public abstract class CageHost : TestHost
{
	protected CageManager cage;
	protected Camera catCamera;
	protected TrainingLevelManager training;
	protected MessageWindow feelingWindow;
	protected FeelingCheckWindow feelingCheckWindow;
	protected ShopWindow shopWindow;
	protected UILabel strokeNumLabel;
	protected UISprite strokeNumSprite;
	protected BannerAdBalance bannerAdBalance;
	protected HamsterAnimation hamster;
	protected BuyDiamondWindow buyWindow;
	protected MessageWindow shopMessageWindow;
	/// <summary>The bird collection window's icon of each bird, by bird number (identity 0), when a test asks for them.</summary>
	protected readonly Dictionary<int, CatIcon> icons = new Dictionary<int, CatIcon>();
	protected int[] iconBirds = new int[0];

	/// <summary>Set by a test before LoadCage to add objects to the scene.</summary>
	protected System.Action<GameObject> extraScene;
	/// <summary>Adds the animated bird (HamsterAnimation) to the scene.</summary>
	protected bool withHamster;
	/// <summary>Adds the banner (BannerAdBalance) that shifts the cage up when it is shown.</summary>
	protected bool withBanner;

	protected CageHost()
	{
		// The server domain is drawn once a run; drawn here, so a test's seeded draws don't depend on
		// which test ran first.
		ObveZa.MonoBehaviour.WWW.Json.URL.GetDomain();
		// Help read and the care tutorial done, unless a test says otherwise.
		PlayerPrefs.SetInt("HelpFlagKey", 1);
		CageManager.CatTutorialFlag = true;
		StartGame();
	}

	/// <summary>
	/// The app starts: what one run keeps between scenes as a start finds it (the stroke and meal
	/// totals as the server gives them to a new player), and the first scene.
	/// </summary>
	protected void StartGame()
	{
		CatManager.StrokeNum = 0;
		CatManager.EatNum = 0;
		CatManager.LoveMaxNum = 0;
		CatManager.CheckHaveItemCount = 2;
		CageManager.catNum = 0;
		CageManager.DressUpScene = false;
		CageManager.DressTutorialFinishFlag = false;
		CageManager.MixTutorialIndex = 0;
		ResetStatic(typeof(CageManager), "MixTutorialStart", false);
		ResetStatic(typeof(CageManager), "TiredFirst", true);
		VisitManager.VisitMode = false;
		VisitManager.userOuchiInfo = null;
		ZoomOutButton.zoomeOutFlag = false;
		StationaryMove.WereHousePosition = -260f;
		DiamondShop.BannerDisp = true;

		Example.FirstScene.Build();
		// The first scene's first frame: its objects (the banner among them) start before the cage loads.
		EngineHost.RunFrames(1);
		var atlases = new GameObject("CatAtlasList");
		atlases.transform.parent = MainManager.instance.transform;
		MainManager.instance.catAtlasList = atlases.AddComponent<CatAtlasList>();
		MainManager.instance.catAtlasList.catAtlasList.Add(atlases.AddComponent<UIAtlas>());
		EngineHost.RegisterScene("Cage", BuildCage);
	}

	public override void Dispose()
	{
		// Statics a test may have changed, back as other tests expect them.
		DiamondShop.BannerDisp = true;
		VisitManager.VisitMode = false;
		VisitManager.userOuchiInfo = null;
		ZoomOutButton.zoomeOutFlag = false;
		CageManager.DressUpScene = false;
		StationaryMove.WereHousePosition = -260f;
		base.Dispose();
	}

	// ---- the player's rows ----

	/// <summary>A bird row: scale in percent (not 0 or 100, which the insert replaces), feeling timer state08, effect state09.</summary>
	protected static void Bird(int id, int identity, int scale = 110, int feeling = 3600, int effect = 0,
		ORMAccess.UseFlagType use = ORMAccess.UseFlagType.Cage1, int stroke = 0, int eat = 0)
	{
		SaveData.instance.oRMAccess.InsertDataItem(ORMAccess.CategoryType.Cat, id, stroke, eat, identity, scale, 0, 0, 0, feeling, effect, 0, use);
	}

	/// <summary>A piece of furniture placed at (x, y) (state05 Use); state06 is a bowl's food.</summary>
	protected static void Item(ORMAccess.CategoryType type, int id, int x, int y, int state06 = 0, int identity = 0,
		ORMAccess.UseFlagType use = ORMAccess.UseFlagType.Cage1)
	{
		SaveData.instance.oRMAccess.InsertDataItem(type, id, x, y, identity, 0, (int)ORMAccess.State05Type.Use, state06, 0, 0, 0, 0, use);
	}

	protected static Tbl_User_Item Row(ORMAccess.CategoryType type, int id, int identity = 0)
	{
		return SaveData.instance.oRMAccess.GetDataItemOne(type, id, identity);
	}

	/// <summary>Loads the Cage scene on what the database holds and runs its first frames.</summary>
	protected void LoadCage()
	{
		SaveData.instance.LoadUserCat();
		EngineHost.LoadScene("Cage");
		EngineHost.RunFrames(2);
	}

	protected List<CatManager> ActiveBirds()
	{
		return cage.catList.Where(c => c.gameObject.activeInHierarchy).ToList();
	}

	protected CatManager BirdOf(int id, int identity)
	{
		return ActiveBirds().Single(c => c.catNo == id && c.identityNo == identity);
	}

	// ---- input ----

	protected static Vector2 ScreenOf(Vector3 local)
	{
		return new Vector2(local.x + EngineHost.ScreenWidth / 2f, local.y + EngineHost.ScreenHeight / 2f);
	}

	/// <summary>One frame with the first finger at pos (screen); the mouse follows it, as on Android.</summary>
	protected static void Finger(Vector2 pos, TouchPhase phase)
	{
		EngineHost.SetTouches(new Touch { fingerId = 0, position = pos, phase = phase });
		EngineHost.SetMouse(pos, phase != TouchPhase.Ended && phase != TouchPhase.Canceled);
		EngineHost.Step();
	}

	/// <summary>Presses at pos, holds it still for seconds, and keeps the finger down.</summary>
	protected static void Hold(Vector2 pos, float seconds)
	{
		Finger(pos, TouchPhase.Began);
		for (float t = 0f; t < seconds; t += EngineHost.FrameTime)
		{
			Finger(pos, TouchPhase.Stationary);
		}
	}

	protected static void Release(Vector2 pos)
	{
		Finger(pos, TouchPhase.Ended);
		EngineHost.SetMouse(pos, false);
		EngineHost.RunFrames(2);
	}

	protected static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
	}

	protected static object Get(object target, string field)
	{
		return target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);
	}

	/// <summary>The local x and y of t, to a hundredth.</summary>
	protected static void At(float x, float y, Transform t)
	{
		Assert.Equal(x, t.localPosition.x, 2);
		Assert.Equal(y, t.localPosition.y, 2);
	}

	protected void NoExceptions()
	{
		Assert.True(EngineHost.Exceptions.Count == 0, string.Join("\n", EngineHost.Exceptions));
	}

	// ---- the scene ----

	static UISprite Sprite(string name, Transform parent, int width = 100, int height = 100)
	{
		UISprite sprite = Child(name, parent).AddComponent<UISprite>();
		sprite.SetDimensions(width, height);
		return sprite;
	}

	T Furniture<T>(string name, ORMAccess.CategoryType type, Transform parent, Vector2 size) where T : FurnitureManager
	{
		GameObject go = Inactive(name, parent);
		T furniture = go.AddComponent<T>();
		furniture.itemType = type;
		furniture.posUpdateFlag = true;
		furniture.colliderSizeAuto = true;
		furniture.panel = go.AddComponent<UIPanel>();
		furniture.boxCollider = go.AddComponent<BoxCollider>();
		furniture.boxCollider.size = new Vector3(size.x, size.y, 1f);
		furniture.itemSprite = Sprite("Item", go.transform, (int)size.x, (int)size.y);
		StationaryMove move = go.AddComponent<StationaryMove>();
		move.cageManager = cage;
		move.furnitureManager = furniture;
		move.camera = catCamera;
		move.boxCollider = furniture.boxCollider;
		move.moveObjectList = new List<GameObject>();
		move.stationarySpriteList = new List<UISprite> { furniture.itemSprite };
		furniture.stationaryMove = move;
		return furniture;
	}

	void BuildCage()
	{
		var root = new GameObject("UI Root");
		var hidden = new List<GameObject>();

		GameObject camera = Child("Camera", root.transform);
		camera.transform.localPosition = new Vector3(0f, 0f, -1000f);
		catCamera = camera.AddComponent<Camera>();
		catCamera.orthographic = true;
		catCamera.orthographicSize = EngineHost.ScreenHeight / 2f;
		camera.AddComponent<ObveZa.MonoBehaviour.Touch.TouchEventCamera>();

		GameObject cageObject = Inactive("CageManager", root.transform);
		cage = cageObject.AddComponent<CageManager>();
		cage.catCamera = catCamera;
		cage.dragcollider = Child("DragCollider", root.transform).AddComponent<UIDragCamera>();
		cage.catDraggablePanel = Child("CatScroll", root.transform).AddComponent<UIScrollView>();
		GameObject visit = Child("VisitManager", root.transform);
		cage.visitManager = visit.AddComponent<VisitManager>();
		cage.dressUpSceneObjectList = new List<GameObject>();
		cage.nomalCageObjectList = new List<GameObject>();
		cage.tutorialFlontObj = new List<GameObject>();

		// The HUD: stroke counter, tutorial finger and message.
		GameObject hud = Child("HUD", root.transform);
		strokeNumSprite = Sprite("StrokeNum", hud.transform);
		strokeNumSprite.alpha = 0f;
		strokeNumLabel = Label("StrokeNumLabel", strokeNumSprite.transform);
		Set(cage, "strokeNumSprite", strokeNumSprite);
		Set(cage, "strokeNumFrame", Sprite("StrokeNumFrame", strokeNumSprite.transform));
		Set(cage, "strokeNumLabel", strokeNumLabel);
		cage.finger = Sprite("Finger", hud.transform);
		cage.finger.gameObject.SetActive(false);
		cage.tutorialMessage = Child("TutorialMessage", hud.transform, false);
		cage.tutorialLabel = Label("TutorialLabel", cage.tutorialMessage.transform);
		cage.tutorialFillter = Child("TutorialFillter", hud.transform, false);
		cage.trainingLevelWindow = Child("TrainingLevelWindow", hud.transform, false);
		Set(cage, "tutorialPanel", Child("TutorialPanel", hud.transform).AddComponent<UIPanel>());
		Set(cage, "dressTutorialMessage", Child("DressTutorialMessage", hud.transform, false));
		cage.werehouseIcon = Child("WarehouseIcon", hud.transform);
		cage.werehouseInIconScale = Child("WarehouseInIconScale", hud.transform);
		cage.werehouseInAnimation = Child("WarehouseIn", hud.transform).AddComponent<Animation>();

		// Windows the cage opens.
		GameObject windows = Child("Windows", root.transform);
		cage.catOverWindow = Window("CatOverWindow", windows.transform);
		cage.menuWindow = Window("MenuWindow", windows.transform);
		cage.userTiredWindow = Window("UserTiredWindow", windows.transform);
		cage.userTiredMaxWindow = Window("UserTiredMaxWindow", windows.transform);
		cage.nameInputMessageWindowPanel = Window("NameInputWindow", windows.transform);
		GameObject help = Inactive("Help", windows.transform);
		cage.catHelpManager = help.AddComponent<HelpManager>();
		cage.catHelpManager.helpPaper = Child("HelpPaper", help.transform, false);
		GameObject nameInput = Inactive("NameInput", windows.transform);
		cage.nameInputWindow = nameInput.AddComponent<NameInputWindow>();
		// The furniture shop: its window, and the shop (its tabs and rows) inside.
		shopMessageWindow = Window("FurnitureShop", windows.transform);
		GameObject shop = Child("Frame", shopMessageWindow.transform);
		shopMessageWindow.window = shop;
		shopWindow = shop.AddComponent<ShopWindow>();
		shopWindow.messageWindow = shopMessageWindow;
		shopWindow.newLogo = Child("New", shop.transform);
		shopWindow.shopItemBase = Child("ShopItem", shop.transform).AddComponent<ShopItem>();
		shopWindow.shopbackGroundBase = Child("TabBack", shop.transform);
		TabItem tab = Child("Tab", shop.transform).AddComponent<TabItem>();
		tab.shopWindow = shopWindow;
		tab.tabSprite = Sprite("TabSprite", tab.transform);
		tab.tabLabel = Label("TabLabel", tab.transform);
		tab.newSprite = Sprite("TabNew", tab.transform);
		tab.focus = Sprite("Focus", tab.transform);
		tab.focus.gameObject.SetActive(false);
		tab.gameObject.AddComponent<BoxCollider>();
		shopWindow.tabItemBase = tab;
		shopWindow.tabCategoryList.AddRange(new[] { BuyDiamondWindow.Category.Bowl, BuyDiamondWindow.Category.Pool, BuyDiamondWindow.Category.Wheel });
		cage.furniturShopWindow = shopWindow;
		cage.ShopWindow = shopMessageWindow;

		// The buy dialog that buy buttons open.
		GameObject buy = Child("BuyDiamondWindow", windows.transform);
		buyWindow = buy.AddComponent<BuyDiamondWindow>();
		buyWindow.window = Window("Dialog", buy.transform);
		buyWindow.priceLabel = Label("Price", buy.transform);
		feelingWindow = Window("FeelingCheckMessage", windows.transform);
		GameObject feeling = Child("FeelingCheckWindow", windows.transform);
		feelingCheckWindow = feeling.AddComponent<FeelingCheckWindow>();
		Set(feelingCheckWindow, "messageWindow", feelingWindow);
		Set(shopWindow, "feelingCheckWindow", feelingCheckWindow);

		// Training level HUD: coins and experience given by the birds.
		GameObject trainingObject = Inactive("TrainingLevel", hud.transform);
		training = trainingObject.AddComponent<TrainingLevelManager>();
		training.cageManager = cage;
		training.trainingLevelMeter = trainingObject.AddComponent<TrainingLevelMeter>();
		training.trainingLevelMeter.nowLevel = Label("Level", trainingObject.transform);
		training.trainingLevelMeter.empirical = Label("Exp", trainingObject.transform);
		training.trainingLevelMeter.meterSprite = Sprite("Meter", trainingObject.transform);
		training.itemSprite = Sprite("Reward", trainingObject.transform);

		// The cage: background catching presses on empty space, furniture, birds, dust.
		GameObject room = Child("Cage", root.transform);
		GameObject empty = Inactive("Background", room.transform);
		empty.transform.localPosition = new Vector3(0f, 0f, 50f);
		cage.emptyCollision = empty.AddComponent<EmptyCollision>();
		cage.emptyCollision.cageManager = cage;
		empty.AddComponent<BoxCollider>().size = new Vector3(1440f, 800f, 1f);
		hidden.Add(empty);
		cage.background = empty;

		cage.bowl = Furniture<BowlManager>("Bowl", ORMAccess.CategoryType.Bowl, room.transform, new Vector2(100f, 60f));
		cage.bowl.foodSprite = Sprite("Food", cage.bowl.transform);
		cage.bed = Furniture<BedManager>("Bed", ORMAccess.CategoryType.Bed, room.transform, new Vector2(140f, 120f));
		cage.bed.tweenScale = cage.bed.gameObject.AddComponent<TweenScale>();
		cage.bed.tweenScale.enabled = false;
		cage.pool = Furniture<FurnitureManager>("Pool", ORMAccess.CategoryType.Pool, room.transform, new Vector2(100f, 60f));
		// The perch is fixed: it always shows, at the height the birds hop to.
		cage.perch = Furniture<PerchManager>("Perch", ORMAccess.CategoryType.Perch, room.transform, new Vector2(200f, 40f));
		cage.perch.transform.localPosition = new Vector3(120f, -170f, 0f);
		cage.parch = cage.perch;
		cage.hurdle = Furniture<FurnitureManager>("Hurdle", ORMAccess.CategoryType.Hurdle, room.transform, new Vector2(100f, 80f));
		cage.toy = Furniture<FurnitureManager>("Toy", ORMAccess.CategoryType.Toy, room.transform, new Vector2(60f, 60f));
		cage.toy.stationaryMove.throwFlag = true;
		cage.slide = Furniture<FurnitureManager>("Slide", ORMAccess.CategoryType.Slide, room.transform, new Vector2(200f, 150f));
		cage.wheel = Furniture<WheelManager>("Wheel", ORMAccess.CategoryType.Wheel, room.transform, new Vector2(120f, 120f));
		cage.swing = Furniture<SwingManager>("Swing", ORMAccess.CategoryType.Swing, room.transform, new Vector2(120f, 160f));
		cage.swing.roof = Sprite("Roof", cage.swing.transform);
		cage.swing.roof2 = Sprite("Roof2", cage.swing.transform);
		cage.swing.itemSprite2 = Sprite("Item2", cage.swing.transform);
		cage.swing.board = Sprite("Board", cage.swing.transform);
		cage.swing.board2 = Sprite("Board2", cage.swing.transform);
		cage.swing.swingAnimationobj = Child("SwingAnimation", cage.swing.transform, false);
		cage.swing.swingStayobj = Child("SwingStay", cage.swing.transform);
		cage.swing.birdAnimationobj = Child("BirdOnSwing", cage.swing.swingAnimationobj.transform);
		cage.swing.swingAnimator = cage.swing.swingAnimationobj.AddComponent<Animator>();
		cage.swing.swingAnimator.runtimeAnimatorController = new RuntimeAnimatorController();
		cage.hurdleAnimator = Child("HurdleAnimator", root.transform).AddComponent<Animator>();
		cage.hurdleAnimator.runtimeAnimatorController = new RuntimeAnimatorController();
		foreach (FurnitureManager f in new FurnitureManager[] { cage.bowl, cage.bed, cage.pool, cage.perch, cage.hurdle, cage.toy, cage.slide, cage.wheel, cage.swing })
		{
			hidden.Add(f.gameObject);
		}

		GameObject decorations = Inactive("DecorationManager", room.transform);
		cage.decorationManager = decorations.AddComponent<DecorationManager>();
		cage.decorationManager.decorationBase = Furniture<FurnitureManager>("Decoration", ORMAccess.CategoryType.Decoration, room.transform, new Vector2(100f, 100f));
		cage.decorationManager.decorationBase.stationaryMove.decorationFlag = true;
		hidden.Add(decorations);

		GameObject dustParent = Child("Dust", room.transform);
		GameObject dust = Child("DustBase", dustParent.transform);
		cage.dustManagerBase = dust.AddComponent<DustManager>();
		cage.dustManagerBase.boxCollider = dust.AddComponent<BoxCollider>();
		cage.dustManagerBase.boxCollider.size = new Vector3(40f, 40f, 1f);

		// The bird template with its sprite, heart, "!" mark and need balloon.
		GameObject cats = Child("Cats", room.transform);
		GameObject catObject = Inactive("CatBase", cats.transform);
		CatManager cat = catObject.AddComponent<CatManager>();
		cat.panel = catObject.AddComponent<UIPanel>();
		cat.boxCollider = catObject.AddComponent<BoxCollider>();
		cat.boxCollider.size = new Vector3(80f, 80f, 1f);
		cat.catSprite = Sprite("Sprite", catObject.transform);
		cat.heartSprite = Sprite("Heart", catObject.transform);
		cat.exclamationSprite = Sprite("Exclamation", catObject.transform);
		cat.fukidasiSprite = Sprite("Balloon", catObject.transform);
		cat.fukidasiSprite.gameObject.SetActive(false);
		cat.feelingSprite = Sprite("Feeling", cat.fukidasiSprite.transform);
		cat.cageManager = cage;
		cat.camera = catCamera;
		cat.trainingLevelManager = training;
		Animator jump = Child("HurdleJump", catObject.transform).AddComponent<Animator>();
		jump.enabled = false;
		Set(cat, "hurdleAnimator", jump);
		cat.parchMotion = new List<CatManager.MotionType> { CatManager.MotionType.Back, CatManager.MotionType.Puzzled, CatManager.MotionType.Chirp, CatManager.MotionType.ParchEnd };
		// The bird's medicine: its buy button, which gives it the medicine once paid, and the pill.
		BuyDiamondButton medicine = Child("MedicineButton", catObject.transform).AddComponent<BuyDiamondButton>();
		medicine.itemType = BuyDiamondButton.ItemType.Medicine;
		medicine.buyDiamondWindow = buyWindow;
		medicine.buySuccessMethodList.Add(new Cross.CallMethod(catObject, "UseMedicine"));
		Set(cat, "medicineButton", medicine);
		UISprite pill = Sprite("Medicine", catObject.transform);
		pill.gameObject.SetActive(false);
		Set(cat, "medicineSprite", pill);
		TweenPosition pillTween = pill.gameObject.AddComponent<TweenPosition>();
		pillTween.enabled = false;
		Set(cat, "medicineTween", pillTween);
		cage.catBase = cat;

		if (iconBirds.Length > 0)
		{
			// The bird collection window and its icons, as CatSelectWindow builds them.
			GameObject select = Inactive("CatSelectWindow", windows.transform);
			cage.catSelectWindow = select.AddComponent<CatSelectWindow>();
			foreach (int id in iconBirds)
			{
				CatIcon icon = Inactive("CatIcon" + id, select.transform).AddComponent<CatIcon>();
				icon.catManager = Inactive("Bird", icon.transform).AddComponent<CatManager>();
				icon.catManager.catNo = id;
				icon.catManager.identityNo = 0;
				icon.loveSprite = Sprite("Love", icon.transform);
				icon.loveSprite.gameObject.SetActive(false);
				icon.checkSprite = Sprite("Check", icon.transform);
				cage.catSelectWindow.catIconList.Add(icon);
				icons[id] = icon;
			}
		}

		if (withHamster)
		{
			GameObject hamsterObject = Inactive("HamsterAnimation", cats.transform);
			hamster = hamsterObject.AddComponent<HamsterAnimation>();
			hamster.animationFlag = true;
			hamster.catNo = 1;
			hamster.identityNo = 0;
			hamster.panel = hamsterObject.AddComponent<UIPanel>();
			hamster.boxCollider = hamsterObject.AddComponent<BoxCollider>();
			hamster.boxCollider.size = new Vector3(80f, 80f, 1f);
			hamster.catSprite = Sprite("Sprite", hamsterObject.transform);
			hamster.heartSprite = Sprite("Heart", hamsterObject.transform);
			hamster.exclamationSprite = Sprite("Exclamation", hamsterObject.transform);
			hamster.animationScaleObject = Child("AnimationScale", hamsterObject.transform);
			hamster.animationNormalObject = Child("AnimationNormal", hamster.animationScaleObject.transform);
			for (int i = 0; i < (int)CatManager.MotionType.Max; i++)
			{
				hamster.motionAnimatorList.Add(null);
			}
			foreach (CatManager.MotionType motion in new[] { CatManager.MotionType.None, CatManager.MotionType.Stroke, CatManager.MotionType.Walk })
			{
				Animator animator = Child("Animator" + motion, hamster.animationNormalObject.transform, false).AddComponent<Animator>();
				animator.runtimeAnimatorController = new RuntimeAnimatorController();
				hamster.motionAnimatorList[(int)motion] = animator;
			}
			hamster.cageManager = cage;
			hamster.camera = catCamera;
			hamster.trainingLevelManager = training;
			hamster.parchMotion = cat.parchMotion;
			cage.hamsterAnimation = hamster;
			hidden.Add(hamsterObject);
		}

		if (withBanner)
		{
			GameObject banner = Inactive("BannerAdBalance", hud.transform);
			banner.transform.localPosition = new Vector3(0f, -100f, 0f);
			bannerAdBalance = banner.AddComponent<BannerAdBalance>();
			bannerAdBalance.newPosition = new Vector3(0f, -20f, 0f);
			Set(cage, "bannerAdBalance", bannerAdBalance);
			hidden.Add(banner);
		}

		if (extraScene != null)
		{
			extraScene(root);
		}

		foreach (GameObject go in hidden)
		{
			go.SetActive(true);
		}
		cageObject.SetActive(true);
	}
}

/// <summary>The Cage scene placing the birds, and stroking or grabbing a bird.</summary>
public class CageTests : CageHost
{
	[Fact]
	public void FirstScenesBannerClosedByTheEditorPlaysAgainInTheNextCage()
	{
		StageSelectTests.Register();
		EngineHost.RegisterScene("CreateStage", EditorTests.BuildEditor);
		LoadCage();
		EngineHost.LoadScene("StageSelect000");
		EngineHost.RunFrames(10);
		// Shown since the first scene: neither plays it again.
		Assert.Empty(Cross.Android.Ad.AdController.Requests);

		EngineHost.LoadScene("CreateStage");
		EngineHost.RunFrames(2);
		LoadCage();
		Assert.Equal(new[] { "Close", "Play" }, Cross.Android.Ad.AdController.Requests.Select(r => r.Split(' ')[0]));
		NoExceptions();
	}

	[Fact]
	public void CagePlacesTheCagedBirdsFromTheDatabase()
	{
		Random.InitState(12);
		var effect = new GameObject("Bird_Ef_2");
		EngineHost.RegisterPrefab("Bird_Ef_2", effect);
		Bird(3, 0, scale: 120, effect: 2);
		Bird(5, 1, scale: 80);
		Bird(2, 0, scale: 110, use: ORMAccess.UseFlagType.Get);
		Bird(7, 2, scale: 95);
		LoadCage();
		EngineHost.RunFrames(10);

		// The caged birds (use_flag 0) show, in save order, with their identity, scale and effect.
		List<CatManager> birds = ActiveBirds();
		Assert.Equal(new[] { "3/0", "5/1", "7/2" }, birds.Select(b => b.catNo + "/" + b.identityNo));
		Assert.Equal(3, CageManager.catNum);
		Assert.Equal(12, cage.catList.Count);
		Assert.Equal(1.2f, BirdOf(3, 0).transform.localScale.x, 3);
		Assert.Equal(0.8f, BirdOf(5, 1).transform.localScale.x, 3);
		Assert.Equal("Bird_Ef_2(Clone)", BirdOf(3, 0).objectEffect.name);
		Assert.True(BirdOf(3, 0).objectEffect.transform.parent == BirdOf(3, 0).catSprite.transform);
		Assert.Null(BirdOf(5, 1).objectEffect);
		Assert.StartsWith("bird_3_", BirdOf(3, 0).catSprite.spriteName);

		// Each bird runs its own motions: none stands idle past its idle time.
		var seen = birds.ToDictionary(b => b, b => new HashSet<CatManager.MotionType>());
		for (int i = 0; i < 60 * 20; i++)
		{
			EngineHost.Step();
			foreach (CatManager b in birds)
			{
				seen[b].Add(b.motionType);
				Assert.False(b.motionType == CatManager.MotionType.None && b.motionTimer > b.motionTime + 0.1f, b.name + " stands idle");
			}
		}
		Assert.All(birds, b => Assert.True(seen[b].Count >= 3, b.name + ": " + string.Join(",", seen[b])));

		// Depth: the lower a bird stands, the nearer it is drawn (higher panel depth, smaller z).
		List<CatManager> byY = birds.OrderBy(b => b.transform.localPosition.y).ToList();
		Assert.True(byY[0].panel.depth > byY[2].panel.depth);
		Assert.True(byY[0].transform.localPosition.z < byY[2].transform.localPosition.z);
		NoExceptions();
	}

	[Fact]
	public void StrokingABirdThroughTheCameraRewardsItAndHoldingGrabsIt()
	{
		Random.InitState(13);
		Bird(1, 0, scale: 110, stroke: 3);
		LoadCage();
		SaveData save = SaveData.instance;
		int coins = save.data.coinNum;
		int exp = save.data.trainingExp;
		float stamina = save.data.trainingStaminaTimer;
		CatManager bird = BirdOf(1, 0);
		bird.transform.localPosition = new Vector3(-60f, 40f, 0f);
		bird.ChangeMotion(CatManager.MotionType.None);
		Vector2 at = ScreenOf(bird.transform.localPosition);

		// A touch on the bird: TouchEventCamera's raycast sends TouchEventDown, the bird is stroked.
		Finger(at, TouchPhase.Began);
		Assert.Equal(CatManager.MotionType.Stroke, bird.motionType);
		Assert.Equal(4, Row(ORMAccess.CategoryType.Cat, 1).state01);
		Assert.Equal(4, bird.thisStrokeNum);
		Assert.Equal(1, CatManager.StrokeNum);
		Assert.Equal(1, save.loginStrokeNum);
		Assert.Equal(coins + 1, save.data.coinNum);
		Assert.Equal(exp + 1, save.data.trainingExp);
		Assert.Equal(stamina - SaveData.StaminaTime, save.data.trainingStaminaTimer);
		Assert.True(bird.heartSprite.alpha > 0.5f);
		// The stroke counter fades in on the HUD; the heart rises and hides.
		EngineHost.RunFrames(60);
		Assert.Equal("1", strokeNumLabel.text);
		Assert.True(strokeNumSprite.alpha >= 1f);
		Assert.Equal(0f, bird.heartSprite.alpha);

		// Held still for half a second, the bird is grabbed and follows the finger.
		for (int i = 0; i < 32; i++)
		{
			Finger(at, TouchPhase.Stationary);
		}
		Assert.True(bird.catchFlag);
		Assert.Equal(CatManager.MotionType.Catch, bird.motionType);
		Assert.Equal(0.5f, bird.catSprite.alpha);
		Finger(at + new Vector2(100f, -80f), TouchPhase.Moved);
		Finger(at + new Vector2(100f, -80f), TouchPhase.Moved);
		Assert.Equal(40f, bird.transform.localPosition.x, 1);
		Assert.Equal(-40f, bird.transform.localPosition.y, 1);

		// Let go, it stands again; the grab gave no second stroke.
		Release(at + new Vector2(100f, -80f));
		Assert.False(bird.catchFlag);
		Assert.Equal(1f, bird.catSprite.alpha);
		Assert.Equal(4, Row(ORMAccess.CategoryType.Cat, 1).state01);
		NoExceptions();
	}

	[Fact]
	public void DustIsMadeWhenItsTimerRunsOutAndATapCleansIt()
	{
		Random.InitState(4);
		SaveData save = SaveData.instance;
		save.data.dustTimer = 0f;
		LoadCage();
		int made = save.data.dustNum;
		Assert.InRange(made, 5, 7);
		DustManager[] dust = Object.FindObjectsOfType<DustManager>();
		Assert.Equal(made, dust.Length);
		Assert.False(cage.dustManagerBase.gameObject.activeSelf);
		// Inside the cleaning area, the 40-unit dust wholly within 240 by 200 of the middle.
		Assert.All(dust, d => Assert.InRange(d.transform.localPosition.x, -220f, 220f));
		Assert.All(dust, d => Assert.InRange(d.transform.localPosition.y, -180f, 180f));
		// The timer starts again, and SaveData counts it down.
		Assert.InRange(save.data.dustTimer, 8999f, 9000f);
		EngineHost.RunFrames(60);
		Assert.InRange(save.data.dustTimer, 8998f, 8999f);

		// A tap cleans one piece.
		dust[0].gameObject.SendMessage("OnClick");
		EngineHost.RunFrames(1);
		Assert.True(dust[0] == null);
		Assert.Equal(made - 1, save.data.dustNum);

		// Before the timer runs out, the next visit to the cage finds only what was left.
		EngineHost.LoadScene("Cage");
		EngineHost.RunFrames(2);
		Assert.Equal(made - 1, Object.FindObjectsOfType<DustManager>().Length);
		Assert.Equal(made - 1, save.data.dustNum);
		NoExceptions();
	}

	[Fact]
	public void ShownBannerRaisesTheCageFloorOnce()
	{
		withBanner = true;
		DiamondShop.BannerDisp = false;
		Bird(1, 0);
		Item(ORMAccess.CategoryType.Bowl, 1, 0, -100, 3);
		LoadCage();
		EngineHost.RunFrames(3);
		Assert.True(bannerAdBalance.success);
		Assert.Equal(new Vector3(0f, 80f, 0f), bannerAdBalance.differencePos);
		// Every floor is 80 higher, the perch too, and the warehouse line lower.
		Assert.Equal(20f, cage.bowl.stationaryMove.WallYUnderGap);
		Assert.Equal(20f, BirdOf(1, 0).WallYUnderGap);
		Assert.Equal(-250f, cage.perch.transform.localPosition.y);
		Assert.Equal(-330f, StationaryMove.WereHousePosition);
		EngineHost.RunFrames(3);
		Assert.Equal(20f, cage.bowl.stationaryMove.WallYUnderGap);
		Assert.Equal(-250f, cage.perch.transform.localPosition.y);
		NoExceptions();
	}

	[Fact]
	public void AnimatedBirdPlaysItsMotionsAnimatorAndAStrokeGivesStaminaTime()
	{
		withHamster = true;
		LoadCage();
		SaveData save = SaveData.instance;
		float max = save.trainingList[0].stamina * SaveData.StaminaTime;
		save.data.trainingStaminaTimer = 100f;
		hamster.transform.localPosition = new Vector3(0f, 100f, 0f);
		hamster.ChangeMotion(CatManager.MotionType.None);
		Animator idle = hamster.motionAnimatorList[(int)CatManager.MotionType.None];
		Animator stroke = hamster.motionAnimatorList[(int)CatManager.MotionType.Stroke];
		Assert.True(idle.gameObject.activeSelf);
		Assert.False(stroke.gameObject.activeSelf);

		Finger(ScreenOf(hamster.transform.localPosition), TouchPhase.Began);
		Assert.Equal(CatManager.MotionType.Stroke, hamster.motionType);
		Assert.True(stroke.gameObject.activeSelf);
		Assert.False(idle.gameObject.activeSelf);
		// Stamina time instead of counts, up to the level's stamina.
		Assert.InRange(save.data.trainingStaminaTimer, 100f + DiamondShop.StaminaPlusSec, 100.1f + DiamondShop.StaminaPlusSec);
		Assert.Equal(0, CatManager.StrokeNum);
		Release(ScreenOf(hamster.transform.localPosition));
		EngineHost.RunFrames(60);
		hamster.ChangeMotion(CatManager.MotionType.None);
		Finger(ScreenOf(hamster.transform.localPosition), TouchPhase.Began);
		Assert.Equal(max, save.data.trainingStaminaTimer);

		// A motion without an animator of its own plays the idle one.
		hamster.ChangeMotion(CatManager.MotionType.Look);
		Assert.True(idle.gameObject.activeSelf);
		Assert.False(stroke.gameObject.activeSelf);
		NoExceptions();
	}

	[Fact]
	public void HeldEmptySpaceOrAnOpenWindowKeepsBirdsFromBeingStroked()
	{
		Bird(1, 0);
		LoadCage();
		CatManager bird = BirdOf(1, 0);
		bird.transform.localPosition = new Vector3(0f, 0f, 0f);
		bird.ChangeMotion(CatManager.MotionType.None);
		Vector2 at = ScreenOf(bird.transform.localPosition);

		// A press held on the empty cage catches it; sliding onto the bird then does nothing.
		Hold(ScreenOf(new Vector3(-150f, 200f, 0f)), 0.7f);
		Assert.True(cage.emptyCollision.catchFlag);
		Finger(at, TouchPhase.Moved);
		Finger(at, TouchPhase.Moved);
		Assert.NotEqual(CatManager.MotionType.Stroke, bird.motionType);
		Release(at);
		Assert.False(cage.emptyCollision.catchFlag);

		// An open window takes the touches too.
		cage.menuWindow.Open();
		EngineHost.RunFrames(1);
		bird.ChangeMotion(CatManager.MotionType.None);
		Finger(at, TouchPhase.Began);
		Release(at);
		Assert.NotEqual(CatManager.MotionType.Stroke, bird.motionType);
		Assert.Equal(0, CatManager.StrokeNum);
		cage.menuWindow.Close();
		EngineHost.RunFrames(20);
		bird.ChangeMotion(CatManager.MotionType.None);
		Finger(ScreenOf(bird.transform.localPosition), TouchPhase.Began);
		Assert.Equal(CatManager.MotionType.Stroke, bird.motionType);
		Assert.Equal(1, CatManager.StrokeNum);
		NoExceptions();
	}

	[Fact]
	public void StrokesReachLoveMaxOnceBothNeedsAreMetAndTheTrainingLevelAtItsExp()
	{
		// Bird 1 needs 10 strokes and 5 meals, bird 2 15 and 8 (met already), bird 3 20 and 10.
		Bird(1, 0, stroke: 9, eat: 5);
		Bird(2, 0, stroke: 15, eat: 8);
		Bird(3, 0, stroke: 19, eat: 9);
		iconBirds = new[] { 1, 2, 3 };
		extraScene = root =>
		{
			GameObject levelUp = Inactive("TrainingLevelUpWindow", root.transform);
			training.trainingLevelUpWindow = levelUp.AddComponent<MessageWindow>();
			training.levelLabel = levelUp.AddComponent<UILabel>();
		};
		SaveData save = SaveData.instance;
		save.data.trainingExp = 9;
		LoadCage();
		Assert.True(BirdOf(2, 0).loveMax);
		int coins = save.data.coinNum;
		for (int id = 1; id <= 3; id++)
		{
			BirdOf(id, 0).transform.localPosition = new Vector3(-300f + id * 150f, 0f, 0f);
		}

		Stroke(BirdOf(1, 0), new Vector3(-150f, 0f, 0f));
		Assert.True(BirdOf(1, 0).loveMax);
		Assert.Equal(1, CatManager.LoveMaxNum);
		Assert.True(icons[1].loveSprite.gameObject.activeSelf);
		// Exp 10 is training level 2: its reward (50 coins) and full stamina, with the window.
		Assert.Equal(2, TrainingLevelManager.ChangeLevelNum());
		Assert.Equal(coins + 1 + 50, save.data.coinNum);
		Assert.Equal(save.trainingList[1].stamina * SaveData.StaminaTime, save.data.trainingStaminaTimer);
		Assert.True(training.trainingLevelUpWindow.openFlag);
		training.trainingLevelUpWindow.Close();
		EngineHost.RunFrames(20);

		// Full already when loaded: not counted again. Strokes met but not meals: not full.
		Stroke(BirdOf(2, 0), new Vector3(0f, 0f, 0f));
		Stroke(BirdOf(3, 0), new Vector3(150f, 0f, 0f));
		Assert.Equal(20, Row(ORMAccess.CategoryType.Cat, 3).state01);
		Assert.False(BirdOf(3, 0).loveMax);
		Assert.Equal(1, CatManager.LoveMaxNum);
		Assert.False(icons[2].loveSprite.gameObject.activeSelf);
		Assert.False(icons[3].loveSprite.gameObject.activeSelf);
		NoExceptions();
	}

	[Fact]
	public void GrabbedBirdIsKeptInsideTheCageWalls()
	{
		Bird(1, 0, scale: 110);
		Bird(2, 0, scale: 80);
		LoadCage();
		// Half of a 100-wide bird at 1.1 is 55: x within 240 - 55, y from -400 + 55 + 100 (floor)
		// to 400 - 50 - 80 (the top gap, half of the unscaled width).
		CatManager big = BirdOf(1, 0);
		Vector2 at = Grab(big, new Vector3(-100f, 0f, 0f));
		Finger(ScreenOf(new Vector3(-400f, -600f, 0f)), TouchPhase.Moved);
		At(-185f, -245f, big.transform);
		Finger(ScreenOf(new Vector3(400f, 600f, 0f)), TouchPhase.Moved);
		At(185f, 270f, big.transform);
		// The wide cage is three walls wide.
		SaveData.instance.data.cagesize = 1;
		Finger(ScreenOf(new Vector3(900f, 0f, 0f)), TouchPhase.Moved);
		Assert.Equal(720f - 55f, big.transform.localPosition.x, 3);
		Release(ScreenOf(new Vector3(900f, 0f, 0f)));
		SaveData.instance.data.cagesize = 0;

		// A bird smaller than 1 keeps 16 more from the top.
		CatManager small = BirdOf(2, 0);
		Grab(small, new Vector3(100f, 0f, 0f));
		Finger(ScreenOf(new Vector3(400f, 600f, 0f)), TouchPhase.Moved);
		At(200f, 254f, small.transform);
		NoExceptions();
	}

	void Stroke(CatManager bird, Vector3 where)
	{
		bird.transform.localPosition = where;
		bird.ChangeMotion(CatManager.MotionType.None);
		Finger(ScreenOf(where), TouchPhase.Began);
		Assert.Equal(CatManager.MotionType.Stroke, bird.motionType);
		Release(ScreenOf(where));
	}

	Vector2 Grab(CatManager bird, Vector3 where)
	{
		bird.transform.localPosition = where;
		bird.ChangeMotion(CatManager.MotionType.None);
		Hold(ScreenOf(where), 0.6f);
		Assert.True(bird.catchFlag);
		return ScreenOf(where);
	}
}
