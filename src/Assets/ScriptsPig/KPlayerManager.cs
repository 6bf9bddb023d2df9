/*
 * Indexes player prefabs and player models loaded from Resources by player name, keeping one
 * PlayerParams entry per name, and spawns or reactivates player instances from them. It also holds
 * fixed name lists and hard-coded father and child pairings. Instance is set in Awake, but name
 * lookups return null or false until Start has loaded the resources.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class KPlayerManager : MonoBehaviour
{
	private class PlayerParams
	{
		public KPlayer playerObj;

		public KPlayer playerPrefab;

		public KPlayerModel playerModel;

		/// <summary>
		/// Reuses an existing instance by reactivating it and instantiates the prefab only the
		/// first time. Returns null when there is neither an instance nor a prefab.
		/// </summary>
		public KPlayer SpawnPlayer()
		{
			if (playerObj)
			{
				playerObj.gameObject.SetActive(true);
			}
			else if (playerPrefab)
			{
				playerObj = UnityEngine.Object.Instantiate(playerPrefab);
			}
			return playerObj;
		}

		/// <summary>
		/// Deactivates the instance and keeps it for reuse. Returns false when nothing has been
		/// spawned.
		/// </summary>
		public bool DespawnPlayer()
		{
			if (playerObj)
			{
				playerObj.gameObject.SetActive(false);
				return true;
			}
			return false;
		}
	}

	public static KPlayerManager Instance;

	private static Dictionary<string, int> db;

	private static Dictionary<string, int> dd;

	private Dictionary<string, PlayerParams> _playerParamsDictionary = new Dictionary<string, PlayerParams>();

	private string[] fatherNames = new string[7]
	{
		"Player_01",
		"Player_03",
		"Player_05",
		"Player_07",
		"Player_09",
		"Player_10",
		"Player_11"
	};

	private string[] childNames = new string[6]
	{
		"Player_02",
		"Player_04",
		"Player_06",
		"Player_08",
		"Player_12",
		"Player_13"
	};

	/// <summary>
	/// The fatherNames entries followed by the childNames entries.
	/// </summary>
	private string[] allPlayerNames = new string[13]
	{
		"Player_01",
		"Player_03",
		"Player_05",
		"Player_07",
		"Player_09",
		"Player_10",
		"Player_11",
		"Player_02",
		"Player_04",
		"Player_06",
		"Player_08",
		"Player_12",
		"Player_13"
	};

	/// <summary>
	/// Ordered as child-then-father pairs. The first four pairs match GetFatherNameByChildName, but
	/// Player_12 and Player_11 have no mapping there.
	/// </summary>
	private string[] familyNames = new string[10]
	{
		"Player_02",
		"Player_01",
		"Player_04",
		"Player_03",
		"Player_06",
		"Player_05",
		"Player_08",
		"Player_07",
		"Player_12",
		"Player_11"
	};

	public GameObject GetPlayerModel(string playerName)
	{
		PlayerParams value;
		if (_playerParamsDictionary.TryGetValue(playerName, out value))
		{
			return value.playerModel.gameObject;
		}
		return null;
	}

	public string[] GetFatherNames()
	{
		return fatherNames;
	}

	public string GetAFatherName()
	{
		return fatherNames[UnityEngine.Random.Range(0, fatherNames.Length)];
	}

	public string[] GetChildNames()
	{
		return childNames;
	}

	public string GetAChildName()
	{
		return childNames[UnityEngine.Random.Range(0, childNames.Length)];
	}

	public string[] getAllPlayerNames(bool clone = true)
	{
		// With clone true the caller gets a copy it may change. The other getters return the
		// internal arrays themselves.
		if (clone)
		{
			return (string[])allPlayerNames.Clone();
		}
		return allPlayerNames;
	}

	public string GetChiclNameByFatherName(string fatherName)
	{
		// Only four fathers have a child mapped; any other name returns null.
		if (!(fatherName == "Player_01"))
		{
			if (fatherName == "Player_03")
			{
				return "Player_04";
			}
			if (fatherName == "Player_05")
			{
				return "Player_06";
			}
			if (fatherName == "Player_07")
			{
				return "Player_08";
			}
			return null;
		}
		return "Player_02";
	}

	public string GetFatherNameByChildName(string childName)
	{
		if (!(childName == "Player_02"))
		{
			if (!(childName == "Player_04"))
			{
				if (!(childName == "Player_06"))
				{
					if (!(childName == "Player_08"))
					{
						return null;
					}
					return "Player_07";
				}
				return "Player_05";
			}
			return "Player_03";
		}
		return "Player_01";
	}

	public string[] getPickFimalyNames()
	{
		return familyNames;
	}

	public KPlayer GetPlayerPrefab(string playerName)
	{
		PlayerParams value;
		if (_playerParamsDictionary.TryGetValue(playerName, out value))
		{
			return value.playerPrefab;
		}
		return null;
	}

	public KPlayer SpawnPlayer(string playerName)
	{
		PlayerParams value;
		if (_playerParamsDictionary.TryGetValue(playerName, out value))
		{
			return value.SpawnPlayer();
		}
		return null;
	}

	public bool DespawnPlayer(string playerName)
	{
		PlayerParams value;
		if (_playerParamsDictionary.TryGetValue(playerName, out value))
		{
			return value.DespawnPlayer();
		}
		return false;
	}

	private void LoadAll()
	{
		// Prefabs are loaded first, and models then merge into the same per-name entries, so a
		// prefab and a model with the same name share one entry.
		LoadAtPath("Prefabs/Players");
		LoadModels("Prefabs/PlayerModels");
	}

	private void LoadAtPath(string path)
	{
		KPlayer[] array = Resources.LoadAll<KPlayer>(path);
		foreach (KPlayer kPlayer in array)
		{
			// A later prefab with the same name replaces the earlier one in that entry.
			if (_playerParamsDictionary.TryGetValue(kPlayer.playerName.ToString(), out PlayerParams value))
			{
				value.playerPrefab = kPlayer;
				continue;
			}
			value = new PlayerParams();
			value.playerPrefab = kPlayer;
			_playerParamsDictionary.Add(kPlayer.playerName.ToString(), value);
		}
	}

	private void LoadModels(string path)
	{
		KPlayerModel[] array = Resources.LoadAll<KPlayerModel>(path);
		foreach (KPlayerModel kPlayerModel in array)
		{
			if (_playerParamsDictionary.TryGetValue(kPlayerModel.playerName, out PlayerParams value))
			{
				value.playerModel = kPlayerModel;
				continue;
			}
			value = new PlayerParams();
			value.playerModel = kPlayerModel;
			_playerParamsDictionary.Add(kPlayerModel.playerName.ToString(), value);
		}
	}

	private void Awake()
	{
		Instance = this;
	}

	private void Start()
	{
		LoadAll();
	}
}
