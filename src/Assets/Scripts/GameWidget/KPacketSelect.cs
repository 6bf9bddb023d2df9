/// <summary>A select packet: the character or the pet chosen for the runs.</summary>
public class KPacketSelect {
    /// <summary>
    /// Player is sent when a run is started from the level map.
    /// </summary>
    public enum SelectType {
        Player,
        Pet
    }
}
