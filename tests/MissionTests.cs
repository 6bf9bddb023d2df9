/*
 * Checks how mission progress is counted, when a mission is done and how it pays out, reading
 * missions from KMissionManager by id and labels through Program.Find. Three tests open the main
 * scene from a fresh save before changing state, and one of them builds a mission component
 * straight from a comma-separated line. The daily test restarts the scene twice. The first restart
 * shows that a paid daily mission is still paid on the same day. Moving the stored day back before
 * the second restart shows that it is then reset.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>Missions counted in play and paid on the reward screen.</summary>
public class MissionTests
{
	/// <summary>
	/// List.Find returns null for an unknown id, so any member read on the result would throw.
	/// </summary>
	static KMission Mission(int id) => KMissionManager.Instance.missions.Find(m => m.id == id);

	static string Text(string path) => Program.Find(path).GetComponent<UILabel>().text;

	[Fact]
	public void TheFirstFinishedRunIsPaidOnTheRewardScreenAndTheGuideGoesOnToTheCharacter()
	{
		GiftTests.GameEnd();
		// Setting the time scale back to 1 sends the finished state again before the return click.
		KGameManager.Instance.gameTimeScale = 1; // sends the finished state again
		TestGame.Click("KBottomWidget/returnButton");
		TestGame.Click("rewardButton/hand");
		Assert.Equal(("完成1次奔跑", "1/1 完成", "x200"), (Text("grid/1/descriptionLabel"), Text("grid/1/progressLabel"), Text("grid/1/bonusLabel")));
		Assert.Equal("1/3 未完成", Text("grid/101/progressLabel"));
		// Mission 2 is not done yet, so its row has no get button.
		Assert.Null(Program.Find("grid/2/getButton"));
		int coins = KGameState.Coin;
		TestGame.Click("grid/1/getButton");
		// Claiming mission 1 adds its x200 bonus to the coin label.
		Assert.Equal((coins + 200).ToString(), Text("KTopWidget/coinLabel"));
		Assert.Null(Program.Find("grid/1/getButton"));
		TestGame.Click("returnButton");
		Assert.NotNull(Program.Find("characterTitle/hand"));
	}

	[Fact]
	public void ACharactersUpgradeAndAPetGotCountButNotAPetsUpgrade()
	{
		TestGame.NewSave();
		TestGame.Start("main");
		KGameState.Stone = 100;
		KShopPet pet = KShop.Instance.GetPet("Pet_04");
		KUINetwork.Buy(KPacketBuy.BuyType.Prop, pet);
		KUINetwork.Upgrade(KPacketUpgrade.UpgradeType.Pet, pet.id);
		// Buying the pet counts toward mission 7, while the pet's upgrade leaves mission 2 at 0;
		// the character upgrade below then completes mission 2.
		Assert.Equal((2, 0, 1), (pet.currLevel, Mission(2).currValue, Mission(7).currValue));
		KShop.Instance.BuyProductByID(4, 1);
		KGameState.Coin = 100000;
		KUINetwork.Upgrade(KPacketUpgrade.UpgradeType.Player, 4);
		Assert.True(Mission(2).done);
	}

	[Fact]
	public void AMissionLineWithAPropRewardGivesThePropWhenPaid()
	{
		TestGame.NewSave();
		TestGame.Start("main");
		KMission mission = new GameObject().AddComponent<KMission>();
		mission.FromString("8,1,achievement,使用1次省心起跑,startSprint,省心起跑x1,0,0,0,201,startSprint");
		// Setting currValue first and then rewarded pays the reward, so product 201, named in the
		// line, gains one.
		mission.currValue = 1;
		mission.rewarded = true;
		Assert.Equal(1, KShop.Instance.GetProductByID(201).currentCount);
	}

	[Fact]
	public void TheDailyMissionStartsAgainTheNextDay()
	{
		TestGame.NewSave();
		TestGame.Start("main");
		Mission(101).currValue = 3;
		Mission(101).rewarded = true;
		TestGame.Restart("main");
		Assert.True(Mission(101).rewarded);
		// Setting ms_day to yesterday makes the next start treat today as a new day.
		KGameState.SetDateTime("ms_day", DateTime.Now.Date.AddDays(-1));
		TestGame.Restart("main");
		Assert.Equal((0, false), (Mission(101).currValue, Mission(101).rewarded));
	}
}
