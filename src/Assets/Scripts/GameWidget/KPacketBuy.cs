/// <summary>A buy packet: what is bought (a character, a prop or product, a level's unlock).</summary>
public class KPacketBuy {
    /// <summary>
    /// Revive is also the type KMapWidget uses to buy a level unlock.
    /// </summary>
    public enum BuyType {
        Player,
        Prop,
        Revive
    }
}
