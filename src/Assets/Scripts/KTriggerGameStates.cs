using UnityEngine;

/// <summary>
/// A point on the track that marks a change of game state (KGameModeRelay.ChangeGameState takes it; nothing raises it in this version).
/// </summary>
public class KTriggerGameStates : MonoBehaviour
{
}
