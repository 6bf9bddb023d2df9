/*
 * Walks through the pet list, pet detail and handbook screens by clicking named UI paths,
 * comparing labels, active markers and alpha values with the shop's pet data. PetList sets up
 * every test. It makes a fresh save with product 3 bought, Pet_04 and Pet_09 owned and Player_03
 * with Pet_04 selected, then opens the main widget and clicks its pet button. Selected finds a
 * list row by its shown name and reads its selected marker. Single fails if that name appears on
 * no row or on more than one.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The pet screens from the main screen: the list and its selection, a pet's detail and upgrade, the handbook.</summary>
public class PetTests
{
	static KShopPet Pet(string name) => KShop.Instance.GetPet(name);

	static string Label(string path) => Program.Find(path).GetComponent<UILabel>().text;

	// a player with Player_03 who owns two pets, Pet_04 selected, on the pet list
	static void PetList()
	{
		TestGame.NewSave();
		TestGame.Start("main");
		KShop.Instance.BuyProductByID(3, 1);
		KUser.selectPlayer = "Player_03";
		Pet("Pet_04").Buy(1);
		Pet("Pet_09").Buy(1);
		KUser.selectPet = "Pet_04";
		KNGUIUtils.Instance.JumpToMain("KMainWidget");
		// Two frames let the main widget come up before its pet button is clicked.
		Program.Frames(2);
		TestGame.Click("petButton");
	}

	static bool Selected(string displayName) => Object.FindObjectsOfType<KPetItem>().Single(i => i.nameLabel.text == displayName).selectedButton.activeSelf;

	[Fact]
	public void TheListShowsTheOwnedPetsAndKeepsANewChoiceAfterARestart()
	{
		PetList();
		Assert.Equal(2, Object.FindObjectsOfType<KPetItem>().Length);
		Assert.True(Selected("小兔") && !Selected("足球"));
		// The row's path ends in the pet's id, so clicking it selects Pet_09.
		TestGame.Click("UIRoot/KPetWidget/grid/KPetItem/" + Pet("Pet_09").id);
		TestGame.Click("returnButton");
		Assert.NotNull(Object.FindObjectOfType<KMainWidget>());

		// The choice is checked again after a restart, so it must come from stored state.
		TestGame.Restart("main");
		KNGUIUtils.Instance.JumpToMain("KMainWidget");
		Program.Frames(2);
		TestGame.Click("petButton");
		Assert.True(Selected("足球") && !Selected("小兔"));
	}

	[Fact]
	public void AnUpgradeRaisesTheLevelForItsPriceUntilTheMaxWhereItIsGone()
	{
		PetList();
		KShopPet pet = Pet("Pet_09");
		// At level 4 with 80 stones there is exactly one upgrade's price: afterwards the stones
		// are 0 and the pet is at level 5, the maximum.
		pet.currLevel = 4;
		KGameState.Stone = 80;
		TestGame.Click("KPetItem/" + pet.id);
		Assert.Equal("LV.4", Label("KPetDetailWidget/currLLabel"));
		Assert.Equal(pet.levelInfos[3].levelDescription, Label("currLAbiLabel"));
		Assert.Equal(pet.levelInfos[4].levelDescription, Label("nextLAbiLabel"));
		Assert.Equal("80", Label("B/priceLabel"));
		Assert.Equal("一键满级", Label("redButtonLabel"));
		// With only 80 stones, the one-tap max button leaves the level at 4.
		TestGame.Click("redButton");
		Assert.Equal(4, pet.currLevel);

		TestGame.Click("upgradeButton");
		Assert.Equal("LV.5", Label("KPetDetailWidget/currLLabel"));
		Assert.Equal(0, KGameState.Stone);
		Assert.Equal("宠物等级MAX", Label("notGetLabel"));
		Assert.Equal(pet.levelInfos[4].levelDescription, Label("notGetAbiDisLabel"));
		Assert.Null(Program.Find("upgradeButton"));
		Assert.Null(Program.Find("redButton"));
	}

	[Fact]
	public void TheHandbookShowsEveryPetWithTheLockedOnesDimmedAndOpensTheirDetail()
	{
		PetList();
		TestGame.Click("handbookButton");
		KShopPet[] pets = KShop.Instance.GetPets();
		for (int i = 0; i < pets.Length; i++) {
			GameObject cell = Program.Find("KPetHandbookItem/" + i);
			Assert.Equal(pets[i].itemLocked, cell.transform.Find("bg1").gameObject.activeSelf);
			Assert.Equal(pets[i].itemLocked ? 0.5f : 1f, cell.GetComponentInChildren<KNGUILabel>().label.alpha);
		}
		// No cell exists past the last pet index.
		Assert.Null(Program.Find("KPetHandbookItem/" + pets.Length));

		// FindIndex returns -1 if every pet is owned, so the click below needs at least one locked
		// pet.
		int locked = System.Array.FindIndex(pets, p => p.itemLocked);
		TestGame.Click("KPetHandbookItem/" + locked);
		Assert.Equal(pets[locked].itemDisplayName, Label("KPetDetailWidget/nameLabel"));
		Assert.Equal("未获取", Label("notGetLabel"));
		Assert.Equal(pets[locked].levelInfos[0].levelDescription, Label("notGetAbiDisLabel"));
		Assert.Equal("获取宠物", Label("redButtonLabel"));
		Assert.Null(Program.Find("upgradeButton"));
	}
}
