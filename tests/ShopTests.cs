/*
 * Tests that drive the game through TestGame's scene and click helpers and Program's frame, screen
 * and command calls, then check the result in static game state such as coins, gems, lives and the
 * shop's lock flags. Each test first calls MainScreen, which wipes the save, starts the main scene
 * and clicks through the title screen and daily bonus until exactly one KMainWidget exists. Browse
 * pages right through the main screen, pausing between clicks.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The shop and the network requests from the main screen: unlocks in their currency, refusals, real money, upgrades and the ladder.</summary>
public class ShopTests
{
	/// <summary>A returning player (杨爸爸 owned and selected) goes from the title screen through the daily bonus to the main screen.</summary>
	internal static void MainScreen(int coins)
	{
		TestGame.NewSave();
		TestGame.Start("main");
		KUser.gameGuided = KUser.hasFile = true;
		KShop.Instance.BuyProductByID(3, 1);
		KUser.selectPlayer = "Player_03";
		TestGame.Click("startButton");
		TestGame.Click("confirmButton");
		TestGame.Click("getButton");
		TestGame.Click("okButton");
		// Coins are set only after the title and bonus screens, so the exact amount the tests
		// assert on is the one given here.
		KGameState.Coin = coins;
		Assert.Single(UnityEngine.Object.FindObjectsOfType<KMainWidget>());
	}

	static void Browse(int steps)
	{
		for (int i = 0; i < steps; i++) {
			TestGame.Click("KMainWidget/rightButton");
			// Twenty frames between clicks let each page settle before the next click or screen
			// read.
			Program.Frames(20);
		}
	}

	[Fact]
	public void ARealMoneyCharacterIsUnpaidUnlessTheBillingSaysPaid()
	{
		MainScreen(1000000);
		Browse(6);
		Assert.Contains("村长", Program.Screen());
		TestGame.Click("unLockButton");
		Assert.True(KShop.Instance.GetPlayer("Player_09").itemLocked);
		// The million coins are untouched, so this unlock is not paid for in coins.
		Assert.Equal(1000000, KGameState.Coin);
		try {
			PlatformSDK.paid = true;
			TestGame.Click("unLockButton");
		} finally {
			// Resetting in finally keeps a failed click from leaving later tests with billing
			// marked as paid.
			PlatformSDK.paid = false;
		}
		Assert.False(KShop.Instance.GetPlayer("Player_09").itemLocked);
		Assert.Equal(1000000, KGameState.Coin);
	}

	[Fact]
	public void TheLifePageFillsTheLivesForGemsAndRefusesWithTooFew()
	{
		MainScreen(0);
		KLife.Life = 2;
		KGameState.Stone = 9;
		TestGame.Click("lifeButton");
		// With 2 lives and 9 gems the refill is refused: the label stays +2 and the gems stay 9.
		TestGame.Click("KItemUpgradeItem/0");
		Assert.Equal("+2", Program.Find("KMainWidget/lifeBg/lifeLabel").GetComponent<UILabel>().text);
		Assert.Equal(9, KGameState.Stone);
		KGameState.Stone = 10;
		TestGame.Click("KItemUpgradeItem/0");
		Assert.Equal("+5", Program.Find("KMainWidget/lifeBg/lifeLabel").GetComponent<UILabel>().text);
		// With 10 gems the refill goes through, lives reach 5 and all 10 gems are spent.
		Assert.Equal(0, KGameState.Stone);
	}

	[Fact]
	public void TheRankButtonAsksANameOnceThenShowsThePlayerInThePlaceOfTheirScore()
	{
		MainScreen(0);
		KUser.monthScore = 60000;
		TestGame.Click("rankButton");
		TestGame.Click("KLadderDialogWidget/okButton");
		Assert.Equal("输入内容不能为空", Program.Find("KDialogWidget/contentLabel").GetComponent<UILabel>().text);
		Assert.Equal("", KLeaderboard.Instance.myName);
		TestGame.Click("KDialogWidget/okButton");
		Program.Command("input KLadderDialogWidget/input 小明");
		TestGame.Click("KLadderDialogWidget/okButton");
		Assert.Null(Program.Find("KLadderDialogWidget"));
		// Restarting on the same save checks that the name was kept and is not asked for again.
		TestGame.Restart("main");
		TestGame.Click("startButton");
		TestGame.Click("rankButton");
		KRankingListItem[] all = UnityEngine.Object.FindObjectsOfType<KRankingListWidget>().Single().GetComponentsInChildren<KRankingListItem>();
		// The MyRank row is left out, so the row at index i holds rank i+1.
		KRankingListItem[] rows = all.Where(r => r.name != "MyRank").ToArray();
		Assert.Equal("小明", rows[4].nameLabel.text);
		Assert.Equal("5", rows[4].rankLabel.text);
		// A score of 60000 falls between the 4th and 6th rows, which puts the player 5th.
		Assert.True(int.Parse(rows[3].scoreLabel.text) > 60000 && int.Parse(rows[5].scoreLabel.text) < 60000);
		Assert.Equal(new[] { "34", "35", "36" }, rows.Take(3).Select(r => r.medal.spriteName));
		Assert.Equal("5", all.Single(r => r.name == "MyRank").rankLabel.text);
	}
}
