/*
 * Plays level 1 from a fresh save and checks what pickups, obstacles, HP drain, revives, skills
 * and the magnet do to the player and the run's counters. Run resets the save and sets the
 * character and pet. It then uses reflection to clear the static Action fields of KItemObstacle
 * and KItemCollectable, starts the level and steps frames until the game mode reaches state 1,
 * optionally destroying every item afterwards. Put creates a bare component at an offset from the
 * player, and most tests place it a few units ahead so the running player reaches it. Dispose
 * disables the game mode after each test.
 */
using System;
using UnityEngine;
using Xunit;
using Type = KItemObstacle.ObstacleType;

/// <summary>A run's pickups and obstacles, and the rules of HP, revives, the character's skill and the magnet.</summary>
public class PickupTests : System.IDisposable
{
	static KGameManager GM => KGameManager.Instance;
	static KIGameMode Mode => KIGameMode.Instance;

	/// <summary>The run's game mode lets go of the static events, so no later test meets it.</summary>
	public void Dispose() => KIGameMode.Instance?.setEnable(false);

	/// <summary>Level 1 started as the map starts it for the player, played until the player runs (the intro skipped);
	/// clear takes the first piece's own items away for tests that set their own.</summary>
	internal static KPlayer Run(string player = "Player_03", bool clear = true, string pet = "")
	{
		TestGame.NewSave();
		TestGame.Start("main");
		KUser.selectPlayer = player;
		KUser.selectPet = pet;
		KIGameMode.skipFeature = true;
		// Clearing Instance lets the wait loop below tell the new run's game mode apart from the
		// previous one.
		KIGameMode.Instance = null;
		// Only static non-public fields whose type name starts with Action are set to null, so
		// delegates added during an earlier test's run are dropped.
		foreach (System.Type t in new[] { typeof(KItemObstacle), typeof(KItemCollectable) })
			foreach (System.Reflection.FieldInfo e in t.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic))
				if (e.FieldType.Name.StartsWith("Action"))
					e.SetValue(null, null);
		KLevelManager.Instance.StartLevel();
		// Waits at most 300 frames; the assert below fails the test if state 1 never comes.
		for (int i = 0; i < 300 && !(KIGameMode.Instance != null && KIGameMode.Instance.state == 1); i++)
			Program.Frames(1);
		Assert.Equal(1, Mode.state);
		// Destroy runs at the end of the frame, so the level's items are gone before anything
		// placed with Put is reached.
		if (clear)
			foreach (KItem item in UnityEngine.Object.FindObjectsOfType<KItem>())
				UnityEngine.Object.Destroy(item.gameObject);
		return KPlayer.Instance;
	}

	/// <summary>An item set beside (dx), above (dy) and ahead of (dz) the running player.</summary>
	internal static T Put<T>(float dx, float dz, float dy = 1) where T : Component
	{
		T item = new GameObject(typeof(T).Name).AddComponent<T>();
		// dy defaults to 1, lifting items one unit above the player; the spring board passes 0.
		item.transform.position = KPlayer.Instance.transform.position + new Vector3(dx, dy, dz);
		return item;
	}

	[Fact]
	public void TheFirstPiecesCoinsGoldAndBigCoinAndItsStarPayIntoTheRun()
	{
		Run(clear: false);
		Program.Frames(150);
		// After 150 frames, the first piece's items add up to 74 coins.
		Assert.Equal(4 + 20 + 50, GM.gameCoin);
		Assert.Equal((1, 1), (GM.ReadOjbectNum(KGameManager.starKey), GM.ReadOjbectNum(KGameManager.bigCoinKey)));
	}

	[Fact]
	public void AMagnetPullsSideLaneCoinsForItsDurationOnly()
	{
		Run();
		Put<KItemMagnet>(0, 4).attractDuration = 2;
		// side sits 3.9 to one side, inside the radius of 5 checked below; beyond at 7.8 is
		// outside it; held is in range but marked as not absorbable.
		KItemCoin side = Put<KItemCoin>(3.9f, 20), beyond = Put<KItemCoin>(7.8f, 20), held = Put<KItemCoin>(3.9f, 22);
		held.canBeAbsorbedWithMagnet = false;
		Program.Frames(60);
		Assert.Equal((5f, true), (KFuncMagnet.Instance.attractRadius, KPlayer.Instance.isMagnet));
		Assert.Equal((false, true, true), (side.gameObject.activeSelf, beyond.gameObject.activeSelf, held.gameObject.activeSelf));
		// The 2-second duration is over by the end of this second wait, so the radius is back to
		// 0.
		Program.Frames(60);
		Assert.Equal((0f, false), (KFuncMagnet.Instance.attractRadius, KPlayer.Instance.isMagnet));
		// A coin in the same side spot after the magnet ends stays put, showing that the magnet is
		// what took the first coin.
		side = Put<KItemCoin>(3.9f, 4);
		Program.Frames(30);
		Assert.True(side.gameObject.activeSelf);
	}

	[Fact]
	public void HealthPotionsGiveBackTheirHpUpToTheMaximum()
	{
		KPlayer player = Run();
		// From 50 HP, a small potion adds 20 (up to 70), and a big one is capped at the maximum of
		// 100.
		player.hpCur = 50;
		Put<KItemHealthLiquid>(0, 4);
		Program.Frames(20);
		Assert.Equal(70, player.hpCur);
		Put<KItemHealthLiquid>(0, 6).isBigLiquid = true;
		Program.Frames(20);
		Assert.Equal(100, player.hpCur);
		Assert.Equal((1, 1), (GM.ReadOjbectNum(KGameManager.healthPotionKey), GM.ReadOjbectNum(KGameManager.bigHealthPotionKey)));
	}

	[Fact]
	public void ASpeedUpDoublesTheSpeedForItsTimeAndARoadSetsItsOwn()
	{
		KPlayer player = Run();
		KItemSpeedUpRoad road = Put<KItemSpeedUpRoad>(0, 4);
		// The road's own 0.5 duration ends during the second wait, so speed drops from 60 to 20;
		// the prop then doubles 20 to 40 until it wears off.
		road.durationOfSpeedUp = 0.5f;
		Program.Frames(15);
		Assert.Equal((60f, true), (player.moveSpeed, player.kPlayerController.isRolling));
		Program.Frames(60);
		Assert.Equal(20, player.moveSpeed);
		Put<KItemSpeedUpProp>(0, 4);
		Program.Frames(15);
		Assert.Equal((40f, true), (player.moveSpeed, player.isSpeedUp));
		Program.Frames(250);
		Assert.Equal((20f, false), (player.moveSpeed, player.isSpeedUp));
		Assert.Equal(1, GM.ReadOjbectNum(KGameManager.speedupKey));
	}

	[Fact]
	public void TheSpringBoardLaunchesThePlayerAndWidensTheMagnet()
	{
		KPlayer player = Run();
		KItemSpringBoard board = Put<KItemSpringBoard>(0, 4, 0);
		board.jumpStartSpeed = 1.2f;
		board.movieSpeedAdd = 10;
		// The player rises and falls again within the 60 frames, so the highest point is tracked
		// frame by frame.
		float top = 0;
		for (int i = 0; i < 60; i++, Program.Frames(1))
			top = Mathf.Max(top, player.transform.position.y);
		Assert.True(top > 8, "launched to " + top);
		Assert.Equal(30, KFuncMagnet.Instance.attractRadius);
		Assert.True(board.gameObject.activeSelf);
	}

	[Fact]
	public void AGiantPotionMakesThePlayerBigForItsTime()
	{
		KPlayer player = Run();
		Put<KItemGiantLiquid>(0, 4);
		Program.Frames(70);
		Assert.Equal((true, 9f), (player.isBigger, player.radius));
		Program.Frames(400);
		Assert.Equal((false, 1.5f), (player.isBigger, player.radius));
		Assert.Equal(1, GM.ReadOjbectNum(KGameManager.giantKey));
	}

	[Fact]
	public void ScoreAndMusicItemsAddTheirScoreAndCountTheirKind()
	{
		KPlayer player = Run();
		// With addDisAble off and no HP drain, only the pickups change score and HP.
		GM.addDisAble = false;
		player.hpLossPerSecond = 0;
		player.hpCur = 50;
		int score = GM.gameScore;
		Put<KItemScoreItem>(0, 4).typeOfScoreItem = KItemScoreItem.ScoreItemType.ScoreItem_Apple;
		Put<KItemScoreItem>(0, 6).typeOfScoreItem = KItemScoreItem.ScoreItemType.ScoreItem_Soccer;
		Put<KItemScoreItem>(0, 8).hpAdding = 5;
		Put<KItemMusicItem>(0, 10).score = 30;
		Program.Frames(80);
		// Together the items add 60, 30 of which is the music item's; hpAdding 5 raises HP from 50
		// to 55.
		Assert.Equal(score + 60, GM.gameScore);
		Assert.Equal((1, 1), (GM.ReadOjbectNum(KGameManager.appleKey), GM.ReadOjbectNum(KGameManager.soccerKey)));
		Assert.Equal(55, player.hpCur, 0);
		Assert.Equal("1", Program.Find("footballLabel").GetComponent<UILabel>().text);
		// the player's own effect shows for an item without a collect effect, and for one whose collect effect has just shown
		KFx Fx(string name) => Resources.Load<KFx>("Prefabs/Fx/Fx_Item/" + name);
		// The apple has no collect effect; the orange, half a unit past the star, shares the
		// star's starFx.
		KItemScoreItem apple = Put<KItemScoreItem>(0, 4), star = Put<KItemScoreItem>(0, 8), orange = Put<KItemScoreItem>(0, 8.5f);
		(apple.particleFxForPlayer, orange.particleFxForPlayer) = (Fx("eatApple"), Fx("eatOrange"));
		star.collectFxPrefab = orange.collectFxPrefab = Fx("starFx");
		apple.durationOfParticle = orange.durationOfParticle = 1;
		Program.Frames(30);
		Assert.NotNull(Program.Find("eatApple(Clone)"));
		Assert.NotNull(Program.Find("eatOrange(Clone)"));
	}

	[Theory]
	[InlineData(typeof(KItemMiniGame1), KPlayerController.MoveType.SuperMan, 0)]
	[InlineData(typeof(KItemMiniGame2), KPlayerController.MoveType.Flight, 520)]
	[InlineData(typeof(KItemMiniGame3), KPlayerController.MoveType.Flight2, 0)]
	public void AMiniGameEntryStartsItsMiniGameWhoseCollectionsPayAndItsEndGivesTheRunBack(System.Type entry, KPlayerController.MoveType mover, int untilEnd)
	{
		KPlayer player = Run();
		// The entry's type comes from the inline data, and it is placed 4 units ahead of the
		// player.
		new GameObject("entry").AddComponent(entry).transform.position = player.transform.position + new Vector3(0, 1, 4);
		Program.Frames(20);
		// The game mode's state is -1 while the mini game runs.
		Assert.Equal((mover, true, -1), (player.kPlayerController.moveType, KMiniGameManager.Instance.isInMiniGame, Mode.state));
		// A CoinAdd of 5 shows up as 10 in gameCoin.
		Put<KItemMiniGameCollection>(0, 0, 1).CoinAdd = 5;
		Program.Frames(2);
		Assert.Equal(10, GM.gameCoin);
		// Only the MiniGame2 row is given frames (520) to reach its end; the other rows stop after
		// the payout check.
		Program.Frames(untilEnd);
		if (untilEnd > 0)
			Assert.Equal((KPlayerController.MoveType.Run, false, 1, true), (player.kPlayerController.moveType, KMiniGameManager.Instance.isInMiniGame, Mode.state, player.isFlash));
	}

	[Fact]
	public void TheTiltSteersTheFlightWithinItsBoundsSoItTurnsBackAtOnce()
	{
		KPlayer player = Run();
		Put<KItemMiniGame2>(0, 4);
		Program.Frames(20);
		Vector3 start = player.transform.position;
		try
		{
			Input.acceleration = new Vector3(0.3f, 0, -1); // right, and upright: down
			Program.Frames(300);
			// 300 frames of tilt must carry the player more than 30 units right and 30 units down
			// from where the flight began.
			Assert.True(player.transform.position.x > start.x + 30 && player.transform.position.y < start.y - 30, "flown to " + player.transform.position);
			Input.acceleration = new Vector3(-0.3f, -0.6f, -1); // left, and tilted back: up
			Program.Frames(120);
			Assert.True(player.transform.position.x < start.x && player.transform.position.y > start.y, "turned to " + player.transform.position);
		}
		finally
		{
			// The acceleration is reset even if an assert fails, so later tests start from an
			// upright device.
			Input.acceleration = new Vector3(0, 0, -1);
		}
	}

	[Fact]
	public void TheWingSkillTurnsThePlayerWhiteAndBackToItsOwnMaterial()
	{
		KPlayer player = Run();
		// The added renderer provides a material to compare; own is the one it starts with.
		SkinnedMeshRenderer body = player.kPlayerModel.gameObject.AddComponent<SkinnedMeshRenderer>();
		Material own = body.material;
		Mode.AddSkillEffect(KIGameMode.SkillEffectName.PlayerSkill_Wing, 10);
		Program.Frames(12);
		Assert.NotEqual(own, body.material);
		player.kPlayerModel.changeMaterial("white"); // white once more before it is put back
		Program.Frames(10);
		Mode.SpeedUp(1); // ends the skill while the player scales back
		Assert.Equal(own, body.material);
	}

	[Theory]
	[InlineData(Type.Normal, "stone", "", 1, 20, 0, "broken")]
	[InlineData(Type.Normal, "stone", "flash", 1, 0, 0, "broken")]
	[InlineData(Type.Normal, "stone", "speedUp", 1, 0, 50, "flown")]
	[InlineData(Type.Normal, "chicken", "", 1, 0, 50, "flown")]
	[InlineData(Type.Normal, "iceGuitar", "", 1, 0, 50, "broken")]
	[InlineData(Type.Dead_Wall, "wall", "", -2, 100, 0, "stays")]
	[InlineData(Type.Dead_Wall, "wall", "flash", 1, 0, 0, "stays")]
	[InlineData(Type.Dead_MovingCar, "car", "", -2, 100, 0, "stays")]
	[InlineData(Type.Dead_MovingCar, "car", "speedUp", 1, 0, 0, "flown")]
	[InlineData(Type.Dead_Hole, "hole", "", -2, 100, 0, "stays")]
	public void AnObstacleHurtsKillsOrGivesWayAsThePlayerIs(Type type, string name, string effect, int state, float hpLost, int score, string obstacle)
	{
		// In each row, state 1 means the run goes on and -2 means the player died; hpLost is
		// measured from 100 HP, and score is the change during the hit.
		KPlayer player = Run();
		GM.addDisAble = false;
		player.hpLossPerSecond = 0;
		Program.Frames(55);
		if (effect == "flash")
			Mode.Flash(3);
		else if (effect == "speedUp")
			Mode.SpeedUp(3);
		int score0 = GM.gameScore;
		KItemObstacle o = Put<KItemObstacle>(0, 6);
		o.obstacleType = type;
		o.itemName = name;
		Vector3 at = o.transform.position;
		Program.Frames(25);
		Assert.Equal((state, hpLost, score), (Mode.state, 100 - player.hpCur, GM.gameScore - score0));
		Assert.Equal(obstacle, !o.gameObject.activeSelf ? "broken" : o.transform.position != at ? "flown" : "stays");
	}

	[Fact]
	public void EachDifficultyStageRaisesWhatAHitCostsAndTheNextRunStartsFromTheCharactersOwn()
	{
		KPlayer player = Run();
		float Hit()
		{
			player.hpLossPerSecond = 0;
			float hp = player.hpCur;
			Put<KItemObstacle>(0, 6).itemName = "stone";
			Program.Frames(25);
			return hp - player.hpCur;
		}
		GM.AddDist(1500); // level 1: 500 m costs 20, 1500 m 25, 3000 m 30
		Program.Frames(2);
		Assert.Equal(25, Hit());
		GM.AddDist(1500);
		Program.Frames(1);
		// A new run starts from the character's own cost, so a hit costs 20 again.
		player = Run();
		Assert.Equal(20, Hit());
	}

	[Fact]
	public void HpDrainsEachSecondExceptWhileBigFlashingFastOnARopePausedOrInAMiniGame()
	{
		KPlayer player = Run();
		// Each flag is set for 52 frames in turn and must leave HP unchanged; with no flag set, 52
		// frames take 1 HP, from 100 to 99.
		Action<bool>[] exemptions = {
			on => player.isBigger = on, on => player.isFlash = on, on => player.isSpeedUp = on,
			on => player.isOnRope = on, on => Mode.pauseHP = on, on => KMiniGameManager.Instance.isInMiniGame = on };
		foreach (Action<bool> exempt in exemptions)
		{
			exempt(true);
			float hp = player.hpCur;
			Program.Frames(52);
			exempt(false);
			Assert.Equal(hp, player.hpCur);
		}
		Program.Frames(52);
		Assert.Equal(99, player.hpCur);
		// From 0.5 HP, the next drain stops at 0 rather than going below it, and the state becomes
		// -2.
		player.hpCur = 0.5f;
		Program.Frames(52);
		Assert.Equal((0f, -2), (player.hpCur, Mode.state));
	}

	[Fact]
	public void AtZeroHpTheSecondLifeRevivesFirstThenTheEndSprintThenTheRunEndsOnTheGameEndScreen()
	{
		KPlayer player = Run("Player_03");
		((KShopProduct)Array.Find(KShop.Instance.GetGroupItems("prop"), p => p.itemName == "endSprint")).currentCount = 1;
		void Die()
		{
			player.hpCur = 0.5f;
			// Waits up to 600 frames for death (state -2), then up to 150 more for a revive to
			// leave that state.
			for (int i = 0; i < 600 && Mode.state != -2; i++)
				Program.Frames(1);
			for (int i = 0; i < 150 && Mode.state == -2; i++)
				Program.Frames(1);
		}
		Die();
		Program.Frames(100);
		// The first revive comes from the character's skill (skillUseCount 1) and leaves 50 HP.
		Assert.Equal((1, 50f, 1), (Mode.state, player.hpCur, player.skillUseCount));
		Die();
		// The second revive uses the endSprint prop: full HP and a speed-up.
		Assert.Equal((1, 100f, true, 1), (Mode.state, player.hpCur, player.isSpeedUp, GM.ReadOjbectNum(KGameManager.endSprintKey)));
		Assert.Null(UnityEngine.Object.FindObjectOfType<KGameEndWidget>());
		Die();
		Program.Frames(5);
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<KGameEndWidget>());
		Assert.Equal((KGameManager.State.Finished, KPlayerController.MoveType.None), (GM.gameState, player.kPlayerController.moveType));
	}

	[Fact]
	public void ThePetsSkillFiresWhenCooledDownAndTheAngelPetRevivesAFallIntoAHoleOnce()
	{
		KPlayer player = Run(pet: "Pet_08");
		// A cooling time of 0 lets the pet skill fire within the next frames; Pet_08's skill turns
		// the magnet on.
		Mode.petSkillCoolingTime = 0;
		Program.Frames(70);
		Assert.True(player.isMagnet);
		Run(pet: "Pet_09");
		Mode.petSkillCoolingTime = 0;
		Program.Frames(60);
		KItemCoin coin = Put<KItemCoin>(3.9f, 12);
		Program.Frames(60);
		// Pet_09's skill turns on the coin bonus, and a coin placed in reach grows to scale 3.
		Assert.Equal((true, 3f), (KFuncBonusStar.Instance.isCoinBonusOn, coin.transform.localScale.x));
		player = Run(pet: "Pet_03");
		void Fall()
		{
			Put<KItemObstacle>(0, 4).obstacleType = Type.Dead_Hole;
			Program.Frames(300);
		}
		Fall();
		// Pet_03 revives the first fall into a hole and counts one use; the second fall ends the
		// run.
		Assert.Equal((1, 1), (Mode.state, KPet.Instance.countRelationshipSkill));
		Fall();
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<KGameEndWidget>());
	}

	[Fact]
	public void TheHoleOnTheStairsOfLevel1KillsAndTheRevivePetBringsTheRunnerBack()
	{
		Run(clear: false, pet: "Pet_03");
		// Level 1's own items are kept, and the run goes on for up to 1500 frames until the hole
		// on the stairs kills the player.
		for (int i = 0; i < 1500 && Mode.state != -2; i++)
			Program.Frames(1);
		Assert.Equal((KPlayerController.MoveType.Slider, 0f), (KPlayer.Instance.kPlayerController.moveType, KPlayer.Instance.hpCur));
		for (int i = 0; i < 400 && Mode.state != 1; i++)
			Program.Frames(1);
		Assert.Equal((1, 1), (Mode.state, KPet.Instance.countRelationshipSkill));
	}

	[Fact]
	public void APickupPaysOnceWhileInReachAndAgainOnlyWhenEnabledAnew()
	{
		Run();
		GM.addDisAble = false;
		KItemMusicItem music = Put<KItemMusicItem>(0, 2);
		// With no collect behaviour and a radius of 30, the music item stays in reach, yet it pays
		// 10 only once.
		music.onCollectBehaviour = KItem.handleBehaviour.None;
		music.radius = 30;
		int score = GM.gameScore;
		Program.Frames(20);
		Assert.Equal(score + 10, GM.gameScore);
		// Turning the object off and on again lets it pay a second time.
		music.gameObject.SetActive(false);
		music.gameObject.SetActive(true);
		Program.Frames(20);
		Assert.Equal(score + 20, GM.gameScore);
		// A star 3.9 units to the side is pulled in by a magnet of radius 30 and counted once.
		Mode.Magnet(5, 30);
		Put<KItemStar>(3.9f, 10);
		Program.Frames(40);
		Assert.Equal(1, GM.ReadOjbectNum(KGameManager.starKey));
	}
}
