using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The first-run family pick: from the title screen through the pick scene to the first run, and what a pick grants.</summary>
public class PickTests
{
	/// <summary>
	/// The family name is read from the pick widget's label, so the assertions follow what the
	/// player sees.
	/// </summary>
	static string Family => Program.Find("KPickCharacherWidget/nameLabel").GetComponent<UILabel>().text;

	static bool Owned(string player) => !KShop.Instance.GetPlayer(player).itemLocked;

	// the camera stands in front of the family's child
	static bool Facing(string child) => Object.FindObjectsOfType<KPlayerModel>().Single(m => m.name == child + "(Clone)").transform.position.x == Camera.main.transform.position.x;

	// a new player pressing start: the pick scene after its camera path, past its three stacked guides
	static void PickScene()
	{
		TestGame.NewSave();
		KIGameMode.Instance = null; // as on a first start, before any run
		TestGame.Start("main");
		Assert.Equal("cover01", KSoundManager.Instance.musicName);
		Assert.True(KUser.accountLogin);
		TestGame.Click("startButton");
		Assert.Equal("pickCharacher", Application.loadedLevelName);
		// The camera path has to finish before the guides are stacked, so fewer frames would count
		// fewer than three.
		Program.Frames(100);
		Assert.Equal(3, Object.FindObjectsOfType<KGameGuideWidgetB>().Length);
		for (int i = 0; i < 3; i++)
			TestGame.Click("trigger");
		Assert.Empty(Object.FindObjectsOfType<KGameGuideWidgetB>());
	}

	static void Browse(string button)
	{
		TestGame.Click(button);
		Program.Frames(30);
	}

	[Fact]
	public void ANewPlayerPicksAFamilyForTheFirstRunAndARestartSkipsThePick()
	{
		PickScene();
		// The pick opens on the second of five families, not the first.
		Assert.True(Family == "杨爸爸家" && Facing("Player_04"));
		Browse("rightButton");
		Assert.True(Family == "陆爸爸家" && Facing("Player_06"));
		// A right swipe steps the same way as the left button, so this swipe and the next press go
		// back two families.
		Program.Swipe("right");
		Program.Frames(30);
		Browse("leftButton");
		Assert.Equal("林爸爸家", Family);
		// On the first family the left button is gone rather than disabled.
		Assert.Null(Program.Find("leftButton"));
		Browse("rightButton");
		TestGame.Click("KPickCharacherWidget/button");
		Assert.Equal("确定选择杨爸爸进行游戏？", Program.Find("KSelectDialogWidget/contentLabel").GetComponent<UILabel>().text);
		TestGame.Click("okButton");
		// This family grants a pair of players and no other; the pick selects the first player of
		// the pair.
		Assert.True(Owned("Player_03") && Owned("Player_04") && !Owned("Player_13"));
		Assert.Equal("Player_03", KUser.selectPlayer);
		TestGame.Click("trigger");
		Program.Frames(30);
		Assert.Equal("level 1", Application.loadedLevelName);
		Assert.True(KUser.hasFile);

		// With a save from the first run, start asks for a confirm and stays on the title screen
		// with the daily bonus, never the pick.
		TestGame.Restart("main");
		TestGame.Click("startButton");
		TestGame.Click("confirmButton");
		Assert.Equal("main", Application.loadedLevelName);
		Assert.Single(Object.FindObjectsOfType<KDailyBonusWidget>());
	}

	[Fact]
	public void TheCaoFamilyBringsCaoMeimeiAndACancelledPickGrantsNothing()
	{
		PickScene();
		for (int i = 0; i < 3; i++)
			Browse("rightButton");
		Assert.Equal("曹爸爸家", Family);
		// On the last family the right button is gone.
		Assert.Null(Program.Find("rightButton"));
		TestGame.Click("KPickCharacherWidget/button");
		TestGame.Click("cancelButton");
		// Cancelling the dialog leaves every player of the family locked.
		Assert.False(Owned("Player_11"));
		TestGame.Click("KPickCharacherWidget/button");
		TestGame.Click("okButton");
		Assert.True(Owned("Player_11") && Owned("Player_12") && Owned("Player_13"));
		Assert.Equal("Player_11", KUser.selectPlayer);
	}
}
