using UnityEngine;
using Xunit;

/// <summary>The loading scene between the item shop's start and the level chosen on the map.</summary>
public class LoadingTests
{
	[Fact]
	public void TheItemShopsStartShowsTheLoadingProgressThenTheLevelChosenOnTheMap()
	{
		ShopTests.MainScreen(30000);
		TestGame.Click("KBottomWidget/startButton");
		TestGame.Click("lock/level 2");
		TestGame.Click("KBottomWidget/startButton");
		TestGame.Click("KBottomWidget/startButton");
		// At 58 frames the label shows 50%; 15 more and level 2, unlocked on the map, has loaded.
		Program.Frames(58);
		Assert.Equal("正在加载...50%", Program.Find("KLoadingWidget/label").GetComponent<UILabel>().text);
		Program.Frames(15);
		Assert.Equal("level 2", Application.loadedLevelName);
	}
}
