/*
 * Turns each request into an action passed to KNetPacket.Send. The action checks the game's state,
 * sends a text packet through GameServer, changes KGameState, KUser and other objects only when
 * the packet is accepted, and ends in Answer. Purchases go through Pay, which checks the price or
 * asks the platform before sending, and takes the money only after the send succeeds. Answer saves
 * the state on success and then tells the Callback listeners the result.
 */
using System;
using UnityEngine;

/// <summary>The game's requests to its server: each is carried out on the game's state, sent, and answered through Callback.</summary>
public static class KUINetwork {
    //每个监听者在收到回应后自己取消监听
    public static event Action<bool> Callback;

    private static void Answer (bool result) {
        if (result) {
            // Saving comes before the callback, so listeners already see the saved state.
            KGameState.Save ();
        }
        if (Callback != null) {
            Callback (result);
        }
    }

    //检查价格（银币、钻石；人民币走平台计费），服务器收下后扣钱并给东西
    private static void Pay (string packet, bool allowed, KShopProduct.MoneyType moneyType, int price, Action grant) {
        // The check short-circuits, so the server is asked only when the item is allowed and the
        // money check passes. Coin and Stone are compared with the balance, and any other currency
        // is paid through KPlatform.
        bool paid = allowed && (moneyType == KShopProduct.MoneyType.Coin ? KGameState.Coin >= price
            : moneyType == KShopProduct.MoneyType.Stone ? KGameState.Stone >= price
            : KPlatform.Instance.Pay (packet, price)) && GameServer.Send (packet);
        if (paid) {
            // Only coins and stones are taken here; platform-paid currencies are not deducted from
            // the game's balances.
            if (moneyType == KShopProduct.MoneyType.Coin) {
                KGameState.Coin -= price;
            } else if (moneyType == KShopProduct.MoneyType.Stone) {
                KGameState.Stone -= price;
            }
            grant ();
        }
        Answer (paid);
    }

    //登录时服务器发来公告，比上次收到的新时标为新公告
    public static void Login () {
        KNetPacket.Send (() => {
            // The login result is stored on KUser and is also what Answer reports.
            KUser.accountLogin = GameServer.Send ("Login " + KGameState.UID);
            var notice = GameServer.Notice ();
            KUser.gameNotice = notice.text;
            // A notice counts as new only when its date is later than the saved one, and that date
            // is then saved.
            if (notice.date > KNGUIConfigs.NoticeDate) {
                KNGUIConfigs.hasNewNoticeText = true;
                KNGUIConfigs.NoticeDate = notice.date;
            }
            Answer (KUser.accountLogin);
        });
    }

    //开始一局：花一点体力，没有体力时不能开始
    public static void GameIn () {
        KNetPacket.Send (() => {
            // The server is asked only while at least one life is left. A life is spent only after
            // the packet is accepted.
            bool result = KLife.Life > 0 && GameServer.Send ("GameIn " + KUser.selectPlayer + " " + KUser.selectPet);
            if (result) {
                KLife.Life--;
                KUser.gameEntered = true;
            }
            Answer (result);
        });
    }

    //结束一局：交分数和银币，记最高分，用掉这局用过的道具
    public static void GameOut () {
        // Score and coin are read at the call, outside the packet's action.
        int score = KGameManager.Instance.gameScore;
        int coin = KGameManager.Instance.gameCoin;
        KNetPacket.Send (() => {
            bool result = GameServer.Send ("GameOut " + score + " " + coin);
            if (result) {
                KGameState.Coin += coin;
                KUser.highScore = Mathf.Max (KUser.highScore, score);
                KUser.monthScore = Mathf.Max (KUser.monthScore, score);
                // Prop counts are reduced only when the run is accepted. Exactly one superBox is
                // always used.
                UseProp ("startSprint", KGameManager.Instance.ReadOjbectNum (KGameManager.startSprintKey));
                UseProp ("hpUpper", KGameManager.Instance.ReadOjbectNum (KGameManager.hpUpperKey));
                UseProp ("endSprint", KGameManager.Instance.ReadOjbectNum (KGameManager.endSprintKey));
                UseProp ("superBox", 1);
            }
            Answer (result);
        });
    }

    private static void UseProp (string propName, int used) {
        KShopProduct prop = (KShopProduct)Array.Find (KShop.Instance.GetGroupItems ("prop"), p => p.itemName == propName);
        // The count never goes below 0. For example, 2 owned and 3 used leaves 0.
        prop.currentCount = Mathf.Max (0, prop.currentCount - used);
    }

    public static void Buy (KPacketBuy.BuyType type, KShopProduct product) {
        // A character is charged its packPrice; every other product is charged its currentPrice.
        int price = type == KPacketBuy.BuyType.Player ? ((KShopPlayer)product).packPrice : product.currentPrice;
        KNetPacket.Send (() => Pay ("Buy " + type + " " + product.id, product.canBuy, product.currMoneyType, price, () => { product.Buy (1); if (product is KShopPet) KMissionManager.Instance.Count ("pet", 1); }));
    }

    //盲猜：给一只还没有的宠物，免费的一次记下时间，否则花宝石
    public static void Egg (KShopProduct egg, KShopPet pet, bool free) {
        // Allowed only while the pet is still locked. The currency comes from the egg, and the
        // price is 0 when the egg is free.
        KNetPacket.Send (() => Pay ("Egg " + pet.id, pet.itemLocked, egg.currMoneyType, free ? 0 : egg.currentPrice, () => {
            pet.Buy (1);
            if (free) {
                KEggWidget.freeTime = DateTime.Now;
            }
        }));
    }

    public static void Select (KPacketSelect.SelectType type, int id) {
        KShopUpgradeProduct item = (KShopUpgradeProduct)KShop.Instance.GetProductByID (id);
        KNetPacket.Send (() => {
            // Locked items are refused without a packet. On success the item's name goes to
            // selectPlayer or selectPet, depending on the type.
            bool result = !item.itemLocked && GameServer.Send ("Select " + type + " " + id);
            if (result && type == KPacketSelect.SelectType.Player) {
                KUser.selectPlayer = item.itemName;
            } else if (result) {
                KUser.selectPet = item.itemName;
            }
            Answer (result);
        });
    }

    //升一级按这一级的价格；一键满级用人民币
    public static void Upgrade (KPacketUpgrade.UpgradeType type, int id) {
        KShopUpgradeProduct item = (KShopUpgradeProduct)KShop.Instance.GetProductByID (id);
        KNetPacket.Send (() => {
            string packet = "Upgrade " + type + " " + id;
            // A full upgrade is paid in RMB at fullLevelPrice and jumps straight to maxLevel.
            if (type == KPacketUpgrade.UpgradeType.PlayerFull || type == KPacketUpgrade.UpgradeType.PetFull) {
                Pay (packet, item.canUpgrade, KShopProduct.MoneyType.RMB, item.fullLevelPrice, () => { item.currLevel = item.maxLevel; if (item is KShopPlayer) KMissionManager.Instance.Count ("upgrade", 1); });
            } else {
                // A single level uses the current level's currency and price. For example, at
                // level 2 it reads levelInfos[1] and then moves to level 3. Both kinds need
                // canUpgrade, so locked or maxed items are refused.
                Pay (packet, item.canUpgrade, item.levelInfos[item.currLevel - 1].moneyType, item.currLevelPrice, () => { item.currLevel++; if (item is KShopPlayer) KMissionManager.Instance.Count ("upgrade", 1); });
            }
        });
    }

    //领每日签到的奖励，今天已经领过时不给
    public static void Reward (KPacketReward.RewardType type) {
        KNetPacket.Send (() => {
            // The server is asked only when currStatus is not 3, and the day is signed only after
            // the packet is accepted.
            bool result = KDailySign.Instance.currStatus != 3 && GameServer.Send ("Reward " + type);
            if (result) {
                KDailySign.Instance.Sign ();
            }
            Answer (result);
        });
    }

    //兑换码由兑换服务器验证，奖励由 KCDKey 发放，不成功时告诉玩家原因
    public static void CDK (string code) {
        KNetPacket.Send (() => KCDKey.Instance.SetCdKey (code, (status, error) => {
            // Any nonzero status shows the error text in a dialog, and only status 0 counts as
            // success.
            if (status != 0) {
                KNGUIController.Instance.OpenDialog (error, null, "知道了");
            }
            Answer (status == 0);
        }));
    }
}
