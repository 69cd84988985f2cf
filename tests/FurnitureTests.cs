using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Birds using the furniture by themselves; moving, throwing and storing furniture.</summary>
public class FurnitureTests : CageHost
{
	[Fact]
	public void BirdsEatFromTheBowlByThemselves()
	{
		Random.InitState(14);
		Bird(1, 0, stroke: 2, eat: 1);
		Item(ORMAccess.CategoryType.Bowl, 1, 0, -150, state06: 5);
		LoadCage();
		SaveData save = SaveData.instance;
		CatManager bird = BirdOf(1, 0);
		Assert.Equal(5, cage.bowl.foodNum);
		bird.transform.localPosition = cage.bowl.transform.localPosition;
		bird.ChangeMotion(CatManager.MotionType.None);

		// On the bowl, when its idle time is up, the bird eats (a 50% draw each time it tries).
		Assert.True(EngineHost.RunUntil(() => bird.motionType == CatManager.MotionType.Eat, 60 * 30));
		Assert.Equal(2, Row(ORMAccess.CategoryType.Cat, 1).state02);
		Assert.Equal(2, bird.thisEatNum);
		Assert.Equal(1, bird.fatCount);
		Assert.Equal(1, CatManager.EatNum);
		Assert.Equal(1, save.loginEatNum);
		// It stands beside the bowl, 40 to the side and 60 up.
		Assert.Equal(40f, Mathf.Abs(bird.transform.localPosition.x), 1);
		Assert.Equal(-90f, bird.transform.localPosition.y, 1);
		// One serving fewer in the bowl and in its row.
		Assert.Equal(4, cage.bowl.foodNum);
		Assert.Equal(4, Row(ORMAccess.CategoryType.Bowl, 1).state06);

		// A finished meal gives a coin and a point of experience.
		int coins = save.data.coinNum;
		int exp = save.data.trainingExp;
		Assert.True(EngineHost.RunUntil(() => bird.motionType != CatManager.MotionType.Eat, 60 * 5));
		Assert.Equal(coins + 1, save.data.coinNum);
		Assert.Equal(exp + 1, save.data.trainingExp);
		NoExceptions();
	}

	[Fact]
	public void FullBirdWalksToTheBedAndSleepsInIt()
	{
		Random.InitState(7);
		Bird(1, 0);
		Bird(2, 0);
		Item(ORMAccess.CategoryType.Bed, 1, -120, -150);
		LoadCage();
		CatManager bird = BirdOf(1, 0);
		BirdOf(2, 0).transform.localPosition = new Vector3(150f, 200f, 0f);
		bird.transform.localPosition = new Vector3(100f, 100f, 0f);
		// Five meals make it full when it next chooses what to do.
		bird.fatCount = 5;
		bird.ChangeMotion(CatManager.MotionType.None);
		Assert.True(EngineHost.RunUntil(() => bird.fatFlag, 60 * 5));
		Assert.Equal(CatManager.MotionType.FatNone, bird.motionType);

		// It paces to the bed and goes in: hidden, its collider off, the bed swelling.
		Assert.True(EngineHost.RunUntil(() => bird.bedSleepFlag, 60 * 60));
		Assert.Equal(CatManager.MotionType.House, bird.motionType);
		Assert.False(bird.fatFlag);
		Assert.Equal(0, bird.fatCount);
		Assert.False(bird.catSprite.enabled);
		Assert.False(bird.boxCollider.enabled);
		Assert.True(cage.bed.tweenScale.enabled);
		Assert.True(cage.CheckBedSleepCat());

		// Rested, it comes out beside the bed and the bed settles.
		Assert.True(EngineHost.RunUntil(() => !bird.bedSleepFlag, 60 * 12));
		Assert.True(bird.catSprite.enabled);
		Assert.True(bird.boxCollider.enabled);
		Assert.False(cage.bed.tweenScale.enabled);
		Assert.Equal(-20f, bird.transform.localPosition.x, 1);

		// With no bed in the cage, a full bird sleeps where it stands.
		cage.bed.ChangeSprite(-1);
		bird.fatCount = 5;
		bird.ChangeMotion(CatManager.MotionType.None);
		Assert.True(EngineHost.RunUntil(() => bird.fatFlag, 60 * 5));
		Assert.True(EngineHost.RunUntil(() => bird.motionType == CatManager.MotionType.Sleep, 60 * 5));
		Assert.False(bird.fatFlag);
		Assert.False(bird.bedSleepFlag);
		NoExceptions();
	}

	[Fact]
	public void WaterWheelAndSwingTakeOneBirdAtATime()
	{
		Random.InitState(21);
		Bird(1, 0);
		Bird(2, 0);
		Item(ORMAccess.CategoryType.Pool, 1, -120, -150);
		Item(ORMAccess.CategoryType.Wheel, 1, 120, 150);
		Item(ORMAccess.CategoryType.Swing, 1, -120, 150);
		LoadCage();
		CatManager one = BirdOf(1, 0), two = BirdOf(2, 0);
		Vector3 pool = cage.pool.transform.localPosition;
		Vector3 wheel = cage.wheel.transform.localPosition;

		// Water: the drinker stands 82 right of the dish and 58 below, drawn behind it.
		Assert.True(Use(one, pool, CatManager.MotionType.DrinkWater));
		At(-38f, -208f, one.transform);
		EngineHost.Step();
		Assert.Equal(cage.pool.panel.depth - 1, one.panel.depth);
		Assert.True(Use(two, pool, CatManager.MotionType.DrinkWater, () => Assert.False(one.drinkWaterFlag && two.drinkWaterFlag)));

		// The wheel turns while a bird runs in it, frames 3 and 2 by turns, and rests on 1 after.
		Assert.True(Use(one, wheel, CatManager.MotionType.Wheel));
		Assert.True(one.wheelFlag);
		var frames = new System.Collections.Generic.HashSet<string>();
		Assert.True(Use(two, wheel, CatManager.MotionType.Wheel, () =>
		{
			Assert.False(one.wheelFlag && two.wheelFlag);
			frames.Add(cage.wheel.itemSprite.spriteName);
		}));
		Assert.Superset(new System.Collections.Generic.HashSet<string> { "wheel_1_1", "wheel_1_2", "wheel_1_3" }, frames);
		Assert.Equal(3, frames.Count);

		// The swing carries its bird in its animation, and sets it down when that ends.
		Transform cats = one.transform.parent;
		Assert.True(Use(one, cage.swing.transform.localPosition, CatManager.MotionType.Swing));
		Assert.True(one.transform.parent == cage.swing.birdAnimationobj.transform);
		Assert.True(cage.swing.swingAnimationobj.activeSelf);
		Assert.False(cage.swing.swingStayobj.activeSelf);
		Assert.True(EngineHost.RunUntil(() => !one.swingFlag, 60 * 3));
		Assert.True(one.transform.parent == cats);
		Assert.False(cage.swing.swingAnimationobj.activeSelf);
		Assert.True(cage.swing.swingStayobj.activeSelf);
		NoExceptions();
	}

	[Fact]
	public void HurdleAndSlideAreTakenFromTheRightAndLeftWhenDone()
	{
		Random.InitState(22);
		Bird(1, 0);
		Item(ORMAccess.CategoryType.Hurdle, 1, -100, 150);
		Item(ORMAccess.CategoryType.Slide, 1, -60, -150);
		LoadCage();
		CatManager bird = BirdOf(1, 0);

		// The jump: set on the hurdle, which can't be moved meanwhile, it lands and is glad.
		Assert.True(Use(bird, new Vector3(-40f, 150f, 0f), CatManager.MotionType.Hurdle));
		Assert.Equal(-100f, bird.transform.localPosition.x, 1);
		Assert.False(cage.hurdle.stationaryMove.enabled);
		Assert.True(EngineHost.RunUntil(() => bird.motionType != CatManager.MotionType.Hurdle, 60 * 2));
		Assert.Equal(CatManager.MotionType.Stroke, bird.motionType);
		Assert.True(cage.hurdle.stationaryMove.enabled);
		Assert.False(bird.hurdleFlag);

		// The slide: up the steps, along and down, drawn over the slide, and off to the left.
		Assert.True(Use(bird, new Vector3(20f, -150f, 0f), CatManager.MotionType.Slide));
		Vector3 start = bird.transform.localPosition;
		// It starts 140 right of the slide and 40 below.
		Assert.InRange(start.x, 78f, 80f);
		Assert.InRange(start.y, -190f, -188f);
		EngineHost.Step();
		Assert.Equal(cage.slide.panel.depth + 1, bird.panel.depth);
		float top = start.y;
		Assert.True(EngineHost.RunUntil(() =>
		{
			top = Mathf.Max(top, bird.transform.localPosition.y);
			return bird.motionType != CatManager.MotionType.Slide;
		}, 60 * 5));
		Assert.True(top > start.y + 60f);
		Assert.True(bird.transform.localPosition.x < start.x - 200f);
		Assert.False(bird.slideFlag);
		NoExceptions();
	}

	[Fact]
	public void BirdsHopOntoThePerchFiveAtMost()
	{
		Random.InitState(30);
		SaveData.instance.data.catCapacityCurrent = 6;
		for (int id = 1; id <= 6; id++)
		{
			Bird(id, 0);
		}
		LoadCage();
		System.Collections.Generic.List<CatManager> birds = ActiveBirds();
		Assert.Equal(6, birds.Count);
		Vector3 perch = cage.perch.transform.localPosition;

		// The hop: up, then onto the perch's height, a little larger; perched, it comes to no call.
		CatManager first = birds[0];
		Assert.True(Use(first, perch, CatManager.MotionType.ParchStart));
		Assert.True(EngineHost.RunUntil(() => first.parchFlag, 60));
		Assert.InRange(first.transform.localPosition.y, -156f, -155f);
		Assert.Equal(1.1f, first.transform.localScale.x, 2);
		Assert.False(first.CheckDoubleTouchCome());

		// All six kept at the perch (perched birds stay up): five go up, the sixth never.
		foreach (CatManager bird in birds)
		{
			bird.parchMotion = new System.Collections.Generic.List<CatManager.MotionType> { CatManager.MotionType.Back, CatManager.MotionType.Puzzled, CatManager.MotionType.Chirp };
		}
		for (int i = 0; i < 60 * 40; i++)
		{
			foreach (CatManager bird in birds)
			{
				if (!bird.parchFlag && bird.motionType != CatManager.MotionType.ParchStart && bird.motionType != CatManager.MotionType.None)
				{
					bird.transform.localPosition = perch;
					bird.ChangeMotion(CatManager.MotionType.None);
				}
			}
			EngineHost.Step();
			Assert.True(birds.Count(b => b.parchFlag) <= 5);
		}
		Assert.Equal(5, birds.Count(b => b.parchFlag));
		NoExceptions();
	}

	[Fact]
	public void BirdChasesAndPecksTheBallButLeavesItWhileHeld()
	{
		Random.InitState(31);
		Bird(1, 0);
		Item(ORMAccess.CategoryType.Toy, 1, -100, 50);
		LoadCage();
		CatManager bird = BirdOf(1, 0);
		Vector3 ball = cage.toy.transform.localPosition;
		// Held by the player, the ball is left alone.
		Vector2 hand = ScreenOf(ball + new Vector3(-20f, 0f, 0f));
		Vector3 beside = ball + new Vector3(40f, 0f, 0f);
		Hold(hand, 0.7f);
		Assert.True(cage.toy.stationaryMove.catchFlag);
		for (int i = 0; i < 60 * 30; i++)
		{
			if (bird.motionType != CatManager.MotionType.None)
			{
				Assert.False(bird.toySeeFlag);
				bird.transform.localPosition = beside;
				bird.ChangeMotion(CatManager.MotionType.None);
			}
			Finger(hand, TouchPhase.Stationary);
		}
		Release(hand);
		Assert.False(cage.toy.stationaryMove.catchFlag);
		EngineHost.RunFrames(60);
		ball = cage.toy.transform.localPosition;

		// Left on the floor, it catches a bird's eye, is kicked, chased and pecked.
		Assert.True(Use(bird, ball + new Vector3(70f, 0f, 0f), CatManager.MotionType.SeeToy));
		Assert.True(bird.toySeeFlag);
		Assert.True(EngineHost.RunUntil(() => bird.motionType == CatManager.MotionType.ChaseToy, 90));
		Assert.True(EngineHost.RunUntil(() => bird.motionType == CatManager.MotionType.Peck, 60 * 4));
		Assert.NotEqual(ball, cage.toy.transform.localPosition);
		Assert.True(Vector2.Distance(bird.transform.localPosition, cage.toy.transform.localPosition) < 80f);
		NoExceptions();
	}

	[Fact]
	public void FurnitureHeldAndDraggedIsKeptAndTheCageSentToTheServer()
	{
		Bird(1, 0);
		Item(ORMAccess.CategoryType.Bowl, 2, 0, -150, state06: 5);
		LoadCage();
		BirdOf(1, 0).transform.localPosition = new Vector3(-150f, 200f, 0f);
		StationaryMove move = cage.bowl.stationaryMove;
		Vector2 at = ScreenOf(cage.bowl.transform.localPosition);

		// Two short presses with a lift between them do not add up.
		Hold(at, 0.4f);
		Release(at);
		EngineHost.RunFrames(40);
		Hold(at, 0.4f);
		Assert.False(move.catchFlag);
		Release(at);
		EngineHost.RunFrames(40);

		// Held still for 0.6 s, it is caught and shows half clear.
		Hold(at, 0.7f);
		Assert.True(move.catchFlag);
		Assert.Equal(0.5f, cage.bowl.itemSprite.alpha);
		// It follows the finger, and stops at the wall.
		Finger(at + new Vector2(80f, 60f), TouchPhase.Moved);
		At(80f, -90f, cage.bowl.transform);
		Finger(at + new Vector2(400f, 60f), TouchPhase.Moved);
		At(240f - 50f, -90f, cage.bowl.transform);

		// Let go: its place is saved, and the cage goes to the server for visitors.
		Release(at + new Vector2(400f, 60f));
		Assert.False(move.catchFlag);
		Assert.Equal(1f, cage.bowl.itemSprite.alpha);
		Tbl_User_Item row = Row(ORMAccess.CategoryType.Bowl, 2);
		Assert.Equal(190, row.state01);
		Assert.Equal(-90, row.state02);
		Assert.Equal((int)ORMAccess.State05Type.Use, row.state05);
		Assert.True(EngineHost.RunUntil(() => server.Requests.Any(r => r.Route == "friend/updateUserOuchiInfo"), 600));
		GameServer.ReceivedRequest sent = server.Requests.Last(r => r.Route == "friend/updateUserOuchiInfo");
		Assert.Equal("{\"id\":2,\"x\":190,\"y\":-90}", sent.Form["bowl"]);
		Assert.Equal("[{\"id\":1,\"s\":110}]", sent.Form["cats"]);

		// The next visit to the cage finds it there.
		EngineHost.LoadScene("Cage");
		EngineHost.RunFrames(2);
		At(190f, -90f, cage.bowl.transform);
		NoExceptions();
	}

	[Fact]
	public void DoubleTapOnFurnitureCallsAFreeBird()
	{
		Random.InitState(16);
		Bird(1, 0);
		Bird(2, 0);
		Item(ORMAccess.CategoryType.Pool, 1, 100, -150);
		LoadCage();
		CatManager free = BirdOf(1, 0), busy = BirdOf(2, 0);
		free.transform.localPosition = new Vector3(-150f, 200f, 0f);
		free.ChangeMotion(CatManager.MotionType.None);
		busy.transform.localPosition = new Vector3(150f, 200f, 0f);
		busy.ChangeMotion(CatManager.MotionType.Sleep);
		Vector2 at = ScreenOf(cage.pool.transform.localPosition + new Vector3(20f, 0f, 0f));

		// One tap does nothing; a second within half a second calls the bird that is free.
		Finger(at, TouchPhase.Began);
		Release(at);
		Assert.Equal(CatManager.MotionType.None, free.motionType);
		Finger(at, TouchPhase.Began);
		Assert.Equal(CatManager.MotionType.TouchRun, free.motionType);
		Assert.Equal(CatManager.MotionType.Sleep, busy.motionType);
		Release(at);
		// It gets there in 1.2 s and sings.
		Assert.True(EngineHost.RunUntil(() => free.motionType == CatManager.MotionType.Chirp, 90));
		Assert.Equal(120f, free.transform.localPosition.x, 0);
		Assert.Equal(-150f, free.transform.localPosition.y, 0);

		// Two taps further apart than half a second are two single taps.
		free.ChangeMotion(CatManager.MotionType.None);
		Finger(at, TouchPhase.Began);
		Release(at);
		EngineHost.RunFrames(30);
		Finger(at, TouchPhase.Began);
		Release(at);
		Assert.NotEqual(CatManager.MotionType.TouchWalk, free.motionType);
		Assert.NotEqual(CatManager.MotionType.TouchRun, free.motionType);
		NoExceptions();
	}

	[Fact]
	public void ThrownBallFliesBouncesAndSpinsTillItStops()
	{
		Item(ORMAccess.CategoryType.Toy, 1, 0, 0);
		LoadCage();
		StationaryMove move = cage.toy.stationaryMove;
		Vector2 at = ScreenOf(Vector3.zero);
		Hold(at, 0.7f);
		Assert.True(move.catchFlag);
		// A quick flick to the left: 40 a frame.
		for (int i = 1; i <= 4; i++)
		{
			Finger(at + new Vector2(-40f * i, 0f), TouchPhase.Moved);
		}
		Finger(at + new Vector2(-200f, 0f), TouchPhase.Ended);
		Assert.True(move.throwTimer > 0f);
		Assert.True(move.velocity.x < 0f);

		// It flies on, turning, bounces off the left wall and comes to rest inside the cage.
		float minX = float.MaxValue;
		bool bounced = false, spun = false;
		Assert.True(EngineHost.RunUntil(() =>
		{
			minX = Mathf.Min(minX, cage.toy.transform.localPosition.x);
			bounced |= move.velocity.x > 0f;
			spun |= cage.toy.transform.localEulerAngles.z != 0f;
			return move.throwTimer <= 0f;
		}, 60 * 3));
		Assert.True(bounced);
		Assert.True(spun);
		Assert.Equal(-240f + 30f, minX, 1);
		Assert.InRange(cage.toy.transform.localPosition.y, -400f + 30f + 100f, 400f - 30f - 100f);
		Vector3 rest = cage.toy.transform.localEulerAngles;
		EngineHost.RunFrames(5);
		Assert.Equal(rest, cage.toy.transform.localEulerAngles);
		NoExceptions();
	}

	[Fact]
	public void DecorationsAreBuiltFromTheirRowsAndOneDroppedLowIsStored()
	{
		Item(ORMAccess.CategoryType.Decoration, 3, -100, 100, identity: 1);
		Item(ORMAccess.CategoryType.Decoration, 1, 100, 50, identity: 2);
		Item(ORMAccess.CategoryType.Decoration, 2, 0, 0, identity: 3, use: ORMAccess.UseFlagType.Get);
		LoadCage();
		System.Collections.Generic.List<FurnitureManager> list = cage.decorationManager.decorationList;
		Assert.Equal(3, list.Count);
		FurnitureManager fountain = list.Single(d => d.itemNo == 3), pot = list.Single(d => d.itemNo == 1);
		Assert.False(list.Single(d => d.itemNo == 2).gameObject.activeSelf);
		// Placed where they were saved, sized from the master data.
		At(-100f, 100f, fountain.transform);
		Assert.Equal("decoration_3", fountain.itemSprite.spriteName);
		Assert.Equal(220, fountain.itemSprite.width);
		Assert.Equal(new Vector3(180f, 150f, 0f), fountain.boxCollider.size);
		Assert.Equal(new Vector3(0f, -30f, 0f), fountain.boxCollider.center);

		// The pot dragged below the warehouse line and let go goes to the warehouse.
		Vector2 at = ScreenOf(pot.transform.localPosition + new Vector3(0f, -20f, 0f));
		Hold(at, 0.7f);
		Assert.True(pot.stationaryMove.catchFlag);
		Finger(ScreenOf(new Vector3(100f, -200f, 0f)), TouchPhase.Moved);
		Finger(ScreenOf(new Vector3(100f, -320f, 0f)), TouchPhase.Moved);
		Finger(ScreenOf(new Vector3(100f, -320f, 0f)), TouchPhase.Ended);
		EngineHost.RunFrames(2);
		Assert.False(pot.gameObject.activeSelf);
		Assert.Equal((int)ORMAccess.UseFlagType.Get, Row(ORMAccess.CategoryType.Decoration, 1, 2).use_flag);
		Assert.True(cage.werehouseInAnimation.IsPlaying("Warehouse In Animation"));

		// The fountain dropped above it stays, where it was let go.
		at = ScreenOf(fountain.transform.localPosition + new Vector3(0f, -30f, 0f));
		Hold(at, 0.7f);
		Finger(at + new Vector2(60f, -100f), TouchPhase.Moved);
		Release(at + new Vector2(60f, -100f));
		Assert.True(fountain.gameObject.activeSelf);
		Tbl_User_Item row = Row(ORMAccess.CategoryType.Decoration, 3, 1);
		Assert.Equal(0, row.use_flag);
		Assert.Equal(-40, row.state01);
		Assert.Equal(0, row.state02);
		NoExceptions();
	}

	/// <summary>
	/// Keeps the bird at a piece of furniture until it starts motion there by itself; every frame
	/// checks what must hold meanwhile.
	/// </summary>
	static bool Use(CatManager bird, Vector3 at, CatManager.MotionType motion, System.Action meanwhile = null)
	{
		return EngineHost.RunUntil(() =>
		{
			if (meanwhile != null)
			{
				meanwhile();
			}
			if (bird.motionType != motion && bird.motionType != CatManager.MotionType.None)
			{
				bird.transform.localPosition = at;
				bird.ChangeMotion(CatManager.MotionType.None);
			}
			return bird.motionType == motion;
		}, 60 * 60);
	}
}
