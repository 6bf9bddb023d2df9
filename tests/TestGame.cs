using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts a scene as the host does, on a clean scene and clock.</summary>
public static class TestGame
{
	/// <summary>Tests save into a folder of their own, never the player's save.</summary>
	[System.Runtime.CompilerServices.ModuleInitializer]
	internal static void UseTempSave()
	{
		// The folder is named by process id, so separate test runs never share a save.
		string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "baba2-tests-" + System.Environment.ProcessId);
		System.Environment.SetEnvironmentVariable("GAME_DATA_PATH", dir);
	}

	/// <summary>Forgets the save, as on a first start.</summary>
	public static void NewSave()
	{
		PlayerLoop.Reset();
		string dir = Application.persistentDataPath;
		System.IO.Directory.Delete(dir, true);
		ForgetLoadedSave();
		KUser.accountLogin = false;
	}

	static void ForgetLoadedSave()
	{
		// Clears the profiles held in memory so the next start reads the save from disk. If the
		// field is renamed, GetField returns null and this line throws.
		typeof(KGameState).GetField("g_persistentProfiles", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
	}

	/// <summary>Quits and starts the scene again on the same save, as a player restarting the game.</summary>
	public static void Restart(string scene)
	{
		Program.Quit();
		ForgetLoadedSave();
		KUser.accountLogin = false;
		Start(scene);
	}

	/// <summary>Clicks an active object by (the end of) its path, as the host does.</summary>
	public static void Click(string path)
	{
		// Fails the test unless the host answers "clicked", as with an inactive or absent object.
		Xunit.Assert.StartsWith("clicked", Program.Command("click " + path));
	}

	public static void Start(string scene)
	{
		if (KIGameMode.Instance != null)
			KIGameMode.Instance.setEnable(false); // a new start has no run, nor its handlers
		KIGameMode.Instance = null;
		PlayerLoop.Reset();
		Scenes.Register();
		PlayerLoop.LoadLevelNow(scene);
		// Two frames let the new scene run before the first click or assert.
		Program.Frames(2);
	}
}
