using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// A tap on a stage icon opens the ready window; items, the play lock and lives, then play into the
/// scene "Stage". The stage select is built as in StageSelectTests.
/// </summary>
public class ReadyWindowTests : TestHost
{

	public ReadyWindowTests()
	{
		StageSelectTests.Register();
	}

	[Fact]
	public void TapOnAStageOpensItsReadyWindowAndPlayLoadsTheStage()
	{
		// Ten stages cleared: stage 11 is next and holds two hammers.
		var select = StageSelectTests.Enter(Enumerable.Repeat(3, 10).ToList());
		var data = SaveData.instance.data;
		data.diamondPoint = 50;
		var header = (Header)StageSelectTests.Get(select, "header");
		int price = BuyDiamondButton.GetPrice(BuyDiamondButton.ItemType.Bomb);
		Icon(11).SendMessage("OnClick");
		EngineHost.RunFrames(1);

		Assert.True(select.readyWindow.openFlag);
		Assert.Equal("Stage:11", StageSelectTests.Label(select, "stageNumLabel").text);
		Assert.All(Stars(select), s => Assert.Equal("result_star_2", s.spriteName));
		Assert.True(select.treasureWindow.activeSelf);
		Assert.Equal("x2", select.treasureNum.text);
		Assert.Equal(BuyDiamondWindow.Category.Hammer, StageModeManager.stageTreasureItem.category);
		Assert.Equal(2, StageModeManager.stageTreasureItem.num);
		Assert.False(select.bombBlock.lockSprite.gameObject.activeSelf);

		// A bomb the player lacks: its price is reserved, and paid when the stage starts.
		select.SendMessage("UseItem", "Bomb");
		Assert.True(select.bombBlock.checkSprite.gameObject.activeSelf);
		Assert.Equal(price, header.diamondDummy);
		select.SendMessage("Play");
		EngineHost.RunFrames(1);
		// A heart flies from the last one, which fades out.
		Assert.NotNull(GameObject.Find("heart_5_copy"));
		Assert.Equal(0f, GameObject.Find("heart_5").GetComponent<UISprite>().alpha);
		Assert.True(select.readyWindow.endMyFillter.activeSelf);
		Assert.Equal(50 - price, data.diamondPoint);
		Assert.Equal(price, data.stampPoint);
		Assert.Equal(1, data.bombPoint);
		Assert.Equal(0, header.diamondDummy);

		int frames = 0;
		Assert.True(EngineHost.RunUntil(() => ++frames > 0 && EngineHost.ActiveScene == "Stage", 600));
		Assert.InRange(frames, 90, 200);
		Assert.Contains("HeatSound", EngineHost.PlayedSounds);
		Assert.Equal(11, StageData.stageNumber);
		Assert.Equal(new[] { BlockManager.Type.Bomb }, BlockManager.startCreateBlocks);
		Assert.False(StageModeManager.CreateFlag);
		var bought = server.Requests.Single(r => r.Route == "history/insertUserItems");
		Assert.Equal(((int)BuyDiamondWindow.Category.Bomb).ToString(), bought.Form["item_category"]);
		Assert.Empty(TapjoyUnity.Tapjoy.TrackedEvents);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ItemsOpenByStageAndAreReservedOnlyWhenNotOwned()
	{
		// Ten cleared: the bomb opens at stage 7, the cross at 12, the rainbow at 17.
		var select = StageSelectTests.Enter(Enumerable.Repeat(1, 10).ToList());
		var data = SaveData.instance.data;
		var header = (Header)StageSelectTests.Get(select, "header");
		var buyCheck = (BuyCheckWindow)StageSelectTests.Get(select, "buyCheckWindow");
		int price = BuyDiamondButton.GetPrice(BuyDiamondButton.ItemType.Bomb);
		data.crossPoint = 1;
		Icon(11).SendMessage("OnClick");
		EngineHost.RunFrames(1);
		Assert.True(select.crossBlock.lockSprite.gameObject.activeSelf);
		Assert.Equal(" ", select.crossBlock.numLabel.text);
		Assert.True(select.rainbowBlock.lockSprite.gameObject.activeSelf);
		select.SendMessage("UseItem", "CrossRelease");
		Assert.False(select.crossBlock.checkSprite.gameObject.activeSelf);

		// Too few diamonds for a bomb: the shortage notice, nothing chosen.
		data.diamondPoint = price - 1;
		select.SendMessage("UseItem", "Bomb");
		Assert.True(buyCheck.messageWindow.openFlag);
		Assert.False(select.bombBlock.checkSprite.gameObject.activeSelf);

		// Enough: chosen and reserved; again: dropped and given back.
		data.diamondPoint = price;
		select.SendMessage("UseItem", "Bomb");
		Assert.Equal(price, header.diamondDummy);
		Assert.Equal(new[] { BlockManager.Type.Bomb }, BlockManager.startCreateBlocks);
		select.SendMessage("UseItem", "Bomb");
		Assert.Equal(0, header.diamondDummy);
		Assert.Empty(BlockManager.startCreateBlocks);

		// An owned bomb is chosen without a reservation and not paid for.
		data.bombPoint = 2;
		select.SendMessage("UseItem", "Bomb");
		Assert.Equal(0, header.diamondDummy);
		Assert.True(select.bombBlock.checkSprite.gameObject.activeSelf);
		select.SendMessage("Play");
		Assert.True(EngineHost.RunUntil(() => EngineHost.ActiveScene == "Stage", 600));
		Assert.Equal(price, data.diamondPoint);
		Assert.Equal(2, data.bombPoint);
		Assert.Equal(new[] { BlockManager.Type.Bomb }, BlockManager.startCreateBlocks);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void PlayNeedsALifeUnlessThePlayIsFree()
	{
		var select = StageSelectTests.Enter(Enumerable.Repeat(1, 3).ToList());
		var data = SaveData.instance.data;
		data.chancePoint = 0;
		Icon(4).SendMessage("OnClick");
		EngineHost.RunFrames(1);

		// No life: the life shop opens instead of the stage.
		select.SendMessage("Play");
		EngineHost.RunFrames(120);
		Assert.Null(GameObject.Find("heart_1_copy"));
		Assert.True(select.diamondItemInfoWindow.window.openFlag);
		Assert.Equal("StageSelect000", EngineHost.ActiveScene);

		// The stage free timer runs: a free heart flies and the stage starts as a free play.
		data.stageFreeTimer = 600f;
		select.SendMessage("Play");
		EngineHost.RunFrames(1);
		Assert.Equal("life_0", GameObject.Find("heart_1_copy").GetComponent<UISprite>().spriteName);
		Assert.True(SaveData.StageFreePlay);
		Assert.True(EngineHost.RunUntil(() => EngineHost.ActiveScene == "Stage", 600));
		Assert.Equal(0, data.chancePoint);
	}

	[Fact]
	public void PlayLockOpensOnlyWhenItsConditionIsMet()
	{
		// 19 cleared with one star each: stage 20 is the first locked stage and wants 2 stars a stage.
		var select = StageSelectTests.Enter(Enumerable.Repeat(1, 19).ToList());
		var data = SaveData.instance.data;
		var buyCheck = (BuyCheckWindow)StageSelectTests.Get(select, "buyCheckWindow");
		CatManager.StrokeNum = 40;
		Icon(20).SendMessage("OnClick");
		EngineHost.RunFrames(2);
		Assert.True(select.playLock.activeSelf);
		Assert.True(SaveData.instance.playLockFlag);
		// The lock's day starts counting down.
		Assert.InRange(data.playLockTimer, 86399f, 86399.99f);
		Assert.False(select.playButtonCollider.enabled);
		Assert.True(select.buyLockStageButton.enabled);

		// The lock's window tells what is missing.
		select.playLockWindow.Open();
		EngineHost.RunFrames(1);
		Assert.Contains("19", select.unlockStarLabel.text);
		Assert.Contains("60", select.unlockStrokeLabel.text);
		Assert.Equal("x" + DiamondShop.StageUnlockDiamondNum, select.unlockDiamondLabel.text);

		// Short of stars, strokes, time and diamonds: each says so and the lock stays.
		select.SendMessage("StageUnlockStarButton");
		Assert.Equal(LocalizationCustom.Get("420"), select.playLockTextWindow.text);
		select.SendMessage("StageUnlockStrokeButton");
		Assert.Equal(LocalizationCustom.Get("421"), select.playLockTextWindow.text);
		select.SendMessage("StageUnlockTimeButton");
		Assert.Equal(LocalizationCustom.Get("634"), select.playLockTextWindow.text);
		data.diamondPoint = DiamondShop.StageUnlockDiamondNum - 1;
		select.SendMessage("StageUnlockDiamondButton");
		Assert.True(buyCheck.messageWindow.openFlag);
		EngineHost.RunFrames(1);
		Assert.True(select.playLock.activeSelf);
		Assert.Equal(20, data.playLockStage);

		// With the diamonds the lock opens up to stage 35.
		data.diamondPoint = DiamondShop.StageUnlockDiamondNum + 5;
		select.SendMessage("StageUnlockDiamondButton");
		EngineHost.RunFrames(1);
		Assert.Equal(5, data.diamondPoint);
		Assert.Equal(DiamondShop.StageUnlockDiamondNum, data.stampPoint);
		Assert.Equal(35, data.playLockStage);
		Assert.Contains("StageLockOpen", EngineHost.PlayedSounds);
		Assert.False(select.playLock.activeSelf);
		Assert.False(select.playLockWindow.openFlag);
		Assert.False(SaveData.instance.playLockFlag);
		Assert.True(select.playButtonCollider.enabled);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TapjoyHearsOnlyOfAFirstPlay()
	{
		// Stage 1 played for the first time, then again after its clear.
		var select = StageSelectTests.Enter(new List<int>());
		Play(select, 1);
		Assert.Equal(new[] { "Stage1Play" }, TapjoyUnity.Tapjoy.TrackedEvents.Select(e => e.Key));

		SaveData.instance.data.stageStars.Add(3);
		int loads = EngineHost.LoadedScenes.Count;
		SceneManager2.instance.Load("StageSelect000");
		select = StageSelectTests.WaitForStageSelect(loads);
		Play(select, 1);
		Assert.Single(TapjoyUnity.Tapjoy.TrackedEvents);
	}

	static void Play(StageSelectManager select, int stage)
	{
		Icon(stage).SendMessage("OnClick");
		EngineHost.RunFrames(1);
		select.SendMessage("Play");
		Assert.True(EngineHost.RunUntil(() => EngineHost.ActiveScene == "Stage" && !SceneManager2.instance.loading.activeSelf, 600));
	}

	static StageIcon Icon(int stage)
	{
		return Object.FindObjectOfType<StageMapManager>().stageIconManager.stageIconList[stage - 1];
	}

	static List<UISprite> Stars(StageSelectManager select)
	{
		return (List<UISprite>)StageSelectTests.Get(select, "readyStars");
	}
}
