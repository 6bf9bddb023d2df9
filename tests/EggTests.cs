/*
 * Drives the blind-egg screen through UI clicks and checks gems, unlocked pets and the chosen pet.
 * The first test takes the free draw, sees a 30-gem draw refused at 20 gems and then bought at 50,
 * and chooses the first pet drawn. The second unlocks every pet but one, backdates the free timer,
 * reaches the egg from a locked pet's handbook entry, and checks that once every pet is owned a
 * draw is refused without charge.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The blind egg (盲猜): a pet not owned yet, free once an interval, else for gems; and the buttons that open it.</summary>
public class EggTests
{
	static string Label(string path) => Program.Find(path).GetComponent<UILabel>().text;

	/// <summary>
	/// Matches the name shown in the dialog to a shop pet; Single throws when no pet or more than
	/// one has that display name, so an unknown name fails the test here.
	/// </summary>
	static KShopPet Got(string displayName) => KShop.Instance.GetPets().Single(p => p.itemDisplayName == displayName);

	[Fact]
	public void TheFirstDrawIsFreeThenOneCostsItsGemsAndEachGivesANewPetThatCanBeChosen()
	{
		ShopTests.MainScreen(0);
		KGameState.Stone = 20;
		TestGame.Click("petButton");
		TestGame.Click("stakeButton");
		Assert.Equal("免费", Label("KBottomWidget/priceLabel"));
		TestGame.Click("buyButton");
		KShopPet first = Got(Label("KItemDialogWidget/bg/bg/nameLabel1"));
		Assert.False(first.itemLocked);
		Assert.Equal(20, KGameState.Stone);
		TestGame.Click("okButton");

		Assert.Equal("30", Label("KBottomWidget/priceLabel"));
		TestGame.Click("buyButton");
		Assert.Null(Program.Find("KItemDialogWidget"));
		// At 20 gems against a price of 30, no dialog opens, nothing is unlocked and nothing is
		// charged.
		Assert.Equal((1, 20), (KShop.Instance.GetPets().Count(p => !p.itemLocked), KGameState.Stone));
		KGameState.Stone = 50;
		TestGame.Click("buyButton");
		Assert.NotEqual(first, Got(Label("KItemDialogWidget/bg/bg/nameLabel1")));
		// 50 gems minus the 30-gem price leaves 20, and a second pet is now unlocked.
		Assert.Equal((2, 20), (KShop.Instance.GetPets().Count(p => !p.itemLocked), KGameState.Stone));
		TestGame.Click("okButton");

		TestGame.Click("returnButton");
		TestGame.Click("petButton");
		Assert.Equal(2, Object.FindObjectsOfType<KPetItem>().Length);
		TestGame.Click("UIRoot/KPetWidget/grid/KPetItem/" + first.id);
		TestGame.Click("returnButton");
		Assert.Equal(first.itemName, KUser.selectPet);
	}

	[Fact]
	public void ALockedPetsDetailOpensItFreeAgainAfterTheIntervalAndWithEveryPetOwnedItSaysSo()
	{
		ShopTests.MainScreen(0);
		KShopPet[] pets = KShop.Instance.GetPets();
		// Leaves pets[0] as the only locked pet, so the free draw can only give that one, as the
		// assertion after the buy expects.
		foreach (KShopPet pet in pets.Skip(1))
			pet.Buy(1);
		// Moves the free timer 21600 seconds into the past, which the next price check expects to
		// be enough to make the draw free again.
		KEggWidget.freeTime = System.DateTime.Now.AddSeconds(-21600);
		TestGame.Click("petButton");
		TestGame.Click("handbookButton");
		TestGame.Click("KPetHandbookItem/0");
		TestGame.Click("redButton");
		Assert.Equal("免费", Label("KBottomWidget/priceLabel"));
		TestGame.Click("buyButton");
		Assert.False(pets[0].itemLocked);
		TestGame.Click("okButton");
		KGameState.Stone = 30;
		TestGame.Click("buyButton");
		Assert.Equal("你已经拥有全部宠物", Label("KDialogWidget/contentLabel"));
		Assert.Equal(30, KGameState.Stone);

		TestGame.Click("okButton");
		TestGame.Click("returnButton");
		TestGame.Click("characterButton");
		TestGame.Click("LEFT/petButton");
		Assert.NotNull(Object.FindObjectOfType<KEggWidget>());
	}
}
