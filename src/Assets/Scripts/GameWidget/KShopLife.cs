using UnityEngine;

/// <summary>The life refill on the shop's life page: buying it fills the lives up to KLife.MaxLife.</summary>
public class KShopLife : KShopProduct {
    public override void Buy (int count) {
        // Count is ignored. Lives already above MaxLife are kept, not lowered.
        KLife.Life = Mathf.Max (KLife.Life, KLife.MaxLife);
    }
}
