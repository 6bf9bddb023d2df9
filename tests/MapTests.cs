/*
 * Drives the level map and the item shop before a run by clicking named UI paths, then checks
 * widget states, coins, lives and the level manager's chosen level. Every test starts from
 * ShopTests.MainScreen with a set coin balance. ItemShop builds on it: it fixes the lives, clicks
 * start twice (once to reach the map, once to reach the shop) and asserts that exactly one
 * KItemWidget is open. Level looks up a map entry by object name, and Single fails the test if
 * that name is missing or repeated. One test swaps level 1's bringItems and restores them in a
 * finally block, because that array sits on the shared level manager.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>From the main screen's start: the level map, the item shop before a run, and the run's start.</summary>
public class MapTests
{
	static KSelectMapLevelItem Level(string levelName)
	{
		return Object.FindObjectsOfType<KSelectMapLevelItem>().Single(l => l.name == levelName);
	}

	static void ItemShop(int coins, int lives)
	{
		ShopTests.MainScreen(coins);
		KLife.endlessLife = 600;
		KLife.Life = lives;
		TestGame.Click("KBottomWidget/startButton");
		TestGame.Click("KBottomWidget/startButton");
		Assert.Single(Object.FindObjectsOfType<KItemWidget>());
	}

	[Fact]
	public void StartOpensTheMapWhereALevelIsSelectedOrUnlockedForItsPrice()
	{
		ShopTests.MainScreen(30500);
		TestGame.Click("KBottomWidget/startButton");
		Assert.True(Level("level 1").GetGOById("selected").activeSelf);
		Assert.True(Level("level 2").GetGOById("lock").activeSelf);
		// Level 2 costs 30000, so the 30500 coins leave 500 after the unlock checked below.
		Assert.Equal("30000", Level("level 2").priceLabel.text);

		TestGame.Click("lock/level 2");
		Assert.False(Level("level 2").GetGOById("lock").activeSelf);
		Assert.True(Level("level 2").GetGOById("selected").activeSelf);
		Assert.Equal(500, KGameState.Coin);
		// Picking level 1 moves the selected marker off level 2 and makes level 1 the level to
		// load.
		TestGame.Click("Grid/level 1/level 1");
		Assert.True(Level("level 1").GetGOById("selected").activeSelf);
		Assert.False(Level("level 2").GetGOById("selected").activeSelf);
		Assert.Equal("level 1", KLevelManager.Instance.loadLevelName);
	}

	[Fact]
	public void ALockedLevelStaysLockedAndUnselectedWithTooFewCoins()
	{
		// 29999 is one coin short of level 2's 30000 price, so the click must leave the lock, the
		// coins and the level to load unchanged.
		ShopTests.MainScreen(29999);
		TestGame.Click("KBottomWidget/startButton");
		TestGame.Click("lock/level 2");
		Assert.True(Level("level 2").GetGOById("lock").activeSelf);
		Assert.False(Level("level 2").unSelectButton.activeSelf);
		Assert.False(KLevelManager.Instance.levels[1].unLocked);
		Assert.Equal(29999, KGameState.Coin);
		Assert.Equal("level 1", KLevelManager.Instance.loadLevelName);
	}

	[Fact]
	public void TheItemShopSellsPropsAndItsStartSpendsALife()
	{
		ItemShop(1000, 5);
		// Lives go to zero and back with a frame after each change, so the label is read after an
		// update rather than on its first draw.
		KLife.Life = 0;
		Program.Frames(1);
		KLife.Life = 5;
		Program.Frames(1);
		Assert.Equal("+5", Program.Find("KBottomWidget/lifeLabel").GetComponent<UILabel>().text);
		// The first prop costs 500 here, so 1000 coins drop to 500 and product 201's count goes to
		// 1.
		TestGame.Click("KItemItem/0");
		Assert.Equal(1, KShop.Instance.GetProductByID(201).currentCount);
		Assert.Equal(500, KGameState.Coin);
		Assert.Contains("numLabel \"1\"", Program.Screen());
		TestGame.Click("KBottomWidget/startButton");
		Assert.Equal(4, KLife.Life);
	}

	[Fact]
	public void ALevelWithTheSuperBoxFirstAndThreePropsOpensItsItemShopAndSellsTheBox()
	{
		KLevel level = KLevelManager.Instance.levels[0];
		KShopProp[] items = level.bringItems;
		try {
			// The super box at items[3] is put first, followed by two other props, giving the
			// three-prop layout.
			level.bringItems = new[] { items[3], items[0], items[1] };
			ItemShop(0, 5);
			// The shop was opened with zero coins, so the box is paid for with these stones.
			KGameState.Stone = 5;
			TestGame.Click("B/Panel/KItemItem/0");
			KShopSuperBox box = (KShopSuperBox)items[3];
			Assert.Equal(1, box.currentCount);
			Assert.Equal(KPurchasingItemManager.Instance.CurrentSuperBoxDescription(box.currIndex), Program.Find("KBottomWidget/addLabel").GetComponent<UILabel>().text);
			// The shop is opened again for the box-free case, this time with 1000 coins.
			level.bringItems = new[] { items[0], items[1] }; // no box: the first prop is counted as any other
			ItemShop(1000, 5);
			TestGame.Click("KItemItem/0");
			Assert.Contains("numLabel \"1\"", Program.Screen());
		} finally {
			level.bringItems = items;
		}
	}

	[Fact]
	public void PropsFromTheItemShopStartTheRunWithASprintAndTheSuperBoxsEffect()
	{
		ItemShop(500, 5);
		KGameState.Stone = 1000;
		TestGame.Click("KItemItem/0");
		// Each click on entry 3 buys the box again out of the 1000 stones until its effect is
		// HitLossDecrease, which the hpHitLossRatio check below depends on.
		while (KPurchasingItemManager.Instance.CheckSuperBoxType() != KPurchasingSuperBox.superBoxEffectType.HitLossDecrease)
			TestGame.Click("KItemItem/3");
		TestGame.Click("KBottomWidget/startButton");
		// Waits up to 2000 frames for the loaded level's game mode to reach state 1, the running
		// state the checks below expect.
		for (int i = 0; i < 2000 && !(KIGameMode.Instance != null && KIGameMode.Instance.state == 1); i++)
			Program.Frames(1);
		KPlayer player = KPlayer.Instance;
		Assert.Equal((true, 30f, 1), (player.isSpeedUp, KFuncMagnet.Instance.attractRadius, KGameManager.Instance.ReadOjbectNum(KGameManager.startSprintKey)));
		Assert.True(player.hpHitLossRatio < player.playerPro.init_hpHitLossRatio);
		// Disabling the game mode stops it from acting in later tests.
		KIGameMode.Instance.setEnable(false);
	}

	[Fact]
	public void WithNoLifeLeftTheItemShopRefusesToStart()
	{
		ItemShop(0, 0);
		TestGame.Click("KBottomWidget/startButton");
		// Even after 60 frames at zero lives, no level is loaded and the shop is still open.
		Program.Frames(60);
		Assert.Equal(0, KLife.Life);
		Assert.Equal("main", Application.loadedLevelName);
		Assert.Single(Object.FindObjectsOfType<KItemWidget>());

		// One life is enough to start, and starting spends it.
		KLife.Life = 1;
		TestGame.Click("KBottomWidget/startButton");
		Assert.Equal(0, KLife.Life);
	}
}
