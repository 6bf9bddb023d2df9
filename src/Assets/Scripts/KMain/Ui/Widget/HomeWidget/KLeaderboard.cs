/*
 * Builds the ladder from the game server's ranking plus the player's own entry, which carries an
 * empty name and this month's score. Both the ranking and the index lookup rebuild it on every
 * access.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>The ladder: the other players' best scores from the game server, with the player's own entry (no name) placed by this month's score.</summary>
public class KLeaderboard {
    public static readonly KLeaderboard Instance = new KLeaderboard();

    public class UserData {
        public string userName;
        public int highScore;
        public int avatarID;
    }

    //天梯每一级需要的积分
    private static readonly int[] _levelScores = { 0, 10000, 50000, 200000, 500000 };

    //玩家在天梯上的名字，在天梯对话框 KLadderDialogWidget 中取，存在存档里
    public string myName {
        get { return KGameState.GetString("ladder_name"); }
        set { KGameState.SetString("ladder_name", value); }
    }

    public int myScore {
        get { return KUser.monthScore; }
    }

    public int myLevel {
        // Counts the thresholds the score reaches: 60000 passes 0, 10000 and 50000, giving 3. Any
        // score of 0 or more gives at least 1.
        get { return _levelScores.Count(s => myScore >= s); }
    }

    public List<UserData> ranking {
        get {
            // Each read calls GameServer.Ranking() and builds a new list.
            List<UserData> list = GameServer.Ranking().Select(e => new UserData { userName = e.name, highScore = e.score, avatarID = e.avatar }).ToList();
            list.Add(new UserData { userName = string.Empty, highScore = myScore });
            // The LINQ sort is stable, so the player's entry, added last, stays after server
            // entries with the same score.
            return list.OrderByDescending(u => u.highScore).ToList();
        }
    }

    public int GetMyIndex() {
        // Rebuilds the ranking and finds the first entry with an empty name, which is how the
        // player's own entry is marked.
        return ranking.FindIndex(u => u.userName == string.Empty);
    }

    public static string GetLevelIcon(int level) {
        return "ladder" + level;
    }

    public static string GetTitleIcon(int level) {
        return "ladderTitle" + level;
    }
}
