/*
 * Keeps the map's level list and the name of the level chosen to play, which is stored in
 * KGameState under "level_load". StartLevel opens the "loading" scene, whose widget then loads
 * loadLevelName.
 */
using UnityEngine;

/// <summary>The levels of the map (Resources/Configs/KLevelManager, loaded on first use) and the one chosen to play.</summary>
public class KLevelManager : MonoBehaviour {
    private static KLevelManager _instance;

    public KLevel[] levels;

    public static KLevelManager Instance {
        get {
            if (_instance == null) {
                _instance = Resources.Load<KLevelManager> ("Configs/KLevelManager");
            }
            return _instance;
        }
    }

    public string loadLevelName {
        // Until a name is saved, the first level in the list is used.
        get { return KGameState.GetString ("level_load", levels[0].levelName); }
        set { KGameState.SetString ("level_load", value); }
    }

    public KLevel loadLevel {
        // Gives null if the saved name matches no level.
        get { return System.Array.Find (levels, l => l.levelName == loadLevelName); }
    }

    public void StartLevel () {
        Application.LoadLevel ("loading");
    }
}
