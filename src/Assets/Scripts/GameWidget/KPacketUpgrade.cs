/// <summary>An upgrade packet: one level of a character or a pet, or all its levels at once.</summary>
public class KPacketUpgrade {
    /// <summary>
    /// PetFull is what KPetDetailWidget sends to buy every remaining level at once.
    /// </summary>
    public enum UpgradeType {
        Player,
        PlayerFull,
        Pet,
        PetFull
    }
}
