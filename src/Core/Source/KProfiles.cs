/*
 * The save is a JSON file of the four private fields, written and read with System.Text.Json. The
 * public properties are skipped by the serializer and only raise the modified flag. Load returns
 * null when no file exists; otherwise it returns the profile with modified cleared. Save writes
 * the file and clears the flag. Other values are kept as invariant-culture strings in one
 * dictionary and parsed back by the typed getters, which return the default on a missing key or a
 * failed parse.
 */
using UnityEngine;
using System;
using System.IO;
using System.Globalization;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

/// <summary>
/// The player's save: coin, stone, uid and values by key, kept in one file under Application.persistentDataPath.
/// </summary>
public class KProfiles
{
	[JsonInclude] int _coin;
	[JsonInclude] int _stone;
	/// <summary>
	/// Each new instance gets a fresh id; on load, the file's value replaces it when present.
	/// </summary>
	[JsonInclude] string _udid = Guid.NewGuid ().ToString ("N");
	[JsonInclude] Dictionary<string, string> _values = new Dictionary<string, string> ();

	/// <summary>
	/// Starts true, so a new profile counts as unsaved until Save.
	/// </summary>
	public bool modified = true;

	static string FilePath {
		get {
			return Path.Combine (Application.persistentDataPath, "profiles.json");
		}
	}

	#region Profile

	[JsonIgnore]
	public int coin {
		get { return _coin; }
		set { _coin = value; modified = true; }
	}

	[JsonIgnore]
	public int stone {
		get { return _stone; }
		set { _stone = value; modified = true; }
	}

	[JsonIgnore]
	public string profilesUdid {
		get { return _udid; }
		set { _udid = value; modified = true; }
	}

	#endregion

	public static KProfiles Load ()
	{
		if (!File.Exists (FilePath))
			return null;

		KProfiles profiles = JsonSerializer.Deserialize<KProfiles> (File.ReadAllText (FilePath));
		// The constructor leaves modified true, so it is cleared here and a just-loaded profile
		// counts as saved.
		profiles.modified = false;
		return profiles;
	}

	public void Save ()
	{
		File.WriteAllText (FilePath, JsonSerializer.Serialize (this));
		modified = false;
	}

	#region Values

	public bool HasKey (string key)
	{
		return _values.ContainsKey (key);
	}

	public void DeleteKey (string key)
	{
		// modified is only raised when a key was actually removed.
		modified |= _values.Remove (key);
	}

	public int GetInt (string key, int defaultValue = 0)
	{
		int value;
		// Parsing uses the invariant culture, matching how SetInt writes. A stored non-number
		// returns defaultValue; for example, "abc" with a default of 5 gives 5.
		return HasKey (key) && int.TryParse (_values [key], NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
	}

	public void SetInt (string key, int value)
	{
		SetString (key, value.ToString (CultureInfo.InvariantCulture));
	}

	public float GetFloat (string key, float defaultValue = 0)
	{
		float value;
		return HasKey (key) && float.TryParse (_values [key], NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
	}

	public void SetFloat (string key, float value)
	{
		// The "R" round-trip format keeps the float's exact value when it is read back.
		SetString (key, value.ToString ("R", CultureInfo.InvariantCulture));
	}

	public long GetLong (string key)
	{
		long value;
		// Unlike the other getters, this one has no default parameter and falls back to 0.
		return HasKey (key) && long.TryParse (_values [key], NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
	}

	public void SetLong (string key, long value)
	{
		SetString (key, value.ToString (CultureInfo.InvariantCulture));
	}

	public string GetString (string key, string defaultValue = "")
	{
		return HasKey (key) ? _values [key] : defaultValue;
	}

	public void SetString (string key, string value)
	{
		// Adds or overwrites the value. Every set raises modified, even when the value is
		// unchanged.
		_values [key] = value;
		modified = true;
	}

	#endregion
}
