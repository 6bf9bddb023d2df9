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
		KGameState.Coin = coins;
		Assert.Single(UnityEngine.Object.FindObjectsOfType<KMainWidget>());
	}

	static void Browse(int steps)
	{
		for (int i = 0; i < steps; i++) {
			TestGame.Click("KMainWidget/rightButton");
			Program.Frames(20);
		}
	}

	static bool Answer(Action request)
	{
		bool? answer = null;
		Action<bool> handler = r => answer = r;
		KUINetwork.Callback += handler;
		request();
		KUINetwork.Callback -= handler;
		return answer.Value;
	}

	[Fact]
	public void TheMainScreenUnlocksALockedCharacterForItsCoinsAndNotWithTooFew()
	{
		MainScreen(30500);
		Browse(2);
		Assert.Contains("陆爸爸", Program.Screen());
		TestGame.Click("unLockButton");
		Assert.False(KShop.Instance.GetPlayer("Player_05").itemLocked);
		Assert.Equal("Player_05", KUser.selectPlayer);
		Assert.Equal(500, KGameState.Coin);

		Browse(1);
		TestGame.Click("unLockButton");
		Assert.True(KShop.Instance.GetPlayer("Player_06").itemLocked);
		Assert.Equal(500, KGameState.Coin);
		Assert.Equal("Player_05", KUser.selectPlayer);
	}

	[Fact]
	public void ARealMoneyCharacterIsUnpaidUnlessTheBillingSaysPaid()
	{
		MainScreen(1000000);
		Browse(6);
		Assert.Contains("村长", Program.Screen());
		TestGame.Click("unLockButton");
		Assert.True(KShop.Instance.GetPlayer("Player_09").itemLocked);
		Assert.Equal(1000000, KGameState.Coin);
		try {
			PlatformSDK.paid = true;
			TestGame.Click("unLockButton");
		} finally {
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
		TestGame.Click("KItemUpgradeItem/0");
		Assert.Equal("+2", Program.Find("KMainWidget/lifeBg/lifeLabel").GetComponent<UILabel>().text);
		Assert.Equal(9, KGameState.Stone);
		KGameState.Stone = 10;
		TestGame.Click("KItemUpgradeItem/0");
		Assert.Equal("+5", Program.Find("KMainWidget/lifeBg/lifeLabel").GetComponent<UILabel>().text);
		Assert.Equal(0, KGameState.Stone);
	}

	[Fact]
	public void UpgradesTakeEachLevelsPriceInItsCurrencyUpToTheMax()
	{
		TestGame.NewSave();
		TestGame.Start("main");
		KShopPet pet = KShop.Instance.GetPet("Pet_09");
		KShop.Instance.BuyProductByID(pet.id, 1);
		KGameState.Stone = pet.currLevelPrice;
		Assert.True(Answer(() => KUINetwork.Upgrade(KPacketUpgrade.UpgradeType.Pet, pet.id)));
		Assert.Equal(2, pet.currLevel);
		Assert.Equal(0, KGameState.Stone);
		Assert.False(Answer(() => KUINetwork.Upgrade(KPacketUpgrade.UpgradeType.PetFull, pet.id)));
		Assert.Equal(2, pet.currLevel);

		KShopPlayer player = KShop.Instance.GetPlayer("Player_01");
		Assert.False(Answer(() => KUINetwork.Upgrade(KPacketUpgrade.UpgradeType.Player, player.id)));
		KShop.Instance.BuyProductByID(player.id, 1);
		KGameState.Coin = 1000000;
		while (Answer(() => KUINetwork.Upgrade(KPacketUpgrade.UpgradeType.Player, player.id))) { }
		Assert.Equal(player.maxLevel, player.currLevel);
		Assert.Equal(1000000 - 37000, KGameState.Coin);
		Assert.Equal(150, ((KCharacterPropertyItem)KPurchasingItemManager.Instance.GetPurchasingItemByName("Player_01")).maxHP);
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
		TestGame.Restart("main");
		TestGame.Click("startButton");
		TestGame.Click("rankButton");
		KRankingListItem[] all = UnityEngine.Object.FindObjectsOfType<KRankingListWidget>().Single().GetComponentsInChildren<KRankingListItem>();
		KRankingListItem[] rows = all.Where(r => r.name != "MyRank").ToArray();
		Assert.Equal("小明", rows[4].nameLabel.text);
		Assert.Equal("5", rows[4].rankLabel.text);
		Assert.True(int.Parse(rows[3].scoreLabel.text) > 60000 && int.Parse(rows[5].scoreLabel.text) < 60000);
		Assert.Equal(new[] { "34", "35", "36" }, rows.Take(3).Select(r => r.medal.spriteName));
		Assert.Equal("5", all.Single(r => r.name == "MyRank").rankLabel.text);
	}
}
