/*
 * Exercises the gift packs, the gem page, the mid-autumn share item, the remove-ads dialog, the
 * end-screen share and the interstitial ad by clicking through the UI and reading
 * PlatformSDK.requests, which the stub fills with each request in order. Payments succeed only
 * when PlatformSDK.paid is set, so most buying tests first check that an unpaid buy changes
 * nothing, then set paid and check the reward. Pop-up rates are raised through KConfig's online
 * parameters before the main screen is reopened. GameEnd leaves the end screen up with requests
 * cleared just before the run's exit.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The gift packs on the main screen, the remove-ads dialog, sharing and the interstitial ad: real money answers unpaid unless the test pays.</summary>
public class GiftTests : IDisposable
{
	/// <summary>
	/// xUnit calls this after each test on its own instance, so a test that set paid cannot make
	/// payments succeed in later tests.
	/// </summary>
	public void Dispose()
	{
		PlatformSDK.paid = false;
	}

	static bool Shown(string path)
	{
		return Program.Find(path) != null;
	}

	// a run of 小杨 in level 1 that ends: the game-end screen, its figures skipped
	internal static void GameEnd()
	{
		TestGame.NewSave();
		TestGame.Start("main");
		// Buys shop product 4 and selects Player_04 before level 1 starts; the 100 frames let the
		// run get going before it is exited.
		KShop.Instance.BuyProductByID(4, 1);
		KUser.selectPlayer = "Player_04";
		TestGame.Start("level 1");
		Program.Frames(100);
		// Clearing requests here keeps only what the exit and the end screen ask of the SDK.
		PlatformSDK.requests.Clear();
		KNGUIController.Instance.ExitGame();
		TestGame.Click("endButton");
		Program.Frames(200);
	}

	[Fact]
	public void TheMonthCardPopsUpAtItsRateAndOnlyAPaidBuyGivesItsCoins()
	{
		ScreenTests.MainScreen();
		Assert.False(Shown("UIRoot/KMonthPackageItem"));
		// The month card is absent at the default rate, so the rate is set to 100 and the screen
		// reopened before the card is expected.
		KConfig.Instance.ConfigOnlineParameters("monthPackageRate", "100");
		ScreenTests.Reopen();
		PlatformSDK.requests.Clear();
		TestGame.Click("KMonthPackageItem/buyButton");
		// An unpaid buy sends the gift-pack event and the payment request, keeps the card open and
		// gives no coins.
		Assert.Equal(new[] { "gift pack event coinMonthPackDialog", "pay Buy Prop 552 20: unpaid" }, PlatformSDK.requests);
		Assert.True(Shown("UIRoot/KMonthPackageItem"));
		Assert.Equal(0, KGameState.Coin);
		TestGame.Click("CloseButton");
		Assert.False(Shown("UIRoot/KMonthPackageItem"));

		ScreenTests.Reopen();
		PlatformSDK.paid = true;
		TestGame.Click("KMonthPackageItem/buyButton");
		Assert.False(Shown("UIRoot/KMonthPackageItem"));
		// The paid buy closes the card and gives 300000 coins, and reopening afterwards no longer
		// shows it.
		Assert.Equal(300000, KGameState.Coin);
		Assert.Equal("恭喜你获得了银币月卡，并额外获得300000银币", Program.Find("KDialogWidget/contentLabel").GetComponent<UILabel>().text);
		ScreenTests.Reopen();
		Assert.False(Shown("UIRoot/KMonthPackageItem"));
	}

	[Fact]
	public void TheChildrensPackWaitsForTheGuideAndIsOfferedUntilBought()
	{
		ScreenTests.MainScreen();
		KConfig.Instance.ConfigOnlineParameters("childPackageRate", "100");
		KMission first = KMissionManager.Instance.missions.First(m => m.id == 1);
		// Completing mission 1 makes the reward button show its hand, and the pack stays hidden
		// until that mission is rewarded and MainQuestStep is reset to 0.
		first.currValue = first.maxValue;
		ScreenTests.Reopen();
		Assert.True(Shown("rewardButton/hand"));
		Assert.False(Shown("UIRoot/KQuanjiesuoItem"));
		first.rewarded = true;
		KNGUIConfigs.MainQuestStep = 0;
		ScreenTests.Reopen();
		TestGame.Click("gotButton");
		Assert.False(KNGUIConfigs.childrenPackage);
		Assert.True(Shown("UIRoot/KQuanjiesuoItem"));
		int coins = KGameState.Coin;
		PlatformSDK.paid = true;
		// The paid buy adds 54000 coins, sets childrenPackage and unlocks every child player's
		// shop entry.
		TestGame.Click("gotButton");
		Assert.True(KNGUIConfigs.childrenPackage);
		Assert.Equal(coins + 54000, KGameState.Coin);
		Assert.All(KPlayerManager.Instance.GetChildNames(), c => Assert.False(KShop.Instance.GetPlayer(c).itemLocked));
		Assert.False(Shown("UIRoot/KQuanjiesuoItem"));
		Assert.True(Shown("UIRoot/KDialogWidget"));
		ScreenTests.Reopen();
		Assert.False(Shown("UIRoot/KQuanjiesuoItem"));
	}

	[Fact]
	public void TheGemPageListsItsPacksAndOnlyAPaidBuyGivesTheGems()
	{
		ScreenTests.MainScreen();
		TestGame.Click("giftButton");
		// Program.Screen is searched for the quoted label text, so the check passes only if a
		// label reads exactly 60宝石.
		Assert.Contains("\"60宝石\"", Program.Screen());
		TestGame.Click("KItemUpgradeItem/1");
		Assert.Equal(0, KGameState.Stone);
		PlatformSDK.paid = true;
		TestGame.Click("KItemUpgradeItem/1");
		Assert.Equal(300, KGameState.Stone);
	}

	[Fact]
	public void TheMidAutumnItemOpenedByNameSharesTheMooncakeText()
	{
		ScreenTests.MainScreen();
		KNGUIController.Instance.CreateWidget("KMidAutumnItem");
		Program.Frames(1);
		PlatformSDK.requests.Clear();
		TestGame.Click("KMidAutumnItem/shareButton");
		Assert.StartsWith("share weixin: 《爸爸去哪儿2》送月饼啦！", PlatformSDK.requests.Single());
		KConfig.Instance.isMobileBase = true;
		KNGUIController.Instance.CreateWidget("KMidAutumnItem");
		// Assert.Single with a predicate requires exactly one of the two items to have an active
		// share button.
		Assert.Single(UnityEngine.Object.FindObjectsOfType<KMidAutumnItem>(), w => w.GetGOById("shareButton").activeSelf);
	}

	[Fact]
	public void TheRemoveAdsDialogKeepsItsToggleAfterARestartAndOnlyAPaidBuyStopsTheAds()
	{
		ScreenTests.MainScreen();
		KNGUIController.Instance.CreateWidget("KDiscardADDialog");
		Assert.Equal("购买后不再弹出广告", Program.Find("adTopLabel").GetComponent<UILabel>().text);
		TestGame.Click("KDiscardADDialog/toggle");
		// The toggle's value must survive a restart of the main scene, read back through
		// isDisCardAd and the new dialog's UIToggle.
		TestGame.Restart("main");
		Assert.True(KNGUIConfigs.isDisCardAd);
		KNGUIController.Instance.CreateWidget("KDiscardADDialog");
		Assert.True(Program.Find("KDiscardADDialog/toggle").GetComponent<UIToggle>().value);
		TestGame.Click("KDiscardADDialog/buyButton");
		// Unpaid, product 1004 can still be bought; only the paid buy turns canBuy off.
		Assert.True(KShop.Instance.GetProductByID(1004).canBuy);
		PlatformSDK.paid = true;
		TestGame.Click("KDiscardADDialog/buyButton");
		Assert.False(KShop.Instance.GetProductByID(1004).canBuy);
		TestGame.Click("KDiscardADDialog/cancelButton");
		Assert.False(Shown("UIRoot/KDiscardADDialog"));
	}

	[Fact]
	public void TheGameEndsShareButtonOpensTheShareWidgetAndSharesTheScore()
	{
		GameEnd();
		TestGame.Click("shareButtonAndroid");
		TestGame.Click("KShareWidget/weixinButton");
		// The shared text embeds the end screen's own gameScore.
		Assert.Equal("share weixin: 我在《爸爸去哪儿2》里跑出了" + KGameEndWidget.Instance.gameScore + "分，快来挑战我吧！", PlatformSDK.requests.Last());
		Assert.False(Shown("KShareWidget"));
	}

	[Fact]
	public void TheGameEndShowsTheInterstitialAdOnIosEveryNthPlayUntilAdsAreBought()
	{
		GameEnd();
		// The first run ends without the ios version set, and no plaque ad is requested.
		Assert.DoesNotContain("plaque ad", PlatformSDK.requests);
		foreach (bool adsBought in new[] { false, true })
		{
			// currentCount 1 on product 1004 marks the ads as bought, so the loop checks one run
			// without and one with them.
			KShop.Instance.GetProductByID(1004).currentCount = adsBought ? 1 : 0;
			TestGame.Start("level 1");
			Program.Frames(100);
			// Sets KConfig's private _version field to ios through reflection and sets
			// youmi_plaque_rate to 1, so the ad is due on this very exit unless ads were bought.
			typeof(KConfig).GetField("_version", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(KConfig.Instance, KConfig.versionEnum.ios);
			KConfig.Instance.ConfigOnlineParameters("youmi_plaque_rate", "1");
			PlatformSDK.requests.Clear();
			KNGUIController.Instance.ExitGame();
			Assert.Equal(!adsBought, PlatformSDK.requests.Contains("plaque ad"));
		}
	}
}
