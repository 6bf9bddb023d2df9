/*
 * Shows a promotional popup whose share button posts a fixed text through KPlatform's weixin share
 * type; Open hides that button when KConfig.isMobileBase is set, and OnEnable must find it by id
 * first.
 */
using UnityEngine;

///<summary>
/// 弹出中秋节活动界面
///<summary>
public class KMidAutumnItem : KNGUIWidget {
    private GameObject _shareButton;
    private string _shareStr;

    public override void Open () {
        base.Open ();

        if (KConfig.Instance.isMobileBase)
            _shareButton.SetActive (false);
    }

    public override void OpenCompleted () {
        base.OpenCompleted ();

        UIEventListener.Get (_shareButton).onClick += clickShare;
    }

    private void clickShare (GameObject button) {
        _shareStr = "《爸爸去哪儿2》送月饼啦！星爸萌宝必备游戏！关注我们就有专属月饼送哟！我已经成功开启任务啦！快来一起完成吧！";
        KPlatform.Instance.Share (KPlatform.shareType.weixin, _shareStr);
    }

    //这个方法会在创建时调用
    public override void OnEnable () {
        base.OnEnable ();

        _shareButton = GetGOById ("shareButton");
    }
}
