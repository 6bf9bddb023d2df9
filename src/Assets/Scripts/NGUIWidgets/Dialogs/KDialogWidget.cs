/*
 * Single-button message dialog. Open(content, title) fills the message and button text. OK either
 * resends the last network packet when the static needRetry is set, or closes the dialog, and then
 * fires ClickOkAction once.
 */
using System;
using UnityEngine;

public class KDialogWidget : KNGUIWidget
{

    private UILabel _buttonTitle;
    private UILabel _contentLabel;
    private GameObject _okButton;

    public static bool needRetry;

    #region implemented abstract members of KNGUIWidget
    public override void Open()
    {
        UIEventListener.Get(_okButton).onClick += ClickOk;
        base.Open();
    }

    public void Open(string content, string title = "知道了")
    {
        Open();
        _buttonTitle.text = title;
        _contentLabel.text = content;

    }

    #endregion
#region events

    public event Action ClickOkAction;

#endregion

    private void ClickOk(GameObject button)
    {

        // With needRetry set the dialog stays open and the indicator is shown while the packet is
        // resent.
        if (needRetry)
        {
            KNGUIController.Instance.OpenIndicator();
            KNetPacket.ResendPacket();
        }
        else
            Close();

        if (ClickOkAction != null)
        {
            ClickOkAction();
            // Cleared after firing, so each subscriber runs at most once.
            ClickOkAction = null;
        }

    }


    #region implemented abstract members of KNGUIWidget
    public override void OnEnable()
    {
        base.OnEnable();
        _buttonTitle = GetGOById("buttonTitle").GetComponent<UILabel>();
        _contentLabel = GetGOById("contentLabel").GetComponent<UILabel>();
        _okButton = GetGOById("okButton");
    }
    #endregion
}
