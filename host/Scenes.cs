using UnityEngine;

/// <summary>
/// The host's part of the engine: builds each scene's root objects from the game's own classes.
/// </summary>
public static class Scenes
{
	public const string First = "main";

	public static void Register()
	{
		PlayerLoop.RegisterScene("loading", () => UIRoot<kLoadingController>());
		PlayerLoop.RegisterScene("main", () => { Services(); UIRoot<KNGUIController>(); });
		foreach (string level in new[] { "level 1", "level 2" })
			PlayerLoop.RegisterScene(level, () => Level(level));
		PlayerLoop.RegisterScene("pickCharacher", () => { Services(); MainCamera(); UIRoot<KPickCharacterController>().currentIndex = 1; });
	}

	/// <summary>The objects that the screens reach through their Instance, made once and kept across scenes.</summary>
	static void Services()
	{
		if (KConfig.Instance)
			return;
		Object.DontDestroyOnLoad(Object.Instantiate(Resources.Load("Prefabs/System/Services")));
	}

	/// <summary>A level: its run state, the HUD, the terrain and the game manager with its run services.</summary>
	static void Level(string name)
	{
		Services();
		foreach (string prefab in new[] { "Prefabs/System/GameTempData", "UI/KTestLevelUIController", "Levels/" + name, "Prefabs/System/GameManager" })
			Object.Instantiate(Resources.Load(prefab));
	}

	static Camera MainCamera()
	{
		Camera camera = new GameObject("Main Camera").AddComponent<Camera>();
		camera.tag = "MainCamera";
		return camera;
	}

	static T UIRoot<T>() where T : Component
	{
		return new GameObject("UIRoot").AddComponent<T>();
	}
}
