/*
 * Holds the active game mode behind KIGameMode and forwards Unity's Update and FixedUpdate to it,
 * through a static Instance set in Awake.
 */
using UnityEngine;

public class KGameModeManager : MonoBehaviour
{
    public enum GameMode
    {
        Relay,
    }
    public static KGameModeManager Instance;
    private KIGameMode kIGameMode;
    private KGameModeRelay kGameModeRelay;

    private void Awake()
    {
        Instance = this;
        kGameModeRelay = new KGameModeRelay();
        // Relay is picked as the default here so the forwarding calls have a target before
        // StartMode runs.
        kIGameMode = kGameModeRelay;
    }

    public void StartMode(GameMode gameMode)
    {
        switch (gameMode)
        {
            case GameMode.Relay:
                kIGameMode = kGameModeRelay;
                break;
        }
        kIGameMode.startMode();
    }

    void FixedUpdate()
    {
        kIGameMode.FixedUpdate();
    }
    // Update is called once per frame
    void Update()
    {
        kIGameMode.Update();
    }
}
