using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The menu scene as the host starts it: the title screen and where its start button leads.</summary>
public class MenuTests
{
	[Fact]
	public void TheTitleScreenPlaysItsMusicAndStartTakesANewPlayerToThePickScene()
	{
		TestGame.NewSave();
		TestGame.Start("main");
		Assert.NotNull(Object.FindObjectsOfType<KIndexWidget>().SingleOrDefault());
		Assert.Equal("cover01", KSoundManager.Instance.musicName);
		Assert.True(KUser.accountLogin);
		TestGame.Click("startButton");
		Assert.Equal("pickCharacher", Application.loadedLevelName);
	}
}
