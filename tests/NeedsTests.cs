using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>A caged bird's needs, meeting them, sickness and medicine, the prompt for missing furniture.</summary>
public class NeedsTests : CageHost
{
	[Fact]
	public void NeedShowsWhenItsClockRunsOutAndMeetingItRewards()
	{
		Random.InitState(8);
		Bird(1, 0, feeling: 2);
		Item(ORMAccess.CategoryType.Bowl, 1, 0, -150, state06: 5);
		LoadCage();
		CatManager bird = BirdOf(1, 0);
		Assert.False(bird.fukidasiSprite.gameObject.activeSelf);

		// Two seconds on, the need is drawn, kept in the bird's row, and its balloon shows.
		Assert.True(EngineHost.RunUntil(() => bird.fukidasiSprite.gameObject.activeSelf, 60 * 3));
		Assert.Equal(SaveData.FeelingType.Food, SaveData.instance.GetFeelingType(1, 0));
		Assert.Equal(-(int)SaveData.FeelingType.Food, Row(ORMAccess.CategoryType.Cat, 1).state08);
		Assert.Equal("ham_feeling_1", bird.feelingSprite.spriteName);

		// It eats: the need met gives coins and experience, and the clock starts again.
		SaveData save = SaveData.instance;
		int coins = save.data.coinNum;
		int exp = save.data.trainingExp;
		bird.transform.localPosition = cage.bowl.transform.localPosition;
		bird.ChangeMotion(CatManager.MotionType.None);
		Assert.True(EngineHost.RunUntil(() => bird.motionType == CatManager.MotionType.Eat, 60 * 30));
		Assert.Equal(coins + DiamondShop.FeelingExpAndCoin.coin, save.data.coinNum);
		Assert.Equal(exp + DiamondShop.FeelingExpAndCoin.exp, save.data.trainingExp);
		Assert.Equal(3600, Row(ORMAccess.CategoryType.Cat, 1).state08);
		EngineHost.Step();
		Assert.False(bird.fukidasiSprite.gameObject.activeSelf);
		Assert.Equal(SaveData.FeelingType.None, save.GetFeelingType(1, 0));
		NoExceptions();
	}

	[Fact]
	public void FeelingClockRunsOnlyForCagedBirdsAndAcrossRestarts()
	{
		Bird(1, 0, feeling: 100);
		Bird(2, 0, feeling: 100, use: ORMAccess.UseFlagType.Get);
		iconBirds = new[] { 1, 2 };
		LoadCage();
		EngineHost.RunFrames(60 * 3);
		SaveData.instance.Save();
		Assert.InRange(Row(ORMAccess.CategoryType.Cat, 1).state08, 96, 98);
		Assert.Equal(100, Row(ORMAccess.CategoryType.Cat, 2).state08);

		// Out of the cage (as its icon in the collection takes it out) the clock stops where it was.
		Assert.True(cage.ChangeCatAtlas(1, 0, 1.1f));
		int left = Row(ORMAccess.CategoryType.Cat, 1).state08;
		EngineHost.RunFrames(60 * 3);
		SaveData.instance.Save();
		Assert.Equal(left, Row(ORMAccess.CategoryType.Cat, 1).state08);
		// Back in, it goes on from there; bird 2, put in, starts counting down.
		Assert.True(cage.ChangeCatAtlas(1, 0, 1.1f));
		Assert.True(cage.ChangeCatAtlas(2, 0, 1.1f));
		EngineHost.RunFrames(60 * 2);
		SaveData.instance.Save();
		Assert.InRange(Row(ORMAccess.CategoryType.Cat, 1).state08, left - 3, left - 1);
		Assert.InRange(Row(ORMAccess.CategoryType.Cat, 2).state08, 97, 99);

		// Two hours later the app starts again: both needs have come, and show.
		SaveData.instance.Save();
		long twoHoursAgo = System.DateTime.UtcNow.AddHours(-2).Ticks;
		SaveData.instance.oRMAccess.UpdateDataStr2(1001, twoHoursAgo.ToString());   // SaveData's time of the last save
		Restart();
		StartGame();
		LoadCage();
		Assert.NotEqual(SaveData.FeelingType.None, SaveData.instance.GetFeelingType(1, 0));
		Assert.NotEqual(SaveData.FeelingType.None, SaveData.instance.GetFeelingType(2, 0));
		Assert.True(BirdOf(1, 0).fukidasiSprite.gameObject.activeSelf);
		NoExceptions();
	}

	[Fact]
	public void SickBirdGivesUpAndTheMedicineBoughtForItCuresIt()
	{
		Bird(1, 0, feeling: -(int)SaveData.FeelingType.Disease);
		LoadCage();
		SaveData save = SaveData.instance;
		CatManager bird = BirdOf(1, 0);
		bird.transform.localPosition = new Vector3(0f, 0f, 0f);
		EngineHost.RunFrames(60 * 3);
		// Sick, it keeps to its give-up pose, with the sick balloon.
		Assert.Equal(CatManager.MotionType.GiveUp, bird.motionType);
		Assert.Equal("ham_feeling_4", bird.feelingSprite.spriteName);

		// A stroke opens the medicine's buy dialog at the medicine price, and earns nothing.
		int price = DiamondShop.MedicinePrice;
		save.data.diamondPoint = price - 1;
		Finger(ScreenOf(bird.transform.localPosition), TouchPhase.Began);
		Release(ScreenOf(bird.transform.localPosition));
		Assert.True(buyWindow.window.openFlag);
		Assert.Equal(0, CatManager.StrokeNum);
		Assert.Equal(0, Row(ORMAccess.CategoryType.Cat, 1).state01);
		// One diamond short, nothing is bought.
		buyWindow.gameObject.SendMessage("Buy");
		Assert.Equal(price - 1, save.data.diamondPoint);
		Assert.Equal(-(int)SaveData.FeelingType.Disease, Row(ORMAccess.CategoryType.Cat, 1).state08);

		// Paid: the bird takes the medicine, gets well and is glad of it.
		save.data.diamondPoint = price + 3;
		buyWindow.gameObject.SendMessage("Buy");
		Assert.Equal(3, save.data.diamondPoint);
		Assert.False(buyWindow.window.openFlag);
		Assert.Equal(CatManager.MotionType.Medicine, bird.motionType);
		Assert.Equal(3600, Row(ORMAccess.CategoryType.Cat, 1).state08);
		Assert.True(((UISprite)Get(bird, "medicineSprite")).gameObject.activeSelf);
		Assert.True(EngineHost.RunUntil(() => bird.motionType == CatManager.MotionType.Stroke, 60 * 3));
		Assert.Equal(SaveData.FeelingType.None, save.GetFeelingType(1, 0));
		Assert.False(bird.fukidasiSprite.gameObject.activeSelf);
		NoExceptions();
	}

	[Fact]
	public void MissingFurnitureForANeedIsPromptedTwiceAtMost()
	{
		Bird(1, 0, feeling: -(int)SaveData.FeelingType.Wheel);
		LoadCage();
		CatManager bird = BirdOf(1, 0);
		Assert.False(cage.wheel.gameObject.activeInHierarchy);

		// Stroked, the bird asks for a wheel instead: the prompt opens, with no stroke counted.
		Stroke(bird);
		Assert.True(feelingWindow.openFlag);
		Assert.Equal(LocalizationCustom.Get("483", LocalizationCustom.LocalizeType.Normal), feelingWindow.text);
		Assert.Equal(0, CatManager.StrokeNum);
		TabItem wheelTab = shopWindow.tabItemList.Single(t => t.category == BuyDiamondWindow.Category.Wheel);
		Assert.True(wheelTab.focus.gameObject.activeSelf);
		// Its shop button opens the furniture shop at the wheels.
		feelingCheckWindow.gameObject.SendMessage("SetTabOpen");
		Assert.True(shopMessageWindow.openFlag);
		Assert.Equal(BuyDiamondWindow.Category.Wheel, shopWindow.baseCategory);
		Assert.Equal(new[] { BuyDiamondButton.ItemType.Wheel, BuyDiamondButton.ItemType.Wheel + 1, BuyDiamondButton.ItemType.Wheel + 2 },
			shopWindow.shopItemList.Where(i => i.gameObject.activeSelf).Select(i => i.itemType));
		feelingWindow.Close();
		shopMessageWindow.Close();
		EngineHost.RunFrames(20);

		// Once more; after that the bird is stroked as any other.
		Stroke(bird);
		Assert.True(feelingWindow.openFlag);
		feelingCheckWindow.gameObject.SendMessage("CloseWindow");
		EngineHost.RunFrames(20);
		Stroke(bird);
		Assert.False(feelingWindow.openFlag);
		Assert.Equal(1, CatManager.StrokeNum);
		Assert.Equal(1, Row(ORMAccess.CategoryType.Cat, 1).state01);
		NoExceptions();
	}

	void Stroke(CatManager bird)
	{
		bird.transform.localPosition = new Vector3(0f, 0f, 0f);
		bird.ChangeMotion(CatManager.MotionType.None);
		Finger(ScreenOf(bird.transform.localPosition), TouchPhase.Began);
		Release(ScreenOf(bird.transform.localPosition));
	}
}
