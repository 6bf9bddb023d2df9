using UnityEngine;

/// <summary>A playable character in the shop: unlocked for packPrice in currMoneyType, then upgraded.</summary>
public class KShopPlayer : KShopUpgradeProduct {
    /// <summary>
    /// KUINetwork.Buy charges this instead of currentPrice when the product is a player.
    /// </summary>
    public int packPrice;
    public string coinUnlockDescription;
}
