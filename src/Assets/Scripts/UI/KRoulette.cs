/// <summary>
/// The fortune wheel: the first spin is free.
/// </summary>
public class KRoulette
{
  public static readonly KRoulette Instance = new KRoulette();
  
  public bool isFirst{
    get{
      // The spin stays free until bit 0 of "roulette" is set.
      return !KGameState.GetBit("roulette", 0);
    }
  }
}
