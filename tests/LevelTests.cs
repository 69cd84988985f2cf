/*
 * Tests for the training level, the stamp card and the stage-clear unlocks. Each test builds the
 * first scene and then loads a hand-built scene through Load. It calls the manager directly or by
 * SendMessage, advances the host a set number of frames or polls with RunUntil, and asserts on
 * save data, labels, window flags and the requests the test server received. The builders create
 * objects inactive, wire every field, and only then activate them, so a component is enabled with
 * its references already set. RestartGame checks that results were saved, and Dispose resets the
 * statics the tests changed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Training level and stamina, stamp card, stage-clear unlocks.</summary>
public class LevelTests : TestHost
{

	/// <summary>
	/// Runs after each test, since xUnit makes a new instance per test and disposes it. The statics
	/// are reset before base.Dispose, so no test sees another's stage number, world mode or default
	/// item.
	/// </summary>
	public override void Dispose()
	{
		// The statics these tests set, back as the process starts.
		Time.timeScale = 1f;
		WorldManager.worldMode = WorldManager.Mode.Normal;
		StageData.stageNumber = 1;
		Event1StageData.stageNumber = 1;
		StageSelectManager.ItemDefaultUseNo = BlockManager.Type.Total;
		base.Dispose();
	}

	/// <summary>
	/// Builds a new list on each call, so a RunUntil predicate that calls it sees requests that
	/// arrived after earlier frames.
	/// </summary>
	List<GameServer.ReceivedRequest> Requests(string route)
	{
		return server.Requests.Where(r => r.Route == route).ToList();
	}

	/// <summary>The first scene, then the scene that build makes, loaded as "name".</summary>
	static void Load(string name, System.Action build)
	{
		// The scene is registered under the name before it is loaded. One frame is then run, so
		// the test starts from the scene as it stands after its first frame.
		EngineHost.RegisterScene(name, build);
		EngineHost.LoadScene(name);
		EngineHost.RunFrames(1);
	}

	/// <summary>The app closed (without saving) and started again.</summary>
	void RestartGame()
	{
		Restart();
		// Set before the first scene is built, so the restarted game reads the save files that the
		// earlier run wrote to this test's directory.
		EngineHost.PersistentDataPath = dataPath;
		Example.FirstScene.Build();
	}

	/// <summary>
	/// A null parent leaves the object at the scene root. Passing active as false lets the caller
	/// add components and fill their fields before anything is enabled.
	/// </summary>
	static GameObject Child(GameObject parent, string name, bool active = true)
	{
		var go = new GameObject(name);
		go.SetActive(active);
		if (parent != null)
		{
			go.transform.parent = parent.transform;
		}
		return go;
	}

	static MessageWindow Window(GameObject parent, string name)
	{
		// Created inactive so that textMesh is set before the MessageWindow is enabled at
		// activation.
		var go = Child(parent, name, false);
		var window = go.AddComponent<MessageWindow>();
		window.textMesh = Add<UILabel>(go, "Text");
		go.SetActive(true);
		return window;
	}

	static void Set(object target, string field, object value)
	{
		// GetField returns null for a name that matches no private instance field, and SetValue
		// then throws, so a misspelt field name fails the test.
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
	}

	#region Training level and stamina

	/// <summary>
	/// Set by BuildTraining when the Cage scene loads and read by the training tests. buyWindow is
	/// the diamond purchase dialog that the recovery button opens.
	/// </summary>
	TrainingLevelManager training;
	BuyDiamondWindow buyWindow;

	/// <summary>The cage's training meter, stamina gauge, refill button and "+N" pop-up, as the scene holds them.</summary>
	void BuildTraining()
	{
		var root = Child(null, "Training");
		var buy = Child(root, "BuyDiamondWindow", false);
		buyWindow = buy.AddComponent<BuyDiamondWindow>();
		// The buy object stays inactive until its window is assigned.
		buyWindow.window = Window(root, "BuyWindow");
		buy.SetActive(true);

		var go = Child(root, "TrainingLevelManager", false);
		training = go.AddComponent<TrainingLevelManager>();
		training.trainingLevelUpWindow = Window(root, "LevelUpWindow");
		training.levelLabel = Add<UILabel>(training.trainingLevelUpWindow.gameObject, "Level");
		training.getLabel = Add<UILabel>(training.trainingLevelUpWindow.gameObject, "Get");
		training.itemSprite = Add<UISprite>(training.trainingLevelUpWindow.gameObject, "Item");
		training.staminaMeterParent = Child(root, "Stamina");
		training.staminaTimeLabel = Add<UILabel>(training.staminaMeterParent, "Time");
		training.trainingLife = Add<UISprite>(training.staminaMeterParent, "Gauge");
		training.staminaNumLabel = Add<UILabel>(training.staminaMeterParent, "Num");
		// staminaPlusButton is not public, so it is written through reflection.
		Set(training, "staminaPlusButton", Child(training.staminaMeterParent, "PlusButton"));
		training.recoverySuccess = Window(root, "RecoverySuccess");
		training.recoveryLabel = Add<UILabel>(training.recoverySuccess.gameObject, "Label");
		training.recoveryButton = Add<BuyDiamondButton>(training.staminaMeterParent, "RecoveryButton");
		training.recoveryButton.buyDiamondWindow = buyWindow;
		// After a purchase, OpenSuccessWindow is called on the manager's object. That is how a
		// bought refill reaches recoverySuccess, which the refill test waits for.
		training.recoveryButton.buySuccessMethodList.Add(new Cross.CallMethod(go, "OpenSuccessWindow"));

		var meter = Child(root, "TrainingLevelMeter", false);
		training.trainingLevelMeter = meter.AddComponent<TrainingLevelMeter>();
		training.trainingLevelMeter.trainingLevelManager = training;
		training.trainingLevelMeter.nowLevel = Add<UILabel>(meter, "Level");
		training.trainingLevelMeter.empirical = Add<UILabel>(meter, "Exp");
		training.trainingLevelMeter.meterSprite = Add<UISprite>(meter, "Bar");
		meter.SetActive(true);

		// Never activated, so it serves as the template for "+N" pop-ups. FindObjectsOfType skips
		// inactive objects, so PopUps returns only spawned copies and not this template.
		var effect = Child(root, "TrainingEffect", false);
		training.trainingEffectBase = effect.AddComponent<TrainingEffect>();
		training.trainingEffectBase.tweenPos = effect.AddComponent<TweenPosition>();
		// The tween's end point, 50 units above the start, is what the pop-up moves toward before
		// it is removed.
		training.trainingEffectBase.tweenPos.to = new Vector3(0, 50, 0);
		training.trainingEffectBase.addNumLabel = Add<UILabel>(effect, "Num");
		training.trainingEffectBase.sprite = Add<UISprite>(effect, "Sprite");
		// The manager is enabled last, after the meter and the pop-up template it uses are wired.
		go.SetActive(true);
	}

	static TrainingEffect[] PopUps()
	{
		return Object.FindObjectsOfType<TrainingEffect>();
	}

	[Fact]
	public void StrokesGiveExpAndCoinsAndALevelUpPaysAndRefills()
	{
		Example.FirstScene.Build();
		Load("Cage", BuildTraining);
		var save = SaveData.instance;
		// At level 1 the next level needs 10 exp, so the fill is exp/10: 4 exp gives 0.4, and 4 +
		// 6 = 10 reaches level 2.
		var meter = training.trainingLevelMeter;
		// A new player starts with the stamina of level 1.
		Assert.Equal(3, save.TrainingStamina);
		Assert.Equal("1", meter.nowLevel.text);

		// A stroke: exp with its "+N" pop-up, one stamina point used.
		training.AddLevelPoint(4, true, new Vector3(10, 20, 0), Vector3.one);
		Assert.Equal(4, save.data.trainingExp);
		Assert.Equal(2, save.TrainingStamina);
		var pop = PopUps().Single();
		Assert.Equal("+4", pop.addNumLabel.text);
		Assert.Equal("ham_level_star", pop.sprite.spriteName);
		Assert.Equal("4", meter.empirical.text);
		Assert.Equal(0.4f, meter.meterSprite.fillAmount, 3);
		// The pop-up goes when its tween has run.
		EngineHost.RunFrames(70);
		Assert.Empty(PopUps());

		// Coins from a stroke.
		int coins = save.data.coinNum;
		training.GiveCoin(5, Vector3.zero, Vector3.one, true);
		Assert.Equal(coins + 5, save.data.coinNum);
		Assert.Equal("coin", PopUps().Single().sprite.spriteName);

		// 10 exp make level 2: level 1's reward (50 coins), full stamina, the cage level to the server.
		training.AddLevelPoint(6, true, Vector3.zero, Vector3.one);
		Assert.Equal(2, TrainingLevelManager.ChangeLevelNum());
		Assert.True(training.trainingLevelUpWindow.openFlag);
		Assert.Equal(LocalizationCustom.Get("344") + " 2" + LocalizationCustom.Get("345"), training.levelLabel.text);
		Assert.Equal("coin", training.itemSprite.spriteName);
		// The 5 coins from the stroke plus level 1's reward of 50 give coins + 55.
		Assert.Equal(coins + 55, save.data.coinNum);
		Assert.Equal(3, save.TrainingStamina);
		Assert.Equal("2", meter.nowLevel.text);
		Assert.Equal("0", meter.empirical.text);
		// The score request goes out asynchronously, so the test polls up to 600 frames for it.
		// user_value01 then carries the new cage level.
		Assert.True(EngineHost.RunUntil(() => Requests("battle/insertUserScore").Count == 1, 600));
		Assert.Equal("2", Requests("battle/insertUserScore")[0].Form["user_value01"]);

		// All of it was saved.
		RestartGame();
		// 4 + 6 = 10 exp, read back from disk after the restart.
		Assert.Equal(10, SaveData.instance.data.trainingExp);
		Assert.Equal(coins + 55, SaveData.instance.data.coinNum);
	}

	[Fact]
	public void StaminaComesBackWithTimeAndARefillFillsItForDiamonds()
	{
		Example.FirstScene.Build();
		DiamondShop.RecoveryStaminaFlag = true;
		Load("Cage", BuildTraining);
		var save = SaveData.instance;
		// Exactly one refill's price, so a successful purchase leaves 0 diamonds.
		save.data.diamondPoint = DiamondShop.RecoveryStaminaPrice;

		// A stroke pays a coin and an exp point (CatManager's order); three use the three stamina
		// points, and without stamina a stroke gives nothing.
		for (int i = 0; i < 4; i++)
		{
			training.GiveCoin(1, Vector3.zero, Vector3.one, true);
			training.AddLevelPoint(1, true, Vector3.zero, Vector3.one);
		}
		Assert.Equal(0, save.TrainingStamina);
		Assert.Equal(3, save.data.trainingExp);
		Assert.Equal(3, save.data.coinNum);

		// Running out opens the refill at the shop's price, and the time to the next point shows.
		EngineHost.RunFrames(2);
		Assert.True(buyWindow.window.openFlag);
		Assert.Equal(DiamondShop.RecoveryStaminaPrice, BuyDiamondButton.GetPrice(BuyDiamondButton.ItemType.TrainingStamina));
		Assert.True(training.staminaTimeLabel.gameObject.activeSelf);
		// A countdown that has just started reads between 04:50 and 04:59.
		Assert.StartsWith("04:5", training.staminaTimeLabel.text);
		Assert.Equal("0", training.staminaNumLabel.text);

		// Declined, time alone brings a point back every StaminaTime seconds.
		buyWindow.Close();
		// Each frame now advances 10 seconds of game time, so StaminaTime / 10 frames cover
		// StaminaTime seconds. For example, with a FrameTime of 1/60 the scale is 600. The scale
		// is reset at once so later frames run at normal speed.
		Time.timeScale = 10f / EngineHost.FrameTime;
		EngineHost.RunFrames(SaveData.StaminaTime / 10);
		Time.timeScale = 1f;
		Assert.Equal(1, save.TrainingStamina);
		Assert.Equal("1", training.staminaNumLabel.text);

		// The refill bought with diamonds fills the gauge, counting up before the success window.
		training.OpenRecoveryWindow();
		buyWindow.SendMessage("Buy");
		Assert.Equal(0, save.data.diamondPoint);
		Assert.Equal(3, save.TrainingStamina);
		Assert.Equal(LocalizationCustom.Get("257"), training.recoveryLabel.text);
		Assert.True(EngineHost.RunUntil(() => training.recoverySuccess.openFlag, 300));
		Assert.Equal("3", training.staminaNumLabel.text);
		// With stamina full there is no next point to wait for, so the countdown is hidden.
		Assert.False(training.staminaTimeLabel.gameObject.activeSelf);
	}

	[Fact]
	public void AtTheTopTrainingLevelExpStops()
	{
		Example.FirstScene.Build();
		// The last entry's exp is the top threshold, here level 10, and the test starts one point
		// short of it.
		var top = SaveData.instance.trainingList.Last().exp;
		SaveData.instance.data.trainingExp = top - 1;
		Load("Cage", BuildTraining);
		Assert.Equal(10, TrainingLevelManager.ChangeLevelNum());

		// Exp passes the last threshold once...
		training.AddLevelPoint(5, false, Vector3.zero, Vector3.one);
		// The first add is not clamped: top - 1 + 5 = top + 4.
		Assert.Equal(top + 4, SaveData.instance.data.trainingExp);
		EngineHost.RunFrames(70);
		// ...then stays at it, with no more "+N" pop-ups and no reward.
		int coins = SaveData.instance.data.coinNum;
		training.AddLevelPoint(5, false, Vector3.zero, Vector3.one);
		// The next add brings exp back down to top, and no pop-up, level-up window or coins
		// follow.
		Assert.Equal(top, SaveData.instance.data.trainingExp);
		Assert.Empty(PopUps());
		Assert.False(training.trainingLevelUpWindow.openFlag);
		Assert.Equal(coins, SaveData.instance.data.coinNum);
		Assert.Equal("10", training.trainingLevelMeter.nowLevel.text);
		Assert.Equal(1f, training.trainingLevelMeter.meterSprite.fillAmount);
	}

	#endregion

	#region Stamp card

	/// <summary>
	/// Filled by BuildStamps when the StageSelect scene loads.
	/// </summary>
	StampManager stamps;

	/// <summary>The stamp card: its button, seven stamps, the card's animations and dialogs, three birds to choose from.</summary>
	void BuildStamps()
	{
		var root = Child(null, "Stamp");
		var go = Child(root, "StampManager", false);
		stamps = go.AddComponent<StampManager>();
		stamps.stampButton = Child(root, "StampButton");
		stamps.lifeFreeButton = Child(root, "LifeFreeButton", false);
		stamps.congraturationDialog = Child(root, "Congratulation", false);
		stamps.stampEndIcon = Child(stamps.stampButton, "EndIcon", false);
		stamps.stampDialog = Window(root, "StampDialog");
		stamps.birdChoice = Window(root, "BirdChoice");
		stamps.stampNotice = Window(root, "StampNotice");
		stamps.checkDialog = Window(root, "CheckDialog");
		stamps.successDialog = Window(root, "SuccessDialog");
		stamps.checkSprite = Add<UISprite>(stamps.checkDialog.gameObject, "Bird");
		stamps.FirstAnimation = Add<Animator>(stamps.stampDialog.gameObject, "FirstAnimation");
		stamps.SecondAnimation = Add<Animator>(stamps.congraturationDialog, "SecondAnimation");
		stamps.stampEndAnimation = Add<Animator>(stamps.stampEndIcon, "EndAnimation");
		stamps.stampIconList = new List<StampIconBase>();
		for (int i = 0; i < 7; i++)
		{
			var icon = Add<StampIconBase>(stamps.stampDialog.gameObject, "Stamp" + i);
			icon.stampOff = Add<UISprite>(icon.gameObject, "Off");
			icon.stampOn = Add<UISprite>(icon.gameObject, "On");
			icon.circle = Add<UISprite>(icon.gameObject, "Circle");
			icon.numLabel = Add<UILabel>(icon.gameObject, "Num");
			icon.numSubLabel = Add<UILabel>(icon.gameObject, "NumSub");
			stamps.stampIconList.Add(icon);
		}
		stamps.stampBirdIconList = new List<StampBirdIconBase>();
		// Bird ids 6, 7 and 10 get choice ids 1 to 3 in list order. The tests pick index 1, which
		// is bird 7.
		int[] birds = { 6, 7, 10 };
		for (int i = 0; i < birds.Length; i++)
		{
			var bird = Add<StampBirdIconBase>(stamps.birdChoice.gameObject, "Bird" + birds[i]);
			bird.id = i + 1;
			bird.birdId = birds[i];
			bird.manager = stamps;
			bird.birdIcon = Add<UISprite>(bird.gameObject, "Icon");
			bird.birdIcon.spriteName = "bird_" + birds[i] + "_1";
			bird.lockObject = Child(bird.gameObject, "Lock", false);
			stamps.stampBirdIconList.Add(bird);
		}
		go.SetActive(true);
	}

	/// <summary>The stamp button: the card opens and draws its stamps.</summary>
	void OpenCard()
	{
		stamps.stampDialog.Open();
		// Calls the manager's Init by name, the way the stamp button's message would.
		stamps.SendMessage("Init");
	}

	[Fact]
	public void AFullCardLetsThePlayerTakeABird()
	{
		Example.FirstScene.Build();
		// Diamonds spent: 21 points fill the seven stamps of the first card.
		SaveData.instance.data.stampPoint = 21;
		Load("StageSelect", BuildStamps);
		EngineHost.RunFrames(1);
		// One frame after the load, a full card shows the end icon and the notice.
		Assert.True(stamps.stampEndIcon.activeSelf);
		Assert.True(stamps.stampNotice.openFlag);

		OpenCard();
		Assert.All(stamps.stampIconList, i => Assert.True(i.stampOn.gameObject.activeSelf));
		// The seventh stamp is complete, so its count label is hidden.
		Assert.False(stamps.stampIconList[6].numLabel.gameObject.activeSelf);

		// The card's two animations run in turn, then the birds to choose from show.
		stamps.FirstAnimation.Play("Stamp On");
		Assert.True(EngineHost.RunUntil(() => stamps.congraturationDialog.activeSelf, 120));
		stamps.SecondAnimation.Play("Stamp Clear Animation");
		Assert.True(EngineHost.RunUntil(() => stamps.birdChoice.openFlag, 120));

		// Bird 7 chosen and confirmed.
		stamps.stampBirdIconList[1].SendMessage("SelectBird");
		Assert.True(stamps.checkDialog.openFlag);
		Assert.Equal("bird_7_1", stamps.checkSprite.spriteName);
		// Sent after the check dialog, as its confirm button would. It adds bird 7 as a Cat item,
		// counts one finished card, and reports the choice to the server.
		stamps.SendMessage("GetBird");
		Assert.True(stamps.successDialog.openFlag);
		Assert.NotNull(SaveData.instance.oRMAccess.GetDataItemOne(ORMAccess.CategoryType.Cat, 7, 0));
		Assert.Equal(1, SaveData.instance.data.stampCardEndNum);
		Assert.True(EngineHost.RunUntil(() => Requests("history/insertUserAction_2").Count == 1, 600));
		var form = Requests("history/insertUserAction_2")[0].Form;
		Assert.Equal(new[] { "900", "7", "1" }, new[] { form["action_category"], form["action_state01"], form["action_state02"] });

		// The next card starts empty; the taken bird stays taken after a restart.
		EngineHost.RunFrames(1);
		Assert.False(stamps.stampEndIcon.activeSelf);
		RestartGame();
		// Slot 1, bird 7's choice id of 2, is marked taken, and slots 0 and 2 stay 0.
		Assert.Equal(new[] { 0, 1, 0 }, SaveData.instance.StampGetList.Take(3));
		Assert.Equal(1, SaveData.instance.data.stampCardEndNum);
	}

	[Fact]
	public void StampsCountInThreesAndATakenBirdIsLocked()
	{
		Example.FirstScene.Build();
		SaveData.instance.data.stampCardEndNum = 1;
		SaveData.instance.StampGetList[1] = 1;
		// 21 points of the first card, and 8 of the second.
		SaveData.instance.data.stampPoint = 29;
		Load("StageSelect", BuildStamps);
		EngineHost.RunFrames(1);
		OpenCard();
		Assert.Equal(new[] { true, true, false, false, false, false, false }, stamps.stampIconList.Select(i => i.stampOn.gameObject.activeSelf));
		Assert.True(stamps.stampIconList[2].circle.gameObject.activeSelf);
		Assert.Equal("2/3", stamps.stampIconList[2].numLabel.text);
		Assert.Equal("13", stamps.stampIconList[6].numLabel.text);
		Assert.False(stamps.stampEndIcon.activeSelf);
		Assert.False(stamps.stampNotice.openFlag);

		// The second card full: the bird taken with the first card is locked and cannot be chosen.
		SaveData.instance.data.stampPoint = 42;
		EngineHost.RunFrames(1);
		OpenCard();
		stamps.FirstAnimation.Play("Stamp On");
		Assert.True(EngineHost.RunUntil(() => stamps.congraturationDialog.activeSelf, 120));
		stamps.SecondAnimation.Play("Stamp Clear Animation");
		Assert.True(EngineHost.RunUntil(() => stamps.birdChoice.openFlag, 120));
		Assert.True(stamps.stampBirdIconList[1].lockObject.activeSelf);
		Assert.False(stamps.stampBirdIconList[0].lockObject.activeSelf);
		stamps.stampBirdIconList[1].SendMessage("SelectBird");
		// A locked bird's selection opens no check dialog.
		Assert.False(stamps.checkDialog.openFlag);

		// After the last card the stamp button goes.
		SaveData.instance.data.stampCardEndNum = StampManager.stampCardMax;
		EngineHost.RunFrames(1);
		Assert.False(stamps.stampButton.activeSelf);
	}

	#endregion

	#region Stage-clear unlocks

	/// <summary>
	/// Filled by BuildUnlock when the StageSelect scene loads.
	/// </summary>
	UnlockManager unlock;

	/// <summary>The stage select's unlock pop-up.</summary>
	void BuildUnlock()
	{
		var root = Child(null, "Unlock");
		var go = Child(root, "UnlockManager", false);
		unlock = go.AddComponent<UnlockManager>();
		unlock.unlockWindow = Window(root, "UnlockWindow");
		var w = unlock.unlockWindow.gameObject;
		unlock.atlas = Add<UIAtlas>(root, "AtlasItem");
		unlock.localizeAtlas = Add<UIAtlas>(root, "AtlasLocalize");
		unlock.unlockItemSprite = Add<UISprite>(w, "Item");
		// The item sprite starts on the item atlas. The bird test expects it to be switched to the
		// bird's own atlas.
		unlock.unlockItemSprite.atlas = unlock.atlas;
		unlock.unlockItemName = Add<UILabel>(w, "Name");
		unlock.unlockPowerText = Add<UILabel>(w, "Power");
		unlock.unlockTitleText = Add<UILabel>(w, "Title");
		unlock.okButton = Child(w, "OkButton");
		unlock.strokeButton = Child(w, "StrokeButton", false);
		go.SetActive(true);
	}

	[Fact]
	public void ClearingStages7_12And17GivesTheirItems()
	{
		Example.FirstScene.Build();
		Load("StageSelect", BuildUnlock);
		var data = SaveData.instance.data;
		var cases = new[] {
			(stage: 7, sprite: "block_16_1", text: "440", item: BlockManager.Type.Bomb),
			(stage: 12, sprite: "block_14_1", text: "442", item: BlockManager.Type.CrossRelease),
			(stage: 17, sprite: "block_19_1", text: "438", item: BlockManager.Type.SameColorRelease),
		};
		foreach (var c in cases)
		{
			// Reset on each pass, because the unlock check reads the normal stage number only in
			// Normal mode.
			WorldManager.worldMode = WorldManager.Mode.Normal;
			StageData.stageNumber = c.stage;
			unlock.CheckUnlockItem();
			Assert.True(unlock.unlockWindow.openFlag);
			Assert.Equal(c.sprite, unlock.unlockItemSprite.spriteName);
			Assert.Equal(LocalizationCustom.Get("702"), unlock.unlockTitleText.text);
			Assert.Equal(LocalizationCustom.Get(c.text), unlock.unlockItemName.text);
			// The granted item also becomes the stage select's default item.
			Assert.Equal(c.item, StageSelectManager.ItemDefaultUseNo);
			unlock.unlockWindow.Close();
			// 30 frames let the closing window finish before the next stage is checked.
			EngineHost.RunFrames(30);
		}
		Assert.Equal(new[] { 1, 1, 1 }, new[] { data.bombPoint, data.crossPoint, data.rainbowPoint });

		// Other stages, and the event maps, give nothing.
		StageData.stageNumber = 8;
		unlock.CheckUnlockItem();
		// In Event1 mode the check reads Event1StageData. Stage 17 there is not the normal stage
		// 17 and grants nothing, so rainbowPoint stays at 1.
		WorldManager.worldMode = WorldManager.Mode.Event1;
		Event1StageData.stageNumber = 17;
		unlock.CheckUnlockItem();
		WorldManager.worldMode = WorldManager.Mode.Normal;
		Assert.False(unlock.unlockWindow.openFlag);
		Assert.Equal(1, data.rainbowPoint);

		// The grants were saved.
		RestartGame();
		Assert.Equal(new[] { 1, 1, 1 }, new[] { SaveData.instance.data.bombPoint, SaveData.instance.data.crossPoint, SaveData.instance.data.rainbowPoint });
	}

	[Fact]
	public void ANewBirdIsShownAndTheCageOpensOnItsGrid()
	{
		// The game is started through BirdCage instead of the plain first scene, so bird ownership
		// can be granted with Give.
		BirdCage.Boot();
		Load("StageSelect", BuildUnlock);
		WorldManager.worldMode = WorldManager.Mode.Normal;
		// Stage 5 unlocks bird 2; until the stage grants it there is no pop-up.
		StageData.stageNumber = 5;
		// The stage alone is not enough: the pop-up only opens once bird 2 is owned.
		unlock.CheckUnlockCat();
		Assert.False(unlock.unlockWindow.openFlag);

		BirdCage.Give(2);
		unlock.CheckUnlockCat();
		Assert.True(unlock.unlockWindow.openFlag);
		Assert.Equal(LocalizationCustom.Get("703"), unlock.unlockTitleText.text);
		Assert.Equal(LocalizationCustom.Get("451"), unlock.unlockPowerText.text);
		Assert.True(unlock.strokeButton.activeSelf);
		Assert.Same(MainManager.instance.catAtlasList.GetAtlas(2), unlock.unlockItemSprite.atlas);

		// Its "go to the cage" button: the cage opens with the bird grid showing.
		unlock.SendMessage("GoCage");
		// The cage is a scene change, so the test polls up to 600 frames for the Cage scene with
		// its bird grid open.
		Assert.True(EngineHost.RunUntil(() => EngineHost.ActiveScene == "Cage" && BirdCage.Current.select.catSelectWindow.openFlag, 600));
		Assert.NotNull(BirdCage.Current.Icon(2));
		Assert.False(CatSelectWindow.CatSelectOpenFlag);
	}

	#endregion
}
