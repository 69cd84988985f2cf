using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The stage tutorials (Tutorial.Init at the CountDown's "GameStart", then its Update) on the board.</summary>
public class TutorialTests : StageHost
{
	/// <summary>The cells a finger may take hold of.</summary>
	List<(int, int)> Catchable()
	{
		var cells = new List<(int, int)>();
		for (int y = 0; y < board.blockTotalY; y++)
		{
			for (int x = 0; x < board.blockTotalX; x++)
			{
				if (board.blocks[y, x].catchForgive)
				{
					cells.Add((y, x));
				}
			}
		}
		return cells;
	}

	[Fact]
	public void StageThreeLeadsThroughItsSwapsStepByStep()
	{
		Random.InitState(1);
		StageData.stageNumber = 3;
		LoadStage();
		EngineHost.Step();
		// Only the pair to swap can be taken; the finger moves over it and the hint shows at once.
		Assert.Equal(LocalizationCustom.Get("427"), tutorial.messageWindow.text);
		Assert.True(tutorial.messageWindow.openFlag);
		Assert.True(tutorial.fingers.activeSelf);
		Assert.False(stage.footerItem.activeSelf);
		Assert.Equal(new[] { (5, 7), (6, 7) }, Catchable());
		EngineHost.RunFrames(10);
		Assert.True(board.hintMark.gameObject.activeSelf);
		Assert.Equal((board.blocks[5, 7].transform.position + board.blocks[6, 7].transform.position) * 0.5f, board.hintMark.transform.position);

		// Any other swap is refused.
		Swap(0, 0, 0, 1);
		EngineHost.RunFrames(30);
		Assert.Equal(21, stage.restTouch);

		// Four in a row make a line block; the next step points at the swap that fires it.
		Play(5, 7, 6, 7);
		EngineHost.Step();
		Assert.Equal(BlockManager.Type.HorizontalRelease, Type(6, 7));
		Assert.Equal(LocalizationCustom.Get("428"), tutorial.messageWindow.text);
		Assert.Equal(new[] { (7, 7), (7, 8) }, Catchable());

		Play(7, 7, 7, 8);
		EngineHost.Step();
		Assert.Equal(LocalizationCustom.Get("429"), tutorial.messageWindow.text);
		Assert.Equal(new[] { (6, 1), (6, 2) }, Catchable());

		Play(6, 1, 6, 2);
		EngineHost.Step();
		Assert.Equal(BlockManager.Type.VerticalRelease, Type(8, 2));
		Assert.Equal(new[] { (8, 2), (8, 3) }, Catchable());

		// The last swap frees the board.
		Play(8, 2, 8, 3);
		EngineHost.Step();
		Assert.Equal(81, Catchable().Count);
		Assert.False(tutorial.messageWindow.openFlag);
		Assert.Equal(5f, board.hintTime);
		Assert.Equal(17, stage.restTouch);
		NoExceptions();
	}

	[Fact]
	public void TheOtherLessonsHintedSwapsMakeTheirLines()
	{
		// Stage, the pair the tutorial hints at, and what the swap leaves where.
		var lessons = new (int stage, int y, int x, int ty, int tx, int cy, int cx, BlockManager.Type made)[]
		{
			(1, 4, 5, 5, 5, 5, 5, BlockManager.Type.Normal),
			(4, 5, 3, 5, 4, 6, 4, BlockManager.Type.Bomb),
			(5, 4, 4, 5, 4, 5, 4, BlockManager.Type.SameColorRelease),
			(6, 5, 4, 6, 4, 6, 4, BlockManager.Type.HorizontalRelease),
			(10, 4, 4, 5, 4, 6, 4, BlockManager.Type.RibbonX),
			(37, 1, 7, 2, 7, 3, 7, BlockManager.Type.Normal),
		};
		foreach (var lesson in lessons)
		{
			Random.InitState(1);
			StageData.stageNumber = lesson.stage;
			LoadStage();
			EngineHost.Step();
			Assert.Equal(new[] { (lesson.y, lesson.x), (lesson.ty, lesson.tx) }, Catchable());
			int touches = stage.restTouch;
			Play(lesson.y, lesson.x, lesson.ty, lesson.tx);
			EngineHost.Step();
			Assert.Equal(touches - 1, stage.restTouch);
			Assert.Equal(lesson.made, Type(lesson.cy, lesson.cx));
		}
		// Stage 37's brilliant beside the line is gone.
		Assert.Equal(BlockManager.Type.Normal, Type(3, 7));
		NoExceptions();
	}

	[Fact]
	public void StageEightGivesAHammerAndEndsWhenItIsUsed()
	{
		Random.InitState(1);
		SaveData.instance.data.hammerPoint = 0;
		StageData.stageNumber = 8;
		LoadStage();
		EngineHost.Step();
		// One hammer to learn with; every block is held until the hammer is taken.
		Assert.Equal(1, SaveData.instance.data.hammerPoint);
		Assert.Equal(LocalizationCustom.Get("434"), tutorial.messageWindow.text);
		Assert.Empty(Catchable());
		Assert.Equal(Vector3.back * 1000f, stage.hammerObject.transform.localPosition);

		stage.gameObject.SendMessage("UseHammer");
		EngineHost.Step();
		Assert.Equal(Vector3.zero, stage.hammerObject.transform.localPosition);
		Assert.False(tutorial.fingers.activeSelf);
		board.blocks[4, 4].gameObject.SendMessage("OnPress", true);
		EngineHost.Step();
		Assert.Equal(0, SaveData.instance.data.hammerPoint);
		// The hammer used: the board is free and the footer hidden again.
		Assert.Equal(81, Catchable().Count);
		Assert.False(tutorial.messageWindow.openFlag);
		Assert.False(stage.footerItem.activeSelf);
		NoExceptions();
	}

	[Fact]
	public void PictureGuidesShowOnceAndClearedStagesHaveNoLesson()
	{
		// Stage 61's first play: the picture guide, the board held until a tap.
		for (int i = 0; i < 60; i++)
		{
			SaveData.instance.data.stageStars.Add(1);
		}
		StageData.stageNumber = 61;
		LoadStage();
		EngineHost.Step();
		var picture = gimmickPicture.GetComponentInChildren<ResourcesBytesLoader>(true);
		Assert.Equal(LocalizationCustom.Get("Sprite70") + "3", picture.assetName);
		Assert.True(gimmickPicture.activeSelf);
		Assert.False(tutorial.messageObject.activeSelf);
		Assert.Empty(Catchable());
		Tap();
		Assert.Equal(81, Catchable().Count);
		Assert.False(tutorial.messageWindow.openFlag);

		// Stage 3 once cleared: no lesson, no lock.
		StageData.stageNumber = 3;
		LoadStage();
		EngineHost.Step();
		Assert.Equal(81, Catchable().Count);
		Assert.False(tutorial.messageWindow.openFlag);
		Assert.False(tutorial.fingers.activeSelf);
		NoExceptions();
	}
}
