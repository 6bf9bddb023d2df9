// Stand-in for the game's server behind KUINetwork/KNetPacket and KLeaderboard: it accepts every packet the game sends (kept in order in `packets`) and serves the ladder's other players from stubs/Unity/GameServer.txt and the login's notice from stubs/Unity/GameNotice.txt.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public static class GameServer
{
	/// <summary>What the game sent, in order.</summary>
	public static readonly List<string> packets = new List<string>();
	static List<(string name, int score, int avatar)> _ranking;

	public static bool Send(string packet)
	{
		packets.Add(packet);
		Debug.Log("[server] " + packet);
		return true;
	}

	/// <summary>The other players on the ladder: name, best score this month, avatar (a character's id).</summary>
	public static List<(string name, int score, int avatar)> Ranking()
	{
		return _ranking ?? (_ranking = ReadRanking());
	}

	static List<(string name, int score, int avatar)> ReadRanking()
	{
		return Lines("GameServer.txt").Select(l => l.Split(' ')).Select(w => (w[0], int.Parse(w[1]), int.Parse(w[2]))).ToList();
	}

	/// <summary>The notice sent with the login: its date and its text.</summary>
	public static (DateTime date, string text) Notice()
	{
		string[] lines = Lines("GameNotice.txt");
		return (DateTime.Parse(lines[0]), lines[1]);
	}

	static string[] Lines(string name)
	{
		string file = Resources.FindAbove("stubs/Unity/" + name, Resources.root ?? ".");
		return File.ReadAllLines(file).Where(l => l.Trim().Length > 0 && !l.StartsWith("#")).ToArray();
	}
}
