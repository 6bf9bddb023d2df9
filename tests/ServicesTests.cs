/*
 * Tests the save, lives, online parameters, daily sign and missions through the menu scene.
 * ReturningPlayer makes a new save, marks the guide done, selects Player_03 and restarts, so the
 * title comes up from the saved state. Tests that change shared statics such as KLife.endlessLife
 * or PlatformSDK.settings restore them in finally blocks, because later tests see the same values.
 * MarkedDay reads the single bonus item with a yellow background and throws unless exactly one has
 * it.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The save, lives, online parameters, daily bonus and missions, through the menu scene as the host runs it.</summary>
public class ServicesTests
{
	static string Label(string path) => Program.Find(path).GetComponent<UILabel>().text;

	static string MarkedDay => UnityEngine.Object.FindObjectsOfType<KDailyBonusItem>().Single(i => i.bg.color == Color.yellow).nameLabel.text;

	// a player who has had a first run, on the title screen of a new start
	static void ReturningPlayer()
	{
		TestGame.NewSave();
		TestGame.Start("main");
		KUser.gameGuided = true;
		KUser.selectPlayer = "Player_03";
		TestGame.Restart("main");
	}

	[Fact]
	public void CoinsAndTheSelectionSurviveQuitAndANewStart()
	{
		TestGame.NewSave();
		TestGame.Start("main");
		KGameState.Coin = 1234;
		KUser.selectPlayer = "Player_05";
		TestGame.Restart("main");
		// The restart leaves the save as profiles.json under persistentDataPath.
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "profiles.json")));
		Assert.Equal(1234, KGameState.Coin);
		Assert.Equal("Player_05", KUser.selectPlayer);
	}

	[Fact]
	public void OnlineParametersComeFromThePlatformElseTheGamesDefaultAndEndlessLifeOnlyCountsWhenNot600()
	{
		// Set before Start so the config read at start picks up 300.
		PlatformSDK.settings["endlessLife"] = "300";
		try {
			TestGame.NewSave();
			TestGame.Start("main");
			Assert.Equal(300, KLife.endlessLife);
			// miaosha is not in the platform settings, so the game's default of "5" is returned;
			// an unknown key gives null.
			Assert.Equal("5", KConfig.Instance.GetOnlineConfig("miaosha"));
			Assert.Null(KConfig.Instance.GetOnlineConfig("absent"));
			KConfig.Instance.ConfigOnlineParameters("endlessLife", "600");
			Assert.Equal(300, KLife.endlessLife);
			KConfig.Instance.ConfigOnlineParameters("endlessLife", "0");
			Assert.Equal(0, KLife.endlessLife);
		} finally {
			PlatformSDK.settings.Remove("endlessLife");
			KLife.endlessLife = 600;
		}
	}

	[Fact]
	public void ALifeSpentOnARunIsMissingUntilEndlessLifeSecondsHavePassed()
	{
		ReturningPlayer();
		TestGame.Click("startButton");
		TestGame.Click("confirmButton");
		TestGame.Click("getButton");
		TestGame.Click("okButton");
		// Two-second refill: GameIn spends one life, and the label checks place its return between
		// frames 95 and 105.
		KLife.endlessLife = 2;
		try {
			KUINetwork.GameIn();
			Program.Frames(95);
			Assert.Equal("+4", Label("KMainWidget/lifeBg/lifeLabel"));
			Program.Frames(10);
			Assert.Equal("+5", Label("KMainWidget/lifeBg/lifeLabel"));
			// With no lives the label shows a countdown, and two lives are back after 200 frames.
			KLife.Life = 0;
			Program.Frames(1);
			Assert.Equal("00:01", Label("KMainWidget/lifeBg/lifeLabel"));
			Program.Frames(200);
			Assert.Equal("+2", Label("KMainWidget/lifeBg/lifeLabel"));
		} finally {
			KLife.endlessLife = 600;
		}
	}

	[Fact]
	public void TheFirstStartOfADayGrantsThatDaysBonusOnceAndTheNextDayTheNext()
	{
		ReturningPlayer();
		TestGame.Click("startButton");
		TestGame.Click("confirmButton");
		Assert.Equal("第1天", MarkedDay);
		TestGame.Click("getButton");
		TestGame.Click("okButton");
		Assert.Equal("500", Label("KTopWidget/coinLabel"));
		Assert.Equal("prepare03", KSoundManager.Instance.musicName);
		bool answer = true;
		Action<bool> callback = r => answer = r;
		KUINetwork.Callback += callback;
		// A second DaySign reward on the same day answers false and adds no coins.
		KUINetwork.Reward(KPacketReward.RewardType.DaySign);
		KUINetwork.Callback -= callback;
		Assert.False(answer);
		Assert.Equal(500, KGameState.Coin);

		TestGame.Restart("main");
		TestGame.Click("startButton");
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<KDailyBonusWidget>());
		// Backdating the last sign by a day makes the next start offer day 2; without it, no bonus
		// widget appears.
		KGameState.SetDateTime("day_sign", DateTime.Now.Date.AddDays(-1));
		TestGame.Restart("main");
		TestGame.Click("startButton");
		Assert.Equal("第2天", MarkedDay);
	}

	[Fact]
	public void TheSeventhDayGrantsItsPropAndTheWeekStartsAgainAfterAReload()
	{
		TestGame.NewSave();
		TestGame.Start("main");
		// Index 6 with a sign yesterday makes today the seventh day.
		KGameState.SetInt("day_sign_index", 6);
		KGameState.SetDateTime("day_sign", DateTime.Now.Date.AddDays(-1));
		TestGame.Restart("main");
		KDailySign sign = KDailySign.Instance;
		Assert.Equal(6, sign.currDay);
		sign.Sign();
		// The second Sign adds nothing, so the prop count stays 1.
		sign.Sign();
		Assert.Equal(1, sign.awards[6].shopProp.currentCount);
		TestGame.Restart("main");
		// After the reload the week starts again at day 0 with status 3.
		Assert.Equal(0, KDailySign.Instance.currDay);
		Assert.Equal(3, KDailySign.Instance.currStatus);
	}

	[Fact]
	public void AMissionCountsUpToItsMaximumPaysOnceAndKeepsBothAfterARestart()
	{
		TestGame.NewSave();
		TestGame.Start("main");
		KMission first = KNGUIUtils.GetCurrMission();
		// Setting 5 leaves currValue equal to maxValue, and the mission is reported as unrewarded.
		first.currValue = 5;
		Assert.Equal(first.maxValue, first.currValue);
		Assert.True(KMissionManager.Instance.HasAchievementUnReward());
		first.rewarded = true;
		// Rewarding twice pays 200 coins once.
		first.rewarded = true;
		Assert.Equal(200, KGameState.Coin);
		Assert.Equal(1, KNGUIConfigs.MainQuestStep);
		KMissionManager.Instance.missions.Find(m => m.id == 202).currValue = 7;
		// Mission 202's value of 7 and the paid reward survive the restart, which moves the
		// achievement id on to 2.
		TestGame.Restart("main");
		Assert.Equal(2, KNGUIUtils.GetAchID());
		Assert.False(KMissionManager.Instance.HasAchievementUnReward());
		Assert.Equal(7, KMissionManager.Instance.currentNumForPlayerUnlock("Player_02"));
		Assert.Equal(200, KGameState.Coin);
	}
}
