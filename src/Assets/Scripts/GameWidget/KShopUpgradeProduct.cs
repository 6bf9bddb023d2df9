/*
 * Tracks an upgradable product's level in KGameState under "shop_level_" plus its id. The level
 * starts at 1 and goes up to levelInfos.Length. Per-level data is read at index currLevel - 1.
 */
using UnityEngine;

/// <summary>A product that is unlocked by buying it and then upgraded level by level (players and pets).</summary>
public class KShopUpgradeProduct : KShopProduct {
    [System.Serializable]
    public class LevelInfo {
        //从这一级升到下一级的价格
        public int requiredMoney;
        public MoneyType moneyType;
        public string levelDescription;
    }

    public LevelInfo[] levelInfos;
    //一键满级的价格（人民币）
    public int fullLevelPrice;
    public string rarityDescription;

    public int maxLevel {
        get { return levelInfos.Length; }
    }

    public int currLevel {
        // With no saved value the level is 1, so it counts from 1 and not from 0.
        get { return KGameState.GetInt ("shop_level_" + id, 1); }
        set { KGameState.SetInt ("shop_level_" + id, value); }
    }

    public bool itemLocked {
        // An item stays locked until at least one has been bought.
        get { return currentCount <= 0; }
    }

    public bool canUpgrade {
        get { return !itemLocked && currLevel < maxLevel; }
    }

    public int currLevelPrice {
        // The price to go up from the current level. For example, with three levelInfos, level 1
        // reads levelInfos[0] and level 3 reads levelInfos[2], where canUpgrade is already false.
        get { return levelInfos[currLevel - 1].requiredMoney; }
    }

    public string currLevelDescription {
        get { return levelInfos[currLevel - 1].levelDescription; }
    }

    public string currLevelString {
        get { return "LV." + currLevel; }
    }

    public string maxLevelString {
        get { return "/LV." + maxLevel; }
    }
}
