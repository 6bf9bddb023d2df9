using UnityEngine;

/// <summary>A gem pack on the shop's gem page: buying it gives its stones.</summary>
public class KShopGem : KShopProduct {
    public int stone;

    public override void Buy (int count) {
        // Gives stone per pack, e.g. stone 60 and count 3 adds 180.
        KGameState.Stone += stone * count;
    }
}
