/// <summary>A reward packet: which reward the player takes.</summary>
public class KPacketReward
{
    public enum RewardType
    {
        DaySign
    }
}
