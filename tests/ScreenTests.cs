/*
 * Exercises the menu screens as a returning player. MainScreen makes a fresh save, marks the guide
 * done, selects Player_04, clicks through start, confirm, the daily bonus and its OK, then sets
 * the coins; most tests start from there. Text and Shown look up scene objects by path, Reopen
 * leaves to the title and comes back so the main screen is built again from current state, and
 * Slide waits out the carousel movement. Results are read from labels, sprite names, KGameState,
 * KShop and the packets and requests that GameServer and PlatformSDK record.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The screens around the main menu as a returning player uses them: title, notice, main screen, character detail, and about.</summary>
public class ScreenTests
{
	/// <summary>A returning player who owns 小杨 (Player_04): the title screen's start, the daily bonus and its OK lead to the main screen.</summary>
	internal static void MainScreen(int coins = 0)
	{
		TestGame.NewSave();
		TestGame.Start("main");
		KUser.gameGuided = true;
		KUser.selectPlayer = "Player_04";
		TestGame.Click("startButton");
		// Confirm leads to the daily bonus: getButton claims it and okButton closes its reward
		// dialog, which reaches the main screen asserted next.
		TestGame.Click("confirmButton");
		TestGame.Click("getButton");
		TestGame.Click("okButton");
		Assert.NotNull(Program.Find("UIRoot/KMainWidget"));
		// Set after the bonus, so the day's bonus coins do not count in the price and upgrade
		// checks.
		KGameState.Coin = coins;
	}

	static string Text(string path)
	{
		// Throws when nothing is found at the path; use Shown to check for absence.
		return Program.Find(path).GetComponent<UILabel>().text;
	}

	static bool Shown(string path)
	{
		return Program.Find(path) != null;
	}

	// back to the title screen and in again, as a player does to see the main screen open anew
	internal static void Reopen()
	{
		TestGame.Click("returnButton");
		TestGame.Click("KIndexWidget/startButton");
	}

	// a carousel arrow: the models slide for changeDuration (0.3 s) before the labels change
	static void Slide(string arrow)
	{
		TestGame.Click(arrow);
		// Without the wait, the labels would still show the previous character.
		Program.Frames(10);
	}

	[Fact]
	public void TheTitleScreenLeadsToTheMainScreenAndReturnLeadsBackToAWorkingTitleScreen()
	{
		MainScreen();
		Assert.Equal("小杨", Text("KMainWidget/nameLabel"));
		TestGame.Click("returnButton");
		Assert.False(Shown("UIRoot/KMainWidget"));
		// The title hides the exchange button by default.
		Assert.False(Shown("KIndexWidget/exchangeAwardButton"));
		TestGame.Click("KIndexWidget/startButton");
		// Set while on the main screen; the title button appears only after returning, so the
		// title reads the setting when it is shown again.
		KConfig.Instance.ConfigOnlineParameters("show_exchange_code", "true");
		TestGame.Click("returnButton");
		Assert.True(Shown("KIndexWidget/exchangeAwardButton"));
		TestGame.Click("KIndexWidget/startButton");
		Assert.Equal("小杨", Text("KMainWidget/nameLabel"));
	}

	[Fact]
	public void TheLoginsNoticeMarksTheTitleShowsTheServersTextAndOnceReadIsNotMarkedAgain()
	{
		TestGame.NewSave();
		TestGame.Start("main");
		KUser.gameGuided = true;
		// The restart makes the title read the unread notice and show its "new" mark; after the
		// notice is confirmed, the next restart shows no mark.
		TestGame.Restart("main");
		Assert.True(Shown("noticeButton/new"));
		TestGame.Click("noticeButton");
		Assert.Equal(GameServer.Notice().text, Text("KNoticeWidget/contentLabel"));
		TestGame.Click("confirmButton");
		Assert.True(Shown("UIRoot/KIndexWidget"));
		Assert.False(Shown("UIRoot/KNoticeWidget"));
		TestGame.Restart("main");
		Assert.False(Shown("noticeButton/new"));
	}

	[Fact]
	public void TheArrowsBrowseTheCharactersAndHideAtTheEnds()
	{
		MainScreen();
		Slide("rightButton");
		Assert.Equal("陆爸爸", Text("KMainWidget/nameLabel"));
		Assert.Equal("LV.1", Text("KMainWidget/info1Level"));
		// Four slides to the left from Player_04 reach the first character, where the left arrow
		// hides.
		for (int i = 0; i < 4; i++)
			Slide("leftButton");
		Assert.Equal("林爸爸", Text("KMainWidget/nameLabel"));
		Assert.False(Shown("KMainWidget/leftButton"));
		// Browsing changes only what is shown; the selection stays Player_04.
		Assert.Equal("Player_04", KUser.selectPlayer);
		// Twelve slides to the right from the first character reach the last, where the right
		// arrow hides.
		for (int i = 0; i < 12; i++)
			Slide("rightButton");
		Assert.Equal("曹妹妹", Text("KMainWidget/nameLabel"));
		Assert.False(Shown("KMainWidget/rightButton"));
		Assert.True(Shown("KMainWidget/leftButton"));
	}

	[Fact]
	public void ALockedCharacterShowsItsPriceAndUnlockBuysItOnlyWithEnoughCoins()
	{
		// Starts with 9999 coins, one short of Player_01's 10000 price; three left slides from
		// Player_04 reach it.
		MainScreen(9999);
		for (int i = 0; i < 3; i++)
			Slide("leftButton");
		Assert.Equal("10000", Text("KMainWidget/priceLabel"));
		Assert.Equal("Coin", Program.Find("KMainWidget/priceBg").GetComponent<UISprite>().spriteName);
		Assert.False(Shown("KMainWidget/characterButton"));
		// With 9999 coins the click buys nothing.
		TestGame.Click("unLockButton");
		Assert.True(KShop.Instance.GetPlayer("Player_01").itemLocked);
		KGameState.Coin = 10000;
		// Exactly 10000 buys it and leaves 0 coins, so a price equal to the coins is enough.
		TestGame.Click("unLockButton");
		Assert.False(KShop.Instance.GetPlayer("Player_01").itemLocked);
		Assert.Equal("Player_01", KUser.selectPlayer);
		Assert.Equal(0, KGameState.Coin);
		Assert.True(Shown("KMainWidget/characterButton"));
		Assert.False(Shown("KMainWidget/unLockButton"));
		// The first select point loses its lock marker once it is bought.
		Assert.False(Object.FindObjectOfType<KMainWidget>().GetComponentsInChildren<KSelectPointItem>()[0].GetGOById("lock").activeSelf);

		// Eight right slides from Player_01 reach a character priced in RMB, whose price
		// background sits at x 185.
		for (int i = 0; i < 8; i++)
			Slide("rightButton");
		Assert.Equal("村长", Text("KMainWidget/nameLabel"));
		Assert.Equal("RMB", Program.Find("KMainWidget/priceBg").GetComponent<UISprite>().spriteName);
		Assert.Equal(185, Program.Find("KMainWidget/priceBg").transform.localPosition.x);
	}

	[Fact]
	public void StartAsksToUnlockALockedCharacterAndOpensTheMapForAnUnlockedOne()
	{
		MainScreen(10000);
		for (int i = 0; i < 3; i++)
			Slide("leftButton");
		// Cleared so the next assert sees exactly the one buy packet.
		GameServer.packets.Clear();
		TestGame.Click("KBottomWidget/startButton");
		Assert.Equal("角色尚未解锁，是否解锁该角色？", Text("KSelectDialogWidget/contentLabel"));
		TestGame.Click("okButton");
		Assert.Equal(new[] { "Buy Player 1" }, GameServer.packets);
		// Now unlocked, start opens the map and sends a select packet last.
		TestGame.Click("KBottomWidget/startButton");
		Assert.True(Shown("UIRoot/KMapWidget"));
		Assert.Equal("Select Player 1", GameServer.packets.Last());
	}

	[Fact]
	public void TheCharacterButtonOpensItsStatsAndUpgradeRaisesLevelAndCost()
	{
		// 2500 coins: the 2000 upgrade leaves 500, short of the next cost of 5000, and the
		// following upgrade and max-level clicks leave the level at 2.
		MainScreen(2500);
		TestGame.Click("characterButton");
		Assert.Equal("小杨", Text("KCharacterDetailWidget/nameLabel"));
		Assert.Equal("LV.1", Text("levelLabel"));
		Assert.Equal("2000", Text("upCostLabel"));
		Assert.False(Shown("greenBar3/Foreground"));
		TestGame.Click("upgradeButton");
		Assert.Equal("LV.2", Text("levelLabel"));
		Assert.Equal("5000", Text("upCostLabel"));
		Assert.True(Shown("greenBar3/Foreground"));
		Assert.Equal(500, KGameState.Coin);
		TestGame.Click("upgradeButton");
		TestGame.Click("maxLevelButton");
		Assert.Equal("LV.2", Text("levelLabel"));
		TestGame.Click("returnButton");
		Assert.Equal("LV.2", Text("KMainWidget/info1Level"));

		// Setting the level straight to maxLevel; reopening the detail then shows no upgrade
		// controls.
		KShop.Instance.GetPlayer("Player_04").currLevel = KShop.Instance.GetPlayer("Player_04").maxLevel;
		TestGame.Click("characterButton");
		Assert.False(Shown("upgradeButton") || Shown("maxLevelButton") || Shown("TOP/right/1/up"));
	}

	[Fact]
	public void TheSuningCouponIsOfferedOnceOnReachingLevelFive()
	{
		// 100000 coins cover the upgrade from level 4 to 5 twice.
		MainScreen(100000);
		KConfig.Instance.ConfigOnlineParameters("suning2", "true");
		KShop.Instance.GetPlayer("Player_04").currLevel = 4;
		TestGame.Click("characterButton");
		TestGame.Click("upgradeButton");
		Assert.Contains("升级到5级，村长在这里奖励你10元苏宁易购券", Text("KGetGiftDialogWidget/countentLabel"));
		Assert.True(KNGUIConfigs.suningCoupon1);
		TestGame.Click("KGetGiftDialogWidget/okButton");
		Assert.False(Shown("UIRoot/KGetGiftDialogWidget"));
		TestGame.Click("returnButton");
		// The second time, with suningCoupon1 still set, reaching LV.5 shows no gift dialog.
		KShop.Instance.GetPlayer("Player_04").currLevel = 4;
		TestGame.Click("characterButton");
		TestGame.Click("upgradeButton");
		Assert.Equal("LV.5", Text("levelLabel"));
		Assert.False(Shown("UIRoot/KGetGiftDialogWidget"));
	}

	[Fact]
	public void TheMainScreensButtonsOpenTheirScreens()
	{
		MainScreen();
		// Cleared so the feedback button's request is the only one recorded.
		PlatformSDK.requests.Clear();
		TestGame.Click("parentCButton");
		Assert.Equal("即将开放，敬请期待！", Text("KDialogWidget/contentLabel"));
		TestGame.Click("KDialogWidget/okButton");
		Assert.False(Shown("UIRoot/KDialogWidget"));
		foreach ((string button, string title) in new[] { ("itemButton", "道具"), ("lifeButton", "体力"), ("giftButton", "宝石") })
		{
			TestGame.Click(button);
			Assert.Equal(title, Text("KEconomyWidget/titleLabel"));
			TestGame.Click("KEconomyWidget/closeButton");
		}
		// The rank button leaves the main screen shown.
		TestGame.Click("rankButton");
		Assert.True(Shown("UIRoot/KMainWidget"));
		TestGame.Click("feedbackButton");
		Assert.Equal(new[] { "feedback" }, PlatformSDK.requests);
	}

	[Fact]
	public void TheActivityBannerFollowsTheOnlineConfig()
	{
		MainScreen();
		Assert.False(Shown("KBottomWidget/addLabel"));
		foreach ((string key, string value, string text) in new[] { ("endlessLife", "300", "体力恢复速度翻倍"), ("endlessLife", "0", "玩游戏不消耗体力"), ("endlessLife", "600", null), ("Activity_MultipleCoin", "1", "玩游戏得双倍银币"), ("Activity_MultipleCoin", "0", null), ("Activity_MultipleExp", "1", "玩游戏得双倍经验") })
		{
			// Applied in order. Entries with a null text change state without a check, so
			// endlessLife is back at 600 before the coin activity is checked, and the coin
			// activity is off before the experience one is checked.
			KConfig.Instance.ConfigOnlineParameters(key, value);
			if (text == null)
				continue;
			Reopen();
			Assert.Equal(text, Text("KBottomWidget/addLabel"));
		}
		KLife.endlessLife = 600; // KConfig keeps a 0 over the default 600
	}

	[Fact]
	public void TheLabelsFollowTheScoreAndTheLives()
	{
		MainScreen();
		// 100000 points gives rank 9352675 and 2000000 gives rank 1, read one frame later.
		KUser.monthScore = 100000;
		Program.Frames(1);
		Assert.Equal("100000", Text("bestScoreLabel"));
		Assert.Equal("全球排名:9352675", Text("worldLabel"));
		Assert.Equal(9352675, KUser.ranking);
		KUser.monthScore = 2000000;
		Program.Frames(1);
		Assert.Equal("全球排名:1", Text("worldLabel"));
		// With no lives, the sprite becomes "117" and the label shows KLife's own text; with 3
		// lives it shows "+3" and sprite "65".
		KLife.Life = 0;
		Program.Frames(1);
		Assert.Equal("117", Program.Find("KMainWidget/lifeBg/life").GetComponent<UISprite>().spriteName);
		Assert.Equal(KLife.Instance.ToString(), Text("KMainWidget/lifeBg/lifeLabel"));
		KLife.Life = 3;
		Program.Frames(1);
		Assert.Equal("+3", Text("KMainWidget/lifeBg/lifeLabel"));
		Assert.Equal("65", Program.Find("KMainWidget/lifeBg/life").GetComponent<UISprite>().spriteName);
		// Going to 0 and back to 3 checks that the label and sprite return from the no-life state.
		KLife.Life = 0;
		Program.Frames(1);
		KLife.Life = 3;
		Program.Frames(1);
		Assert.Equal("+3", Text("KMainWidget/lifeBg/lifeLabel"));
		Assert.Equal("65", Program.Find("KMainWidget/lifeBg/life").GetComponent<UISprite>().spriteName);
	}

	[Fact]
	public void TheQuestGuidePointsAtTheCharacterButtonThenAtUpgrade()
	{
		MainScreen(2000);
		// Mission 1 is not yet rewarded, so the reopened screen drops the step to 0 and shows no
		// mark.
		KNGUIConfigs.MainQuestStep = 1;
		Reopen();
		Assert.Equal(0, KNGUIConfigs.MainQuestStep);
		Assert.False(Shown("characterTitle/mark"));

		KMission first = KMissionManager.Instance.missions.First(m => m.id == 1);
		first.currValue = first.maxValue;
		first.rewarded = true;
		KNGUIConfigs.MainQuestStep = 1;
		// With mission 1 full and rewarded, the reopen advances the step to 2 and marks the
		// character button; its hand leads to upgrade, paid from the 2000 coins.
		Reopen();
		Assert.Equal(2, KNGUIConfigs.MainQuestStep);
		Assert.True(Shown("characterTitle/mark"));
		TestGame.Click("characterTitle/hand");
		Assert.True(Shown("upgradeLabel/hand"));
		TestGame.Click("upgradeLabel/hand");
		Assert.Equal("LV.2", Text("levelLabel"));
	}

	[Fact]
	public void EveryFifthPlayAsksForAReviewAndStartsTheCountAgain()
	{
		MainScreen();
		PlatformSDK.requests.Clear();
		// A count of 5 makes the reopen request a review and reset the count to 0.
		KNGUIConfigs.PlayTime = 5;
		Reopen();
		Assert.Equal(new[] { "review" }, PlatformSDK.requests);
		Assert.Equal(0, KNGUIConfigs.PlayTime);
	}

	[Fact]
	public void TheAboutButtonShowsTheVersionScrollsTheCreditsAndReturnsToTheMainScreen()
	{
		MainScreen();
		TestGame.Click("aboutButton");
		Assert.False(Shown("UIRoot/KMainWidget"));
		Assert.Equal("爸爸去哪儿2 v " + KConfig.Instance.versionName, Text("about/version"));
		Assert.False(Shown("about/tele"));
		Transform credits = Program.Find("about/credits").transform;
		// The credits rise over 50 frames.
		float y = credits.position.y;
		Program.Frames(50);
		Assert.True(credits.position.y > y);
		TestGame.Click("KAboutWidget/Button");
		Assert.False(Shown("UIRoot/KAboutWidget"));
		// Returning leaves exactly one KMainWidget, not a second one.
		Assert.Single(Object.FindObjectsOfType<KMainWidget>());
	}
}
