/*
 * Wraps one shared KProfiles object holding persisted data: coin and stone counts, an id and typed
 * key/value entries. A KGameState component's OnEnable loads it and its OnDisable saves it, and
 * Save writes only when the profile reports changes. While nothing is loaded, the key accessors
 * return 0, an empty string, MinValue or the given default and skip writes, but Coin, Stone and
 * UID reach the profile directly and need it loaded first.
 */
using UnityEngine;
using System.IO;
using System;

public class KGameState : MonoBehaviour
{
	private static KProfiles g_persistentProfiles;
	
	#region Coin

	public static int Coin {
		get {
			return g_persistentProfiles.coin;
		}
		set {
			g_persistentProfiles.coin = value;
		}
	}

	#endregion

	#region star

	public static int Stone {
		get {
			return g_persistentProfiles.stone;
		}
		set {
			g_persistentProfiles.stone = value;
		}
	}

	#endregion

	public static string UID {
		get {
			return g_persistentProfiles.profilesUdid;
		}
		set {
			g_persistentProfiles.profilesUdid = value;
		}
	}

	public static bool HasKey (string key)
	{
		if (g_persistentProfiles != null)
			return g_persistentProfiles.HasKey (key);
		
		return false;
	}

	public static void DeleteKey (string key)
	{
		if (g_persistentProfiles != null)
			g_persistentProfiles.DeleteKey (key);
	}

	/// <summary>
	/// The first failure is logged and ends the loop, so any later files stay.
	/// </summary>
	private static void DeleteFiles (string path)
	{
		try {
			string[] aFiles = Directory.GetFiles (path);
			for (int i = 0; i < aFiles.Length; i++) {
				File.Delete (Path.Combine (path, aFiles [i]));
			}
		} catch (Exception e) {
			KLog.LogError ("Failed to delete all files: " + e.Message);
		}
	}

	public static int GetInt (string key)
	{
		if (g_persistentProfiles != null) {
			return g_persistentProfiles.GetInt (key);
		}

		return 0;
	}

	public static int GetInt (string key, int defaultValue)
	{
		if (g_persistentProfiles != null) {
			return g_persistentProfiles.GetInt (key, defaultValue);
		}
		
		return defaultValue;
	}

	public static void SetInt (string key, int value)
	{
		if (g_persistentProfiles != null)
			g_persistentProfiles.SetInt (key, value);
	}

	public static float GetFloat (string key)
	{
		if (g_persistentProfiles != null) {
			return g_persistentProfiles.GetFloat (key);
		}
		
		return 0;
	}

	/// <summary>
	/// Gets the float.
	/// </summary>
	/// <returns>
	/// The float.
	/// </returns>
	/// <param name='key'>
	/// Key.
	/// </param>
	/// <param name='defalutValue'>
	/// Value.
	/// </param>
	public static float GetFloat (string key, float defalutValue)
	{
		if (g_persistentProfiles != null) {
			return g_persistentProfiles.GetFloat (key, defalutValue);
		}
		
		return defalutValue;
	}

	public static void SetFloat (string key, float value)
	{
		if (g_persistentProfiles != null)
			g_persistentProfiles.SetFloat (key, value);
	}

	public static string GetString (string key)
	{
		if (g_persistentProfiles != null) {
			return g_persistentProfiles.GetString (key);
		}
		
		return string.Empty;
	}

	public static string GetString (string key, string defaultValue)
	{
		if (g_persistentProfiles != null) {
			return g_persistentProfiles.GetString (key, defaultValue);
		}
		
		return defaultValue;
	}

	/// <summary>
	/// A null value is stored as an empty string.
	/// </summary>
	public static void SetString (string key, string value)
	{
		if (g_persistentProfiles != null) {
			if (string.IsNullOrEmpty (value)) {
				g_persistentProfiles.SetString (key, string.Empty);
			} else {
				g_persistentProfiles.SetString (key, value);
			}
		}
	}

	/// <summary>
	/// Stored as the tick count written by SetDateTime; Kind isn't kept, so values come back
	/// Unspecified.
	/// </summary>
	public static DateTime GetDateTime (string key)
	{
		if (g_persistentProfiles != null) {
			long value = g_persistentProfiles.GetLong (key);
			return new DateTime (value);
		}
		
		return DateTime.MinValue;
	}

	public static void SetDateTime (string key, DateTime value)
	{
		if (g_persistentProfiles != null)
			g_persistentProfiles.SetLong (key, value.Ticks);
	}

	/// <summary>
	/// Up to 64 flags share one long per group: index 3 tests mask 8. C# masks a long shift count
	/// to 0..63, so index 64 aliases index 0.
	/// </summary>
	public static bool GetBit (string group, int index)
	{
		long bitGroup = GetBitGroup (group);
		return ((bitGroup & (1l << index)) != 0);
	}

	/// <summary>
	/// Read-modify-write of the whole group, so each call stores all 64 bits again.
	/// </summary>
	public static void SetBit (string group, int index, bool value)
	{
		long bitGroup = GetBitGroup (group);
		bitGroup = value ? bitGroup | (1l << index) : bitGroup & ~(1l << index);
		SetBitGroup (group, bitGroup);
	}

	public static long GetBitGroup (string group)
	{
		if (g_persistentProfiles != null) {
			return g_persistentProfiles.GetLong (group);
		}
		
		return 0;
	}

	public static void SetBitGroup (string group, long bitGroup)
	{
		if (g_persistentProfiles != null)
			g_persistentProfiles.SetLong (group, bitGroup);
	}

	/// <summary>
	/// Saves pending changes, drops the cached profile, reloads it through KProfiles.Load and saves
	/// again; that last Save writes only if the reloaded profile reports modifications.
	/// </summary>
	public static void Synchronise ()
	{
		// Store any new timestamps
		Save ();
		
		// Load the latest data
		g_persistentProfiles = null;
		Load ();
		
		// Save the latest data
		Save ();
	}

	/// <summary>
	/// Does nothing when a profile is already loaded; a null result from KProfiles.Load is replaced
	/// by a new empty profile.
	/// </summary>
	private static void Load ()
	{
		if (g_persistentProfiles == null) {
			KProfiles profiles = KProfiles.Load ();
			if (profiles == null) {
				profiles = new KProfiles ();
			}
			g_persistentProfiles = profiles;
		}
	}

	public static void Save ()
	{
		if (g_persistentProfiles != null && g_persistentProfiles.modified) {
			g_persistentProfiles.Save ();
		}
	}

	private void OnEnable ()
	{
		Load ();
	}

	private void OnDisable ()
	{
		Save ();
	}
}
