/*
 * Builds the seven-day sign-in grid and claims today's reward. Open creates one item per day from
 * the KDailySign awards and remembers today's icon, amount text and award. The get button sends a
 * reward request, and a successful reply shows those remembered values in an item dialog whose OK
 * returns to the main widget.
 */
using UnityEngine;

public class KDailyBonusWidget : KNGUIWidget
{
    private GameObject _getButton;
    private UIGrid _grid;

    private string content=string.Empty;

    private KDailySign.Award _currAward;
    private string iconName = string.Empty;

    #region implemented abstract members of KNGUIWidget
    public override void Open()
    {
        base.Open();
        UIEventListener.Get(_getButton).onClick += ClickGet;
        // Seven cells are always built, so awards must hold at least seven entries.
        for (int i = 0; i < 7; i++)
        {
            KDailyBonusItem item = KNGUIController.Instance.CreateWidget("KDailyBonusItem") as KDailyBonusItem;
            if (item != null)
            {
                KDailySign.Award award = KDailySign.Instance.awards[i];
                item.transform.parent = _grid.transform;
                item.nameLabel.text = "第" + (i + 1) + "天";
                // A non-zero coin amount takes priority, then stone; otherwise the award is a
                // single shop prop shown with its own icon.
                if (award.coin != 0)
                {
                    item.contentLabel.text = "x" + award.coin;
                    KNGUIUtils.SetIcon(ref item.icon, "coinPack3");
                }
                else if (award.stone != 0)
                {
                    item.contentLabel.text = "x" + award.stone;
                    KNGUIUtils.SetIcon(ref item.icon, "stonePack2");
                }else{
                    item.contentLabel.text = "x1";
                    KNGUIUtils.SetIcon(ref item.icon, award.shopProp.iconName);
                }
                // currDay is compared with the zero-based loop index, so currDay 0 highlights the
                // first cell.
                if (i == KDailySign.Instance.currDay)
                {
                    if (award.coin != 0)
                    {
                        iconName = "coinPack3";
                    }
                    else if (award.stone != 0)
                    {
                        iconName = "stonePack2";
                    }
                    else
                    {
                        iconName = award.shopProp.iconName;
                    }

                    // GetCallback shows these saved values; if no index matches currDay they stay
                    // empty.
                    content = item.contentLabel.text;
                    item.bg.color = Color.yellow;
                    _currAward = award;

                }
            }
        }
        _grid.Reposition();
    }
    #endregion

    private void ClickGet(GameObject button)
    {
        // Removing before adding keeps repeated clicks from stacking handlers.
        KUINetwork.Callback -= GetCallback;
        KUINetwork.Callback += GetCallback;
        KUINetwork.Reward(KPacketReward.RewardType.DaySign);
    }

    private void GetCallback(bool result)
    {
        // Unsubscribes on every reply, so after a failed reply another click is needed to retry.
        KUINetwork.Callback -= GetCallback;
        if (result)
        {
            KNGUIController.Instance.OpenItemDialog(ClickOk, 1, iconName, content, string.Empty, string.Empty, string.Empty, string.Empty);
        }
    }
    private void ClickOk()
    {
        Close();
        KNGUIController.Instance.CreateWidget("KMainWidget", true);
    }
    #region implemented abstract members of KNGUIWidget
    public override void OnEnable()
    {
        base.OnEnable();
        _getButton = GetGOById("getButton");
        _grid = GetComponentInChildren<UIGrid>();
    }
    #endregion
}
