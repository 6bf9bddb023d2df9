/*
 * Checks the in-run HUD, pause and continue, and the end-of-run screens by starting a run with
 * PickupTests.Run, placing pickups or calling game-manager and game-mode methods directly,
 * stepping frames with Program.Frames and reading the labels, sliders and objects the game
 * creates. Label calls GetComponent on what Program.Find returns, so it throws when the object is
 * gone; tests check for removal with Program.Find and Assert.Null instead. The frame counts are
 * the waits each check relies on. Dispose turns the game mode off after each test.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The run's HUD, pause and continue, and the game-end screen with its results.</summary>
public class HudTests : System.IDisposable
{
	static KGameManager GM => KGameManager.Instance;

	/// <summary>
	/// The null-conditional skips this when no game mode instance exists.
	/// </summary>
	public void Dispose() => KIGameMode.Instance?.setEnable(false);

	static string Label(string path) => Program.Find(path).GetComponent<UILabel>().text;

	[Fact]
	public void TheTopShowsTheRunsScoreDistanceAndHp()
	{
		KPlayer player = PickupTests.Run();
		Program.Frames(120);
		Assert.Equal((GM.gameScore.ToString(), GM.gameDist.ToString()), (Label("KGameTRWidget/scoreLabel"), Label("KGameTRWidget/distanceLabel")));
		// The label is the current hp rounded up, a slash, then the maximum 100 inside a colour
		// tag, e.g. 73.2 hp gives 74/[ff9000]100[-]; the slider holds hpCur/100, compared to 2
		// decimals.
		Assert.Equal(Mathf.CeilToInt(player.hpCur) + "/[ff9000]100[-]", Label("hpLabel"));
		Assert.Equal(player.hpCur / 100, Program.Find("hpBarInGame").GetComponent<UISlider>().value, 2);
	}

	[Fact]
	public void TwoHpGainsTwoLossesAndTwoFootballsInASecondEachFlyUpAndGo()
	{
		KPlayer player = PickupTests.Run();
		player.hpCur = 50;
		// Two health potions and two footballs are placed one after another, so all four are
		// picked up within the next 20 frames.
		PickupTests.Put<KItemHealthLiquid>(0, 4);
		PickupTests.Put<KItemHealthLiquid>(0, 6);
		PickupTests.Put<KItemScoreItem>(0, 8).typeOfScoreItem = KItemScoreItem.ScoreItemType.ScoreItem_Soccer;
		PickupTests.Put<KItemScoreItem>(0, 10).typeOfScoreItem = KItemScoreItem.ScoreItemType.ScoreItem_Soccer;
		Program.Frames(20);
		// Both addLife labels exist at once; after 100 more frames they and the sprite are gone
		// and the football count reads 2.
		Assert.Equal(2, Object.FindObjectsOfType<UILabel>().Count(l => l.name == "addLife"));
		Program.Frames(100);
		Assert.Equal((null, null), (Program.Find("KGameTLWidget/addLife"), Program.Find("KGameTLWidget/sprite")));
		Assert.Equal("2", Label("footballLabel"));
		// Two 10-point losses only 10 frames apart must each get their own minusLife label.
		KIGameMode.Instance.AddLife(-10, true);
		Program.Frames(10);
		KIGameMode.Instance.AddLife(-10, true);
		Assert.Equal(2, Object.FindObjectsOfType<UILabel>().Count(l => l.name == "minusLife"));
		Program.Frames(100);
		Assert.Null(Program.Find("KGameTLWidget/minusLife"));
	}

	[Fact]
	public void AnEffectsTimerBarCountsDownItsLastSecondsAndGoes()
	{
		PickupTests.Run();
		// A 4-second magnet whose bar reads between 0.8 and 0.9 after 35 frames, between 0.3 and
		// 0.4 after 100 more, and is gone 80 frames later.
		PickupTests.Put<KItemMagnet>(0, 2).attractDuration = 4;
		Program.Frames(35);
		KNGUISlider360 bar = Program.Find("KGameLWidget/itemDurationBar(Clone)").GetComponent<KNGUISlider360>();
		Assert.Equal("magnet", bar.background.spriteName);
		Assert.InRange(bar.value, 0.8f, 0.9f);
		Program.Frames(100);
		Assert.InRange(bar.value, 0.3f, 0.4f);
		Assert.Equal("2", Label("KGameLWidget/itemCountLabel(Clone)"));
		Program.Frames(80);
		Assert.Null(Program.Find("KGameLWidget/itemDurationBar(Clone)"));
	}

	[Fact]
	public void AMiniGameTakenDuringASpeedUpEndsEveryEffectAndItsBar()
	{
		KPlayer player = PickupTests.Run();
		KIGameMode.Instance.Magnet(5);
		KIGameMode.Instance.SpeedUp(5);
		PickupTests.Put<KItemMiniGame1>(0, 4);
		Program.Frames(20);
		// Taking the mini-game item ends both the magnet and the speed-up and removes the duration
		// bar.
		Assert.Equal((true, false, false), (KMiniGameManager.Instance.isInMiniGame, player.isMagnet, player.isSpeedUp));
		Assert.Null(Program.Find("KGameLWidget/itemDurationBar(Clone)"));
	}

	[Fact]
	public void AnEffectEndingInTheTimersLoopTakesNoTimeFromTheOthers()
	{
		KPlayer player = PickupTests.Run();
		KIGameMode.Instance.SpeedUp(0.1f); // its end adds the flash and the hole cover from inside the loop
		// The magnet must still be on after 49 frames and off one frame later; a timer loop that
		// skipped or double-counted time while the speed-up ended would move that edge.
		KIGameMode.Instance.Magnet(1.01f);
		Program.Frames(49);
		Assert.True(player.isMagnet);
		Program.Frames(1);
		Assert.False(player.isMagnet);
	}

	[Fact]
	public void TheSkillButtonLightsWhenCooledDownAndReleasesTheSkill()
	{
		KPlayer player = PickupTests.Run("Player_01");
		Assert.Null(Program.Find("KGameRWidget/button"));
		// A 0.1-second cooldown makes the skill ready within the 10 frames that follow.
		KIGameMode.Instance.playerSkillCoolingTime = 0.1f;
		Program.Frames(10);
		Assert.NotNull(Program.Find("KGameRWidget/light"));
		TestGame.Click("KGameRWidget/itemDurationBar");
		Assert.True(player.isBlackDog);
		Assert.Null(Program.Find("KGameRWidget/button"));
		Program.Frames(260);
		Assert.Equal((false, false), (player.isBlackDog, KIGameMode.Instance.isPlayerSkillReady));
		// After the black-dog skill ends, the cooldown is back at 30 and the skill is not ready.
		Assert.Equal(30, KIGameMode.Instance.playerSkillCoolingTime, 0);
	}

	[Fact]
	public void TheDifficultyBarFillsAndItsLevelRisesAtEachStage()
	{
		PickupTests.Run();
		GM.AddDist(250);
		Program.Frames(2);
		// The bar shows the game manager's own difficultyDistanceRatio, and the level label moves
		// from 1 to 2 after 260 more metres.
		Assert.Equal(GM.difficultyDistanceRatio, Program.Find("checkpointBar").GetComponent<UISlider>().value);
		Assert.Equal("1", Label("difficultLabel"));
		GM.AddDist(260);
		Program.Frames(2);
		Assert.Equal("2", Label("difficultLabel"));
	}

	[Fact]
	public void PastTheLastSpeedStageTheRunKeepsItsPaceAndAGiantPotionStillSlowsTime()
	{
		KPlayer player = PickupTests.Run();
		GM.AddDist(999999 - GM.gameDist); // the last stage of the online game_difficulty: 1.5 times as fast
		Program.Frames(20);
		Assert.Equal(1.5f, Time.timeScale);
		PickupTests.Put<KItemGiantLiquid>(0, 4);
		for (int i = 0; i < 50 && !player.isBigger; i++)
			Program.Frames(1);
		Program.Frames(5);
		// From the 1.5 time scale, the giant potion must bring time below 1.4 but not under 0.3.
		Assert.InRange(Time.timeScale, 0.3f, 1.4f);
	}

	[Fact]
	public void TheDistanceMilestoneShowsWhenReached()
	{
		PickupTests.Run();
		// Adds exactly the gap to 500, so the distance lands on the milestone.
		GM.AddDist(500 - GM.gameDist);
		Program.Frames(2);
		Assert.Equal("500", Label("KDistanceWidget/distanceLabel"));
	}

	[Fact]
	public void TheNextPlayerToBeatShowsWithThePointsLeftAndTheOneAfterOncePassed()
	{
		PickupTests.Run();
		Program.Frames(5);
		// The next player to beat is 新手村民 at 800 points, and the label shows the points still
		// needed; 801 puts the score one past that, and the next name is 豆豆.
		Assert.Equal(("新手村民", (800 - GM.gameScore).ToString()), (Label("KBeyondWidget/nameLabel"), Label("KBeyondWidget/scoreLabel")));
		GM.AddScore(801 - GM.gameScore, 1);
		Program.Frames(50);
		Assert.Equal("豆豆", Label("KBeyondWidget/nameLabel"));
	}

	[Fact]
	public void PauseStopsTheRunAndContinueCountsDownAndResumesIt()
	{
		PickupTests.Run();
		TestGame.Click("pauseButton");
		int dist = GM.gameDist;
		Program.Frames(50);
		// While paused the distance stays put and the time scale is 0.
		Assert.Equal((KGameManager.State.Paused, dist, 0f), (GM.gameState, GM.gameDist, Time.timeScale));
		TestGame.Click("continueButton");
		// The continue countdown starts at 3, reads 2 after 50 frames, and after 150 more the run
		// is playing again with the widget removed.
		Assert.Equal("3", Label("KContinueWidget/timeLabel"));
		Program.Frames(50);
		Assert.Equal("2", Label("KContinueWidget/timeLabel"));
		Program.Frames(150);
		Assert.Equal(KGameManager.State.Playing, GM.gameState);
		Assert.Null(Object.FindObjectOfType<KContinueWidget>());
		Program.Frames(20);
		Assert.True(GM.gameDist > dist);
	}

	[Fact]
	public void ExitFromThePauseScreenGoesToTheMainScreenUnpaused()
	{
		PickupTests.Run();
		// The exit button is absent before pausing and is clicked only after PauseGame.
		Assert.Null(Program.Find("KTestLevelUIController(Clone)/C/KPauseWidget/exitButton"));
		KUser.gameGuided = true;
		GM.PauseGame();
		TestGame.Click("KPauseWidget/exitButton");
		Assert.Equal(("main", 1f), (Application.loadedLevelName, Time.timeScale));
		Assert.NotNull(Object.FindObjectOfType<KMainWidget>());
	}

	[Fact]
	public void AfterTheRunTheEndScreenShowsItsScoreAndCoinsPaysThemAndItsReturnLeadsToTheMainScreen()
	{
		KPlayer player = PickupTests.Run("Player_01");
		GM.AddCoin(30);
		GM.AddScore(1000, 1);
		KGameEndWidget.tempLevel = KUser.userLevel;
		// Half an hp point leaves the run close to ending, and the end widget is expected within
		// 200 frames.
		player.hpCur = 0.5f;
		Program.Frames(200);
		Assert.NotNull(Object.FindObjectOfType<KGameEndWidget>());
		TestGame.Click("endButton");
		Program.Frames(60);
		Assert.Equal((GM.gameScore.ToString(), GM.gameCoin.ToString()), (Label("center/scoreBg/scoreLabel"), Label("labelBg/coinLabel")));
		Assert.Equal(GM.gameCoin, KGameState.Coin);
		Assert.True(KUser.userLevel > 1);
		Assert.Equal("12", Label("KUpdateRankingWidget/rankLabel")); // past 新手村民 (800), below 豆豆 (4200)
		TestGame.Click("KUpdateRankingWidget/okButton");
		Assert.Null(Program.Find("KUpdateRankingWidget"));
		TestGame.Click("KBottomWidget/returnButton");
		Assert.NotNull(Object.FindObjectOfType<KMainWidget>());
	}

	[Fact]
	public void TheEndOfRunScoreCoinsAndExpAddTheLevelsBonusesAndAFullCharacterDoublesTheCoins()
	{
		PickupTests.Run("Player_01");
		GM.addDisAble = false;
		KShop.Instance.GetPlayer("Player_01").currLevel = 5;
		KUser.AddUserLevel(400);
		GM.AddCoin(100);
		float score = GM.gameScore;
		// The cast drops any fraction from userLevel before it is compared with 3.
		Assert.Equal(3, (int)KUser.userLevel);
		// Score bonus 1 + 0.02 + 0.2 = 1.22, e.g. 500 points give 610; coins 100 × 1.2 × 2 = 240,
		// the × 2 from the level-5 character; experience is the boosted score over 100.
		Assert.Equal(score * (1 + 0.02f + 0.2f), GM.GameScoreCaculate(), 2);
		Assert.Equal(100 * (1 + 0.2f) * 2, GM.GameCoinCaculate(), 2);
		Assert.Equal(score * 1.22f / 100, GM.GameExpCaculate(), 2);
		// 27 × 0.045 + 240 = 241.215 for level 2 and 8 × 0.045 + 120 = 120.36 for level 1.
		Assert.Equal((27 * 0.045f + 240, 8 * 0.045f + 120), (KGameManager.ExpToLevelUp(2), KGameManager.ExpToLevelUp(1)));
	}
}
