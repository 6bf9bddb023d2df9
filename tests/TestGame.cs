using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts a scene as the host does, on a clean scene and clock.</summary>
public static class TestGame
{
	public static void Start(string scene)
	{
		PlayerLoop.Reset();
		Scenes.Register();
		PlayerLoop.LoadLevelNow(scene);
		Program.Frames(2);
	}
}
