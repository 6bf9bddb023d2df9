using UnityEngine;

/// <summary>A shop item that can be bought: its price, currency and how many the player owns (kept in KGameState).</summary>
public class KShopProduct : KShopItem {
    public enum MoneyType {
        Coin,
        Stone,
        RMB,
        SMS
    }

    public MoneyType currMoneyType;
    public int currentPrice;
    //最多能拥有几个，0 为不限
    public int maxCount;

    public int currentCount {
        // Stored per id, so two products with the same id share one count.
        get { return KGameState.GetInt ("shop_count_" + id); }
        set { KGameState.SetInt ("shop_count_" + id, value); }
    }

    public bool canBuy {
        // e.g. maxCount 1 allows buying only while the count is 0.
        get { return maxCount == 0 || currentCount < maxCount; }
    }

    public virtual void Buy (int count) {
        currentCount += count;
    }
}
