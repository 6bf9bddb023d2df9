/*
 * Sets up the about panel. OnEnable finds the button and labels by child path, and Open hooks the
 * button's click to ClickReturn and writes the config's versionName into the version label.
 */
using Holoville.HOTween;
using UnityEngine;

public class KAboutWidget : KNGUIWidget {

    private GameObject _button;
    private UILabel tele;

    private UILabel version;

    public override void Open() {
        base.Open();
        UIEventListener.Get(_button).onClick += ClickReturn;
        version.text = "爸爸去哪儿2 v " + KConfig.Instance.versionName;
    }

    public override void OnEnable() {
        _button = transform.Find("Button").gameObject;
        version = transform.Find("about/version").GetComponent<UILabel>();
        // The tele label is found and shown only for this version; for other versions the tele
        // field stays null.
        if (KConfig.Instance.version == KConfig.versionEnum.androidDianxin) {
            tele = transform.Find("about/tele").GetComponent<UILabel>();
            tele.gameObject.SetActive(true);
        }
    }
}
