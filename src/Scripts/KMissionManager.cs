using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The missions of Configs/missions (a line each, see KMission.FromString, then the kind that counts it): daily ones start again each day, soccer ones count the balls picked up in runs and let the player named by their bonus icon be unlocked with coins.
/// </summary>
public class KMissionManager : MonoBehaviour
{
	public const string dailyCategory = "daily";
	public const string achievementCategory = "achievement";
	public const string soccerCategory = "Soccer";

	public static KMissionManager Instance;

	List<KMission> _missions = new List<KMission>();
	List<string> _kinds = new List<string>();
	int _gameState;
	public List<KMission> missions { get { return _missions; } }

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		// The day is stored only after every line is read, so each daily mission resets once per
		// new day.
		bool newDay = KGameState.GetDateTime("ms_day") != DateTime.Now.Date;
		TextAsset file = Resources.Load("Configs/missions") as TextAsset;
		foreach (string line in file.text.Split('\n')) {
			// Lines are trimmed, which also drops a trailing '\r'.
			if (line.Trim().Length == 0) continue;
			KMission mission = new GameObject().AddComponent<KMission>();
			mission.transform.parent = transform;
			mission.FromString(line.Trim());
			// Load comes before Reset, so a new day's reset overwrites the saved progress.
			mission.Load();
			if (newDay && mission.category == dailyCategory) {
				mission.Reset();
			}
			_missions.Add(mission);
			// _kinds runs parallel to _missions by index. Field 10 is the kind; a line with fewer
			// than 11 fields throws.
			_kinds.Add(line.Trim().Split(',')[10]);
		}
		KGameState.SetDateTime("ms_day", DateTime.Now.Date);
	}

	void OnEnable()
	{
		KItemScoreItem.SoccerCollectEvent += CollectSoccer;
		KGameManager.StateChangedEvent += GameStateChanged;
	}

	void OnDisable()
	{
		KItemScoreItem.SoccerCollectEvent -= CollectSoccer;
		KGameManager.StateChangedEvent -= GameStateChanged;
	}

	/// <summary>A run that ends (not one left from the pause) counts with what it paid: the run, its distance, coins, stars and start sprints.</summary>
	void GameStateChanged(int state)
	{
		// _gameState remembers the last state, so a repeated Finished event is counted once.
		if (state == (int)KGameManager.State.Finished && _gameState != state) {
			KGameManager gm = KGameManager.Instance;
			Count("run", 1);
			Count("distance", gm.gameDist);
			Count("coin", gm.gameCoin);
			Count("star", gm.ReadOjbectNum(KGameManager.starKey));
			Count("startSprint", gm.ReadOjbectNum(KGameManager.startSprintKey));
		}
		_gameState = state;
	}

	/// <summary>Counts value towards each mission of the kind.</summary>
	public void Count(string kind, int value)
	{
		for (int i = 0; i < _missions.Count; i++) {
			if (_kinds[i] == kind) {
				// Added through currValue, which caps the value and saves it.
				_missions[i].currValue += value;
			}
		}
	}

	void CollectSoccer()
	{
		bool allDone = true;
		foreach (KMission mission in _missions) {
			if (mission.category == soccerCategory) {
				mission.currValue++;
				// Every soccer mission counts each ball. SockersGot becomes true only when all of
				// them are done, and also when there are none.
				allDone &= mission.done;
			}
		}
		KNGUIConfigs.SockersGot = allDone;
	}

	/// <summary>A reward is paid: after a main quest the main screen guides to the next one.</summary>
	public void CompleteReward(KMission mission)
	{
		if (mission.category == achievementCategory) {
			KNGUIConfigs.MainQuestStep = 1;
		}
	}

	#region Queries

	public bool HasDailyUnReward()
	{
		return HasUnReward(dailyCategory);
	}

	public bool HasAchievementUnReward()
	{
		return HasUnReward(achievementCategory);
	}

	bool HasUnReward(string category)
	{
		return _missions.Exists(m => m.category == category && m.done && !m.rewarded);
	}

	public int soccerAcquiredNum {
		get {
			int num = 0;
			foreach (KMission mission in _missions) {
				if (mission.category == soccerCategory) {
					// The highest progress among the soccer missions, or 0 if there are none.
					num = Mathf.Max(num, mission.currValue);
				}
			}
			return num;
		}
	}

	/// <summary>The player's soccer mission is done, so coins unlock the player.</summary>
	public bool CanBeUnlockByCoinForPlayer(string playerName)
	{
		return _missions.Exists(m => m.category == soccerCategory && m.bonusIconName == playerName && m.done);
	}

	/// <summary>The balls counted so far towards the player's soccer mission.</summary>
	public int currentNumForPlayerUnlock(string playerName)
	{
		KMission mission = _missions.Find(m => m.category == soccerCategory && m.bonusIconName == playerName);
		return mission != null ? mission.currValue : 0;
	}

	#endregion
}
