using UnityEngine;
using System;

/// <summary>
/// Lives (体力): each one spent comes back after endlessLife seconds, also while the game is closed.
/// </summary>
public class KLife : MonoBehaviour {
	public static KLife Instance;

	public static int MaxLife = 5;

	/// <summary>Seconds for one life to come back (online parameter endlessLife).</summary>
	public static int endlessLife = 600;

	const string lifeKey = "life";
	const string lifeTimeKey = "life_time";

	// the clock: the wall clock at start, then advanced by the frames' real time
	static DateTime _startTime = DateTime.Now.AddSeconds(-Time.realtimeSinceStartup);
	static DateTime now { get { return _startTime.AddSeconds(Time.realtimeSinceStartup); } }

	public static int Life
	{
		get { return KGameState.GetInt(lifeKey, MaxLife); }
		set
		{
			if (value < MaxLife && Life >= MaxLife) {
				KGameState.SetDateTime(lifeTimeKey, now);
			}
			KGameState.SetInt(lifeKey, value);
		}
	}

	void Awake()
	{
		Instance = this;
	}

	void Update()
	{
		if (Life >= MaxLife) return;
		DateTime from = KGameState.GetDateTime(lifeTimeKey);
		int back = endlessLife > 0 ? (int)((now - from).TotalSeconds / endlessLife) : MaxLife;
		if (back > 0) {
			KGameState.SetDateTime(lifeTimeKey, from.AddSeconds(back * endlessLife));
			KGameState.SetInt(lifeKey, Mathf.Min(Life + back, MaxLife));
		}
	}

	/// <summary>Time until the next life comes back, mm:ss.</summary>
	public override string ToString()
	{
		TimeSpan left = Life >= MaxLife ? TimeSpan.Zero : KGameState.GetDateTime(lifeTimeKey).AddSeconds(endlessLife) - now;
		return string.Format("{0:00}:{1:00}", (int)left.TotalMinutes, left.Seconds);
	}
}
