using UnityEngine;

/// <summary>A level of the map: its scene (levelName), texts, icon, whether it is open, and the props the player can bring into it.</summary>
[System.Serializable]
public class KLevel {
    public string levelName;
    public string displayName;
    public string description;
    public string iconName;
    public bool lockedAtStart;
    public KShopProp[] bringItems;

    public bool unLocked {
        // Levels not locked at start are always open. Others open once the saved flag
        // "level_unlock_" plus levelName is 1.
        get { return !lockedAtStart || KGameState.GetInt ("level_unlock_" + levelName) == 1; }
    }

    public void UnlockLevel () {
        KGameState.SetInt ("level_unlock_" + levelName, 1);
    }
}
