/*
 * Shows the text of KUser.gameNotice and clears KNGUIConfigs.hasNewNoticeText on open; confirm
 * either returns when KIndexWidget.clickNotice is set, or closes and opens the next screen.
 */
using UnityEngine;
///<summary>
/// 游戏公告界面
///<summary>
public class KNoticeWidget : KNGUIWidget 
{
    #region 私有变量

    private UILabel _contentLabel;

    private GameObject _confirmButton;

    private string _noticeString;

    #endregion

    #region 方法

    public override void Open()
    {
        base.Open();
        if(KNGUIConfigs.hasNewNoticeText)
            KNGUIConfigs.hasNewNoticeText = false;

        UIEventListener.Get(_confirmButton).onClick += ClickConfirm;

        _contentLabel.text = KUser.gameNotice;
    }

    private void ClickConfirm(GameObject button)
    {
        if (KIndexWidget.clickNotice) {
            ClickReturn (button);
        }
        else {
            Close ();

            // A KDailySign status of 3 leads straight to KMainWidget; any other status opens
            // KDailyBonusWidget instead.
            if (KDailySign.Instance.currStatus == 3) {
                KNGUIController.Instance.CreateWidget ("KMainWidget", true, true);
            }
            else {
                KNGUIController.Instance.CreateWidget ("KDailyBonusWidget", false, true);
            }
        }
    }
    #endregion

    //编辑器呢利用反射调用GetComponentsInChildren时会调用这个方法
    public override void OnEnable()
    {
        base.OnEnable();

        _contentLabel = GetGOById("contentLabel").GetComponent<UILabel>();
        _confirmButton = GetGOById("confirmButton");

    }
}
