/*
 * Open sets the share text for the chosen type and then hooks the two buttons that OnEnable looked
 * up. The share button passes the text to KPlatform's weixin share and closes the panel; the close
 * button only closes it.
 */
using UnityEngine;

/// <summary>
/// The share panel: shares a text about the run through the platform's WeChat share.
/// </summary>
public class KShareWidget : KNGUIWidget {
    public enum shareType {
        score
    }

    private GameObject _weixinButton;
    private GameObject _closeButton;
    private string _content;

    public void Open(shareType type) {
        Open();
        switch (type) {
            case shareType.score:
                // The score is read from KGameEndWidget.Instance.gameScore when the panel opens,
                // so the text shows that run's final score.
                _content = "我在《爸爸去哪儿2》里跑出了" + KGameEndWidget.Instance.gameScore + "分，快来挑战我吧！";
                break;
        }
        UIEventListener.Get(_weixinButton).onClick += ClickWeixin;
        UIEventListener.Get(_closeButton).onClick += ClickClose;
    }

    private void ClickWeixin(GameObject button) {
        KPlatform.Instance.Share(KPlatform.shareType.weixin, _content);
        Close();
    }

    private void ClickClose(GameObject button) {
        Close();
    }

    public override void OnEnable() {
        base.OnEnable();
        _weixinButton = GetGOById("weixinButton");
        _closeButton = GetGOById("closeButton");
    }
}
