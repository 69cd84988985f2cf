using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Breeding: the breeding grid, the start, SaveData's countdown, the birth.</summary>
public class BreedingTests : TestHost
{

	public override void Dispose()
	{
		Time.timeScale = 1f;
		base.Dispose();
	}

	List<GameServer.ReceivedRequest> Actions(string category)
	{
		return server.Requests.Where(r => r.Route == "history/insertUserAction" && r.Form["action_category"] == category).ToList();
	}

	/// <summary>Game time passing (SaveData's countdowns), a minute a frame.</summary>
	static void Pass(int seconds)
	{
		Time.timeScale = 60f / EngineHost.FrameTime;
		EngineHost.RunFrames(seconds / 60);
		Time.timeScale = 1f;
	}

	/// <summary>The grid's baby button: the grid closes and opens again for breeding.</summary>
	static void OpenBreeding(BirdCage c)
	{
		c.select.Open();
		BirdCage.Settle(c.select.catSelectWindow);
		c.select.SendMessage("CloseNormalAndOpenCoupling");
		EngineHost.RunFrames(30);
	}

	/// <summary>Birds 1 and 2 (identity 0) chosen in the breeding grid and the breeding started.</summary>
	static BirdCage StartPair()
	{
		var c = BirdCage.Load();
		OpenBreeding(c);
		Assert.True(c.select.couplingFlag);
		c.Icon(1).SendMessage("SelectCat");
		c.Icon(2).SendMessage("SelectCat");
		c.select.SendMessage("OpenCouplingDes");
		c.select.SendMessage("StartCoupling");
		return c;
	}

	/// <summary>The one bird besides the parents (birds 1 and 2, identity 0), or null.</summary>
	static Tbl_User_Item Baby()
	{
		return SaveData.instance.oRMAccess.GetDataItemList(ORMAccess.CategoryType.Cat).SingleOrDefault(b => b.state03 > 0 || b.item_id > 2);
	}

	[Fact]
	public void TwoBirdsBreedAndABabyIsBornWhenTheTimeIsUp()
	{
		BirdCage.Boot();
		SaveData.instance.data.level = 3;
		BirdCage.Give(1);
		BirdCage.Give(2);
		var c = BirdCage.Load();
		var select = c.select;
		Assert.False(select.couplingLock.gameObject.activeSelf);

		// The grid opens for breeding; two grown birds make the pair.
		OpenBreeding(c);
		Assert.True(select.couplingFlag);
		Assert.True(select.catSelectWindow.openFlag);
		Assert.Equal(LocalizationCustom.Get("312", LocalizationCustom.LocalizeType.Normal), select.titleLabel.text);
		c.Icon(1).SendMessage("SelectCat");
		c.Icon(2).SendMessage("SelectCat");
		Assert.Equal(new[] { c.Icon(1), c.Icon(2) }, select.couplingCatList);
		Assert.True(c.Icon(2).heartSprite.gameObject.activeSelf);
		EngineHost.RunFrames(1);
		Assert.True(select.couplingButtoncollider.enabled);
		select.SendMessage("OpenCouplingDes");
		Assert.True(c.coupling.window.openFlag);
		Assert.True(c.coupling.startObject.activeSelf);

		// Both parents breed for CouplingTime, and the server hears of it.
		select.SendMessage("StartCoupling");
		foreach (int no in new[] { 1, 2 })
		{
			Assert.Equal((int)ORMAccess.UseFlagType.Coupling, BirdCage.Row(no, 0).use_flag);
			Assert.Equal(SaveData.CouplingTime, BirdCage.Row(no, 0).state05);
		}
		Assert.Equal(SaveData.CouplingTime, SaveData.instance.data.couplingTime);
		Assert.True(EngineHost.RunUntil(() => Actions("100").Count == 1, 600));
		var form = Actions("100")[0].Form;
		Assert.Equal(new[] { "1", "2", "10800", "100" }, new[] { form["action_state01"], form["action_state02"], form["user_state01"], form["user_state02"] });

		// The breeding grid comes back with the pair's countdown.
		Assert.True(EngineHost.RunUntil(() => c.coupling.window.openFlag && c.coupling.waitObject.activeSelf, 120));
		Assert.Equal("03:00:00", c.coupling.restTimeLabel.text);
		EngineHost.RunFrames(150);
		Assert.StartsWith("02:59:5", c.coupling.restTimeLabel.text);

		// SaveData counts the time down; then the pair is done.
		Pass(SaveData.CouplingTime);
		Assert.Equal((int)ORMAccess.UseFlagType.CouplingEnd, BirdCage.Row(1, 0).use_flag);
		EngineHost.RunFrames(1);
		Assert.True(c.coupling.finishObject.activeSelf);

		// The finish button: a baby of a parent's kind, baby-sized, and the parents are free again.
		Random.InitState(1);
		select.SendMessage("FinishCoupling");
		var baby = Baby();
		Assert.NotNull(baby);
		Assert.Equal(1, baby.state03);
		Assert.InRange(baby.state04, 50, 80);
		Assert.Equal((int)ORMAccess.UseFlagType.Get, baby.use_flag);
		Assert.True(c.coupling.bornObject.activeSelf);
		Assert.Equal(baby.item_id, c.coupling.babyCat.catNo);
		foreach (int no in new[] { 1, 2 })
		{
			Assert.Equal((int)ORMAccess.UseFlagType.Get, BirdCage.Row(no, 0).use_flag);
		}
		c = BirdCage.Load();
		Assert.True(c.Icon(baby.item_id, 1).babySprite.gameObject.activeSelf);
		Assert.Equal(1, SaveData.instance.GetBabyCatNum());
	}

	[Fact]
	public void RunningBreedingEndsNowForDiamonds()
	{
		BirdCage.Boot();
		SaveData.instance.data.level = 3;
		BirdCage.Give(1);
		BirdCage.Give(2);
		var c = StartPair();
		Assert.True(EngineHost.RunUntil(() => c.coupling.waitObject.activeSelf, 120));

		SaveData.instance.data.diamondPoint = 25;
		c.finishNow.SendMessage("OnClick");
		c.buyWindow.SendMessage("Buy");
		Assert.Equal(5, SaveData.instance.data.diamondPoint);
		Assert.Equal((int)ORMAccess.UseFlagType.CouplingEnd, BirdCage.Row(1, 0).use_flag);
		EngineHost.RunFrames(1);
		Assert.True(c.coupling.finishObject.activeSelf);
		Assert.True(EngineHost.RunUntil(() => server.Requests.Any(r => r.Route == "history/insertUserItems" && r.Form["item_id"] == "8"), 600));
	}

	[Fact]
	public void BreedingNeedsLevelThreeAndRoomForABaby()
	{
		BirdCage.Boot();
		SaveData.instance.data.level = 2;
		BirdCage.Give(1);
		BirdCage.Give(2);
		var c = BirdCage.Load();

		// Below level 3 the grid stays as it is and the level prompt opens.
		Assert.True(c.select.couplingLock.gameObject.activeSelf);
		OpenBreeding(c);
		Assert.False(c.select.couplingFlag);
		Assert.True(c.levelShortage.openFlag);
		Assert.Contains("3", c.levelShortage.text);

		// With as many babies as there is room for, more room is offered for diamonds.
		SaveData.instance.data.level = 3;
		for (int i = 0; i < 3; i++)
		{
			BirdCage.Give(1, 60);
		}
		c = BirdCage.Load();
		OpenBreeding(c);
		Assert.False(c.select.couplingFlag);
		Assert.True(c.buyWindow.window.openFlag);
		Assert.Equal(BuyDiamondButton.ItemType.BabyCapacity, c.select.button.itemType);

		// At 30 babies no more room is sold: only a message.
		SaveData.instance.data.babyCatCapacityCurrent = 30;
		for (int i = 3; i < 30; i++)
		{
			BirdCage.Give(1, 60);
		}
		c = BirdCage.Load();
		c.select.SendMessage("OpenCoupling");
		Assert.False(c.select.couplingFlag);
		Assert.True(c.cage.catOverWindow.openFlag);
		Assert.Equal(LocalizationCustom.Get("318", LocalizationCustom.LocalizeType.Normal), c.cage.catOverWindow.text);
		Assert.False(c.buyWindow.window.openFlag);
	}

	[Fact]
	public void BirthAndSpecialBirdFollowTheirOdds()
	{
		BirdCage.Boot();
		SaveData.instance.data.level = 3;
		BirdCage.Give(1);
		BirdCage.Give(2);

		// Bought to the end at once; at a birth rate of 0 nothing is born, the parents are free.
		var c = StartPair();
		c.select.SendMessage("BuySuccessCoupling");
		Assert.Equal((int)ORMAccess.UseFlagType.CouplingEnd, BirdCage.Row(2, 0).use_flag);
		SaveData.instance.data.bornPercent = 0;
		c.select.SendMessage("FinishCoupling");
		Assert.Null(Baby());
		Assert.True(c.coupling.notBornObject.activeSelf);
		Assert.Equal((int)ORMAccess.UseFlagType.Get, BirdCage.Row(2, 0).use_flag);

		// A seed whose per-mille roll hits: the special bird 8, full-grown as the first of its kind.
		c = StartPair();
		c.select.SendMessage("BuySuccessCoupling");
		Random.InitState(11);
		c.select.SendMessage("FinishCoupling");
		var special = Baby();
		Assert.Equal(8, special.item_id);
		Assert.True(special.state04 >= 90);
		Assert.True(c.coupling.newObject.activeSelf);

		// Once it is owned grown-up, the same seed gives a parent's kind instead.
		c = StartPair();
		c.select.SendMessage("BuySuccessCoupling");
		Random.InitState(11);
		c.select.SendMessage("FinishCoupling");
		var babies = SaveData.instance.oRMAccess.GetDataItemList(ORMAccess.CategoryType.Cat).Where(b => b.state04 < 90).ToList();
		Assert.Single(babies);
		Assert.Contains(babies[0].item_id, new[] { 1, 2 });
	}
}
