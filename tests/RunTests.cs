using UnityEngine;
using Xunit;
using MoveType = KPlayerController.MoveType;
using Swipe = KInputManager2.SwipeDir;

/// <summary>A run in level 1 as the game starts it: the track from piece to piece, the movers, swipes, distance and score.</summary>
public class RunTests : System.IDisposable
{
	// a run left without the game's exit still listens to hits and pickups: the tests that follow must not get it
	public void Dispose()
	{
		KIGameMode.Instance?.setEnable(false);
	}

	// the level that the map starts for the chosen player and pet, played until its intro is over and the player runs
	static KPlayerController Run()
	{
		TestGame.NewSave();
		TestGame.Start("main");
		KUser.selectPlayer = "Player_03";
		KUser.selectPet = "Pet_03";
		KLevelManager.Instance.StartLevel();
		// Up to 600 frames for the intro to end in running.
		for (int i = 0; i < 600 && !(KPlayer.Instance && KPlayer.Instance.kPlayerController.moveType == MoveType.Run); i++)
			Program.Frames(1);
		Assert.Equal(MoveType.Run, KPlayer.Instance.kPlayerController.moveType);
		KIMove.changeWayAble = true; // a static that no run resets: the last test's last piece may have turned the lanes off
		Program.Frames(2);
		return KPlayer.Instance.kPlayerController;
	}

	[Fact]
	public void TheRunJumpsChangesLaneScoresAndGoesOnToTheRopeway()
	{
		KPlayerController pc = Run();
		Transform player = pc.transform;
		Program.Swipe("up");
		Program.Frames(5);
		float top = 0;
		for (int i = 0; i < 150 && !pc.isOnGround; i++, Program.Frames(1))
			top = Mathf.Max(top, player.position.y);
		Assert.True(top > 3, "jumped to " + top);
		Assert.True(pc.isOnGround);
		for (int i = 0; i < 100 && player.position.z < 40; i++) // past the mini-game item on the left lane at 30 m
			Program.Frames(1);
		Program.Swipe("left");
		Program.Frames(30);
		// The left lane lies at -offset.
		Assert.Equal(-KIMove.offset, player.position.x, 0.1);
		// The pet keeps 2 units to the player's right.
		Assert.True((player.position + player.right * 2 - KPet.Instance.transform.position).magnitude < 0.01f, "the pet beside the player");
		int dist = KGameManager.Instance.gameDist, score = KGameManager.Instance.gameScore;
		Assert.True(dist > 40 && score > 30, dist + " m, " + score + " points");
		Program.Frames(50);
		Assert.True(KGameManager.Instance.gameDist > dist && KGameManager.Instance.gameScore > score);
		Assert.Equal(KPiece.Token.Ropeway, KTerrain.Instance.currPiece.pieceToken);
		Assert.Equal(MoveType.Rope, pc.moveType);
	}

	[Fact]
	public void TheBonusFlightKeepsItsLiftOverTheSlopesAndRopesAndEndsOnTheTrack()
	{
		KPlayerController pc = Run();
		Transform player = pc.transform;
		Program.Swipe("right"); // to the bonus item on the right lane at 30 m
		for (int i = 0; i < 100 && pc.moveType != MoveType.SuperMan; i++)
			Program.Frames(1);
		Program.Swipe("left"); // its coins lie 101 m above the middle lane
		pc.ChangeMoveMode(MoveType.Rope, true); // as a single-track ropeway piece does
		float low = 100;
		for (int i = 0; i < 1000 && KMiniGameManager.Instance.isInMiniGame; i++, Program.Frames(1))
			low = Mathf.Min(low, player.position.y);
		// The flight never drops below 99.5 while its coins lie at 101, and at least 40 coins are
		// taken.
		Assert.True(low > 99.5f && KGameManager.Instance.gameCoin >= 40, "down to " + low + ", " + KGameManager.Instance.gameCoin + " coins");
		// The flight ends back on the track at height 0, running.
		Assert.Equal((MoveType.Run, 0f), (pc.moveType, player.position.y));
	}

	[Fact]
	public void TheTiltSteersDownTheStairsAndTheRunGoesOnOnALane()
	{
		KPlayerController pc = Run();
		Input.acceleration = new Vector3(0.3f, 0, -1);
		try
		{
			for (int i = 0; i < 1500 && pc.moveType != MoveType.Slider; i++)
				Program.Frames(1);
			Program.Frames(30);
			// Tilted right, the slide steers past 3 off the middle.
			Assert.True(KIMove.realPos > 3, "steered to " + KIMove.realPos);
			for (int i = 0; i < 200 && pc.moveType == MoveType.Slider; i++)
				Program.Frames(1);
			// Leaving the slide puts the player back on a lane at 0.
			Assert.Equal((MoveType.Run, 0f), (pc.moveType, KIMove.realPos));
		}
		finally
		{
			// The tilt is static and must not carry into later tests.
			Input.acceleration = Vector3.zero;
		}
	}

	[Fact]
	public void DistanceScoresItsWholeUnitsEachTenAndKeepsTheRestAndTheTableSpeedsTheGameUp()
	{
		TestGame.NewSave();
		TestGame.Start("level 1");
		KGameManager gm = KGameManager.Instance;
		gm.AddDist(4);
		gm.AddDist(7.5f);
		Assert.Equal((11, 11), (gm.gameDist, gm.gameScore));
		gm.AddDist(9.1f);
		// Score pays whole metres only once ten have built up, keeping the fraction: 4 + 7.5 =
		// 11.5 pays 11 and keeps 0.5; 0.5 + 9.1 = 9.6 pays nothing.
		Assert.Equal((20, 11), (gm.gameDist, gm.gameScore));
		gm.AddDist(0.5f);
		// 9.6 + 0.5 = 10.1 pays 10 and keeps 0.1.
		Assert.Equal(21, gm.gameScore);
		gm.addDisAble = false;
		gm.AddDist(100);
		// With adding disabled, neither distance nor score moves.
		Assert.Equal((21, 21), (gm.gameDist, gm.gameScore));
		gm.addDisAble = true;
		// the table (online game_difficulty: 1 m 1.0, 50 m 1.0, 100 m 1.0, 200 m 1.05, 300 m 1.1 ...) goes one entry a call
		gm.AddDist(1000);
		gm.AddDist(0);
		Assert.Equal(1f, gm.gameTimeScale);
		gm.AddDist(0);
		Assert.Equal(1.05f, gm.gameTimeScale);
	}

	[Fact]
	public void EachPieceSetsTheMoverTheLanesAndTheTrack()
	{
		KPlayerController pc = Run();
		// level 1: TriRun, TriRope, TriRun, TriWater, Tri3Rope, TriRun, Bil, SinRun, SinStairs, TriRun, SinRope
		void Next(MoveType type, bool lanes, string track)
		{
			pc.NextTrack();
			Assert.Equal((type, lanes, track), (pc.moveType, KIMove.changeWayAble, pc.kTrackCur.name));
		}
		// Way 1 is the right lane; the ropeway keeps that lane's track.
		pc.way = 1;
		Next(MoveType.Rope, true, "Middle");
		Assert.Equal(KTrack.Index.Right, pc.curTrackIndex);
		Next(MoveType.Run, true, "Middle");
		Next(MoveType.Wave, true, "Middle");
		Next(MoveType.Rope, false, "Right"); // three ropes: the player keeps to the lane's own
		Assert.Equal(0, KIMove.realPos);
		Next(MoveType.Run, true, "Middle");
		pc.way = 0;
		// This piece forces the left lane and turns lane changes off.
		Next(MoveType.Run, false, "Left");
		Assert.Equal((-1, KTrack.Index.Left), (pc.way, pc.curTrackIndex));
		Next(MoveType.Run, false, "Middle");
		Assert.Equal(0, pc.way);
		Next(MoveType.Slider, true, "Middle");
		Next(MoveType.Run, true, "Middle");
		Next(MoveType.Rope, false, "Middle");
	}

	[Fact]
	public void AMoverChangesOnlyAsTheTableAllowsAndTheShadowShowsOnTheGround()
	{
		KPlayerController pc = Run();
		void Change(MoveType type, MoveType now, bool shadow, bool force = false)
		{
			pc.ChangeMoveMode(type, force);
			// The shadow shows only for the ground movers here: Skid, Slider and Run.
			Assert.Equal((now, shadow), (pc.moveType, Program.Find("shadow(Clone)") != null));
		}
		Change(MoveType.Skid, MoveType.Skid, true);
		// Skid cannot give way to Run unforced; forcing the change overrides the table.
		Change(MoveType.Run, MoveType.Skid, true);
		Change(MoveType.Wave, MoveType.Wave, false);
		Change(MoveType.Slider, MoveType.Wave, false);
		Change(MoveType.Rope, MoveType.Rope, false);
		Change(MoveType.Slider, MoveType.Slider, true);
		Change(MoveType.Flight2, MoveType.Flight2, false);
		Change(MoveType.Rope, MoveType.Flight2, false);
		Change(MoveType.Run, MoveType.Run, true, true);
	}

	[Fact]
	public void TheInputManagerTellsADragOnceAFrameSeesASwipeThatStopsBeforeItEndsAndFollowsTheTilt()
	{
		KPlayerController pc = Run();
		var moves = new System.Collections.Generic.List<float>();
		System.Action<float> listen = moves.Add;
		KInputManager.OnTouchMoveEvent += listen;
		// a finger, seen also as the mouse as on a device
		void Frame(Vector2 at, TouchPhase phase)
		{
			Input.touchList.Clear();
			Input.touchList.Add(new Touch { position = at, phase = phase });
			Input.mousePosition = at;
			(Input.mouseHeld[0], Input.mouseDown[0], Input.mouseUp[0]) = (phase != TouchPhase.Ended, phase == TouchPhase.Began, phase == TouchPhase.Ended);
			PlayerLoop.RunFrame();
		}
		try
		{
			Vector2 from = new Vector2(Screen.width / 2, Screen.height / 2), to = from + new Vector2(-300, 0);
			Frame(from, TouchPhase.Began);
			Frame(to, TouchPhase.Moved);
			// The press and the drag each tell one move, one per frame.
			Assert.Equal(2, moves.Count); // one move told a frame
			Assert.NotEqual(0, moves[1]);
			Frame(to, TouchPhase.Ended); // lifted where it stopped
			// A 300 px left drag, lifted where it stopped, moves one lane left.
			Assert.Equal(-1, pc.way);
			Frame(from, TouchPhase.Began); // a tap, then the mouse moves with no button down
			Frame(from, TouchPhase.Ended);
			moves.Clear();
			Input.mousePosition = to;
			Program.Frames(2);
			// A mouse that moves with no button down tells no move.
			Assert.DoesNotContain(moves, m => m != 0);
			KInputManager.currInputType = KInputManager.inputType.acceleration;
			Input.acceleration = new Vector3(0.6f, 0, -0.8f);
			Program.Frames(60);
			// The tilt is smoothed: after 60 frames an input of 0.6 reads above 0.55.
			Assert.True(KInputManager.acceleration.x > 0.55f, "tilt read as " + KInputManager.acceleration);
		}
		finally
		{
			KInputManager.OnTouchMoveEvent -= listen;
			KInputManager.currInputType = KInputManager.inputType.touch;
			Input.acceleration = new Vector3(0, 0, -1);
		}
	}

	[Fact]
	public void SwipesKeepToTheThreeLanesAndTheFreeSideAndJumpsToThePlayersCount()
	{
		KPlayerController pc = Run();
		KIMove move = KIMove.Instance;
		GameObject wall = new GameObject("wall", typeof(BoxCollider));
		wall.layer = LayerMask.NameToLayer("Terr");
		// A wall on the terrain layer 2 units to the right blocks the right swipe.
		wall.transform.position = KPlayer.Instance.PlayerPosition + new Vector3(2, 0, 0);
		move.Ctrl(Swipe.Right);
		Assert.Equal(0, pc.way);
		Object.DestroyImmediate(wall);
		foreach (Swipe dir in new[] { Swipe.Right, Swipe.Right, Swipe.Left, Swipe.Left, Swipe.Left })
			move.Ctrl(dir);
		// Lanes stop at the sides: two rights from 0 stay at 1, and three lefts end at -1.
		Assert.Equal((-1, -KIMove.offset), (pc.way, KIMove.realPos));
		move.SetChangeWayAble(false);
		move.Ctrl(Swipe.Right);
		// With lane changes off, a swipe is ignored and the lateral offset reads 0, though the way
		// stays -1.
		Assert.Equal((-1, 0f), (pc.way, KIMove.realPos));

		move.Ctrl(Swipe.Up);
		Program.Frames(10);
		float ySpeed = move.ySpeed;
		move.Ctrl(Swipe.Up);
		// With one jump allowed, a second swipe in the air changes nothing.
		Assert.Equal((1, ySpeed), (move.jumpCount, move.ySpeed));
		KPlayer.Instance.playerPro.UnlockMultiJump(2);
		try
		{
			move.Ctrl(Swipe.Up);
			// A second allowed jump sets ySpeed to -jumpStartSpeed and shows the double-jump
			// effect.
			Assert.Equal((2, -pc.jumpStartSpeed), (move.jumpCount, move.ySpeed));
			Assert.NotNull(Program.Find("doubleJump(Clone)"));
		}
		finally
		{
			// The jump count is kept on the player, so it goes back to one even if an assertion
			// fails.
			KPlayer.Instance.playerPro.UnlockMultiJump(1);
		}
		for (int i = 0; i < 120 && !pc.isOnGround; i++)
			Program.Frames(1);
		// Landing resets the jump count and the height.
		Assert.Equal((0, 0f), (move.jumpCount, pc.movePosition.y));
	}
}
