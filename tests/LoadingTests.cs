using System.Linq;
using UnityEngine;
using Xunit;

public class LoadingTests
{
	[Fact]
	public void TheLoadingSceneOpensTheLoadingWidget()
	{
		TestGame.Start("loading");
		KLoadingWidget widget = Object.FindObjectsOfType<KLoadingWidget>().Single();
		Assert.Equal("正在加载...", widget.GetGOById("label").GetComponent<UILabel>().text);
		Assert.Contains("KLoadingWidget", Program.Screen());
	}
}
