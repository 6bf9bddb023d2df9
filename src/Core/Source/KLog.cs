using UnityEngine;

/// <summary>
/// The game's log.
/// </summary>
public static class KLog
{
	public static void Log (string message)
	{
		// Passes straight to Unity's console, with no prefix or filter.
		Debug.Log (message);
	}

	public static void LogError (string message)
	{
		Debug.LogError (message);
	}
}
