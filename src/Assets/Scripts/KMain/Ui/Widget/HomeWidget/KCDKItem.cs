/*
 * Redeems a CD key. A click rejects blank input with a dialog; otherwise it unhooks the button,
 * subscribes to KUINetwork.Callback and sends the key with KUINetwork.CDK. Unhooking stops repeat
 * clicks from sending duplicate requests. The callback rehooks the button whatever the result, and
 * on success shows the redeemed items.
 */
using Holoville.HOTween;
using UnityEngine;

public class KCDKItem : KNGUIWidget {
    private GameObject _button;
    private UIInput _input;
    public override void Open() {
        base.Open();
        UIEventListener.Get(_button).onClick += ClickButton;
    }

    private void ClickButton(GameObject button) {
        if (KUtils.IsNullOrWhiteSpace(_input.value)) {
            KNGUIController.Instance.OpenDialog("输入内容不能为空", null, "知道了");
        }
        else {
            UIEventListener.Get(_button).onClick -= ClickButton;
            KUINetwork.Callback += CDKCallback;
            KUINetwork.CDK(_input.value);
        }
    }

    private void CDKCallback(bool result) {
        KUINetwork.Callback -= CDKCallback;
        UIEventListener.Get(_button).onClick += ClickButton;
        if (result) {
            string[] texts = KCDKey.Instance.redeemTexts;
            // redeemTexts holds name and count pairs. For example, 4 entries give 2 items, each
            // shown as a name and "x" plus its count. Counts other than 1 to 3 open no dialog.
            int count = texts.Length / 2;
            switch (count) {
                case 1:
                    KNGUIController.Instance.OpenItemDialog(null, count, texts[0], "x" + texts[1]);
                    break;
                case 2:
                    KNGUIController.Instance.OpenItemDialog(null, count, texts[0], "x" + texts[1], texts[2], "x" + texts[3]);
                    break;
                case 3:
                    KNGUIController.Instance.OpenItemDialog(null, count, texts[0], "x" + texts[1], texts[2], "x" + texts[3], texts[4], "x" + texts[5]);
                    break;
            }
        }
    }


    public override void OnEnable() {
        base.OnEnable();
        _button = GetGOById("button");
        _input = GetGOById("input").GetComponent<UIInput>();
    }
}
