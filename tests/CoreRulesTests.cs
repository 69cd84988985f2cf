using System;
using System.Globalization;
using UnityEngine;
using Xunit;

/// <summary>The rules the jobs rest on: SaveData's countdowns, the grants, the user database's states.</summary>
public class CoreRulesTests : TestHost
{
	SaveData Boot()
	{
		Example.FirstScene.Build();
		EngineHost.RunFrames(2);
		return SaveData.instance;
	}

	[Fact]
	public void CountdownsRunWithTimeAndWhileTheAppIsClosed()
	{
		var save = Boot();
		save.data.chancePoint = 3;
		save.data.addChanceTimer = 10;
		save.data.playLockTimer = 100;
		save.data.trainingStaminaTimer = 0;
		EngineHost.RunFrames(60 * 11);
		Assert.Equal(4, save.data.chancePoint);
		Assert.InRange(save.data.addChanceTimer, 1780f, 1800f);
		Assert.InRange(save.data.playLockTimer, 88f, 90f);
		Assert.InRange(save.data.trainingStaminaTimer, 10f, 12f);
		save.Save();

		// The app closed for an hour: the last save's time an hour back.
		long hourAgo = DateTime.UtcNow.AddHours(-1).Ticks;
		save.oRMAccess.UpdateDataStr2(1001, hourAgo.ToString(CultureInfo.InvariantCulture));
		Restart();
		EngineHost.PersistentDataPath = dataPath;
		save = Boot();
		Assert.Equal(5, save.data.chancePoint);
		// The play lock stops at 0 (open by time); a lock never started stays at -1.
		Assert.Equal(0f, save.data.playLockTimer);
		save.data.playLockTimer = -1;
		EngineHost.RunFrames(60);
		Assert.Equal(-1f, save.data.playLockTimer);
	}

	[Fact]
	public void GetItemGrantsEachKind()
	{
		var save = Boot();
		int coins = save.data.coinNum;
		Assert.Equal(coins + 100, BuyDiamondWindow.GetItem(BuyDiamondWindow.Category.Coin, 0, 100, 0, true));
		Assert.Equal(coins + 100, save.data.coinNum);

		// Birds: a row each, the second of a kind with the next identity number.
		BuyDiamondWindow.GetItem(BuyDiamondWindow.Category.Cat, 1, 1, 0, true);
		BuyDiamondWindow.GetItem(BuyDiamondWindow.Category.Cat, 1, 1, 0, true);
		Assert.NotNull(save.oRMAccess.GetDataItemOne(ORMAccess.CategoryType.Cat, 1, 0));
		Assert.NotNull(save.oRMAccess.GetDataItemOne(ORMAccess.CategoryType.Cat, 1, 1));
		Assert.Equal(2, save.tbl_user_catList.Count);

		// Furniture: an owned row, not placed.
		BuyDiamondWindow.GetItem(BuyDiamondWindow.Category.Bed, 2, 1, 0, true);
		Assert.Equal(2, save.oRMAccess.GetDataItemOne(ORMAccess.CategoryType.Bed, ORMAccess.UseFlagType.Get).item_id);

		// A collection piece is counted and kept.
		Assert.Equal(1, BuyDiamondWindow.GetItem(BuyDiamondWindow.Category.collection, 2, 1, 0, true));
		Assert.Equal(1, save.collectionNumList[1]);
		Restart();
		EngineHost.PersistentDataPath = dataPath;
		save = Boot();
		Assert.Equal(1, save.collectionNumList[1]);
		Assert.Equal(coins + 100, save.data.coinNum);
	}

	[Fact]
	public void UserItemStatesFollowTheirColumns()
	{
		var save = Boot();
		var db = save.oRMAccess;
		db.InsertDataItem(ORMAccess.CategoryType.Cat, 2, 0, 0, 0, 95, 0, 0, 0, 0, 0, 0, ORMAccess.UseFlagType.Get);
		db.InsertDataItem(ORMAccess.CategoryType.Cat, 2, 0, 0, 1, 50, 0, 0, 0, 0, 0, 0, ORMAccess.UseFlagType.Get);
		// Strokes and meals count per bird, by its identity number.
		Assert.Equal(1, db.AddDataState(ORMAccess.CategoryType.Cat, 2, 1, (int)ORMAccess.StateType.Stroke, 1));
		Assert.Equal(3, db.AddDataState(ORMAccess.CategoryType.Cat, 2, 1, (int)ORMAccess.StateType.Stroke, 2));
		Assert.Equal(0, db.GetDataItemOne(ORMAccess.CategoryType.Cat, 2, 0).state01);
		// Adults are over 80 in state04; a sold bird leaves the lists.
		Assert.Equal(1, db.GetCatAdultNum());
		db.UpdateDataItem(ORMAccess.CategoryType.Cat, 2, 0, ORMAccess.UseFlagType.Sell);
		Assert.Equal(0, db.GetCatAdultNum());
		Assert.Single(db.GetCatList());
		db.UpdateName(ORMAccess.CategoryType.Cat, 2, 1, "Kiwi");
		Assert.Equal("Kiwi", db.GetCatList()[0].name);
	}
}
