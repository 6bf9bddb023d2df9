using UnityEngine;

/// <summary>
/// The host's part of the engine: builds each scene's root objects from the game's own classes.
/// </summary>
public static class Scenes
{
	public const string First = "loading";

	public static void Register()
	{
		PlayerLoop.RegisterScene("loading", () => UIRoot<kLoadingController>());
	}

	static T UIRoot<T>() where T : Component
	{
		return new GameObject("UIRoot").AddComponent<T>();
	}
}
