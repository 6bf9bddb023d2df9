using UnityEngine;
using System.Collections;

/// <summary>
/// Data a run takes over: the coin, distance and score carried into a directly switched level, and each level's difficulty stages.
/// </summary>
public class KGameTempData : MonoBehaviour
{
	#region Fields
	[System.Serializable]
	public class LevelDifficulty
	{
		public string levelName;
		public int[] distance;
		public int[] hitLoss;
	}

	public static KGameTempData Instance;

	public LevelDifficulty[] levelDifficulties;
	[HideInInspector]
	public bool directlySwitchLevel;
	[HideInInspector]
	public float coin;
	[HideInInspector]
	public float distance;
	[HideInInspector]
	public float score;
	#endregion

	void Awake()
	{
		Instance = this;
	}

	public ArrayList difficultyChangesArrayForLevel(string levelName)
	{
		ArrayList stages = new ArrayList();
		LevelDifficulty level = System.Array.Find(levelDifficulties, l => l.levelName == levelName);
		for (int i = 0; i < level.distance.Length; i++)
		{
			Hashtable stage = new Hashtable();
			stage["distance"] = level.distance[i];
			stage["hitLoss"] = level.hitLoss[i];
			stages.Add(stage);
		}
		return stages;
	}
}
