// Stand-in for the platform SDK behind the game's KPlatform (online parameters, share, review, feedback, web views, analytics events, ads, SMS billing): online parameters come from a settings file, every other request is only logged, and a payment is unpaid unless a test sets `paid`.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class PlatformSDK
{
	/// <summary>The online parameters: key=value lines of the file named by PLATFORM_SETTINGS, else of stubs/Unity/platform.settings above the working or program folder.</summary>
	public static readonly Dictionary<string, string> settings = ReadSettings();
	/// <summary>What the game asked of the SDK, in order.</summary>
	public static readonly List<string> requests = new List<string>();
	/// <summary>Whether a real-money payment goes through: only tests set it.</summary>
	public static bool paid;

	public static string GetOnlineParameter(string key, string defaultValue)
	{
		return settings.TryGetValue(key, out string value) ? value : defaultValue;
	}

	/// <summary>The game server's address, from the setting available_url ("" when none: no server reachable).</summary>
	public static string GetAvailableUrl()
	{
		return GetOnlineParameter("available_url", string.Empty);
	}

	public static void SetSmsEnabled(bool enabled)
	{
		Request("sms billing " + (enabled ? "on" : "off"));
	}

	public static bool Pay(string item, float price)
	{
		Request("pay " + item + " " + price + (paid ? ": paid" : ": unpaid"));
		return paid;
	}

	public static void Request(string what)
	{
		requests.Add(what);
		Debug.Log("[platform] " + what);
	}

	static Dictionary<string, string> ReadSettings()
	{
		string file = Environment.GetEnvironmentVariable("PLATFORM_SETTINGS") ?? Resources.FindAbove("stubs/Unity/platform.settings");
		Dictionary<string, string> result = new Dictionary<string, string>();
		if (file != null && File.Exists(file))
			foreach (string line in File.ReadAllLines(file))
			{
				int eq = line.IndexOf('=');
				if (eq > 0 && !line.StartsWith("#")) result[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
			}
		return result;
	}
}
