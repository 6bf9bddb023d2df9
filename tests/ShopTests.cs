using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The shop and the network requests: prices in their currency, refusals, real money, upgrades, lives and the ladder.</summary>
public class ShopTests : IDisposable
{
	// what a test changed goes back as it was, for the tests that follow
	readonly List<KShopUpgradeProduct> _touched = new List<KShopUpgradeProduct>();

	public ShopTests()
	{
		PlayerLoop.Reset();
		new GameObject("state").AddComponent<KGameState>();
	}

	public void Dispose()
	{
		foreach (KShopUpgradeProduct item in _touched) {
			item.currentCount = 0;
			item.currLevel = 1;
		}
		KLife.Life = KLife.MaxLife;
		KUser.monthScore = 0;
		PlatformSDK.paid = false;
	}

	// the answer that KUINetwork gives to a request
	static bool Answer(Action request)
	{
		bool? answer = null;
		Action<bool> handler = r => answer = r;
		KUINetwork.Callback += handler;
		request();
		KUINetwork.Callback -= handler;
		return answer.Value;
	}

	KShopPlayer LockedPlayer(string name)
	{
		KShopPlayer player = KShop.Instance.GetPlayer(name);
		_touched.Add(player);
		player.currentCount = 0;
		player.currLevel = 1;
		return player;
	}

	[Fact]
	public void UnlockingTakesThePriceInItsCurrency()
	{
		KShopPlayer player = LockedPlayer("Player_05");
		KGameState.Coin = player.packPrice + 5;
		Assert.True(Answer(() => KUINetwork.Buy(KPacketBuy.BuyType.Player, player)));
		Assert.False(player.itemLocked);
		Assert.Equal(5, KGameState.Coin);

		KShopPet pet = KShop.Instance.GetPet("Pet_09");
		_touched.Add(pet);
		pet.currentCount = 1;
		pet.currLevel = 1;
		KGameState.Stone = pet.currLevelPrice;
		Assert.True(Answer(() => KUINetwork.Upgrade(KPacketUpgrade.UpgradeType.Pet, pet.id)));
		Assert.Equal(2, pet.currLevel);
		Assert.Equal(0, KGameState.Stone);
	}

	[Fact]
	public void WithTooFewCoinsNothingChanges()
	{
		KShopPlayer player = LockedPlayer("Player_07");
		KGameState.Coin = player.packPrice - 1;
		Assert.False(Answer(() => KUINetwork.Buy(KPacketBuy.BuyType.Player, player)));
		Assert.True(player.itemLocked);
		Assert.Equal(player.packPrice - 1, KGameState.Coin);
	}

	[Fact]
	public void RealMoneyIsUnpaidUnlessTheBillingSaysPaid()
	{
		KShopPlayer player = LockedPlayer("Player_09");
		Assert.Equal(KShopProduct.MoneyType.RMB, player.currMoneyType);
		Assert.False(Answer(() => KUINetwork.Buy(KPacketBuy.BuyType.Player, player)));
		Assert.True(player.itemLocked);
		PlatformSDK.paid = true;
		Assert.True(Answer(() => KUINetwork.Buy(KPacketBuy.BuyType.Player, player)));
		Assert.False(player.itemLocked);
	}

	[Fact]
	public void UpgradesGoUpToTheMaxLevel()
	{
		KShopPlayer player = LockedPlayer("Player_01");
		player.currentCount = 1;
		KGameState.Coin = 1000000;
		while (Answer(() => KUINetwork.Upgrade(KPacketUpgrade.UpgradeType.Player, player.id))) { }
		Assert.Equal(player.maxLevel, player.currLevel);
		Assert.Equal(1000000 - 37000, KGameState.Coin);
		Assert.Equal(player.maxLevel, KPurchasingItemManager.Instance.GetPurchasingItemByName("Player_01").currentItemLevel);
	}

	[Fact]
	public void StartingARunTakesALifeAndIsRefusedWithNone()
	{
		KLife.Life = 1;
		Assert.True(Answer(KUINetwork.GameIn));
		Assert.Equal(0, KLife.Life);
		Assert.False(Answer(KUINetwork.GameIn));
		Assert.Equal(0, KLife.Life);
	}

	[Fact]
	public void TheLadderPlacesThePlayerByScore()
	{
		KUser.monthScore = 60000;
		int index = KLeaderboard.Instance.GetMyIndex();
		Assert.Equal(4, index);
		Assert.Equal(string.Empty, KLeaderboard.Instance.ranking[index].userName);
		Assert.True(KLeaderboard.Instance.ranking[index - 1].highScore > 60000);
		KUser.monthScore = 0;
		Assert.Equal(KLeaderboard.Instance.ranking.Count - 1, KLeaderboard.Instance.GetMyIndex());
	}
}
