/*
 * Popup offering shop product 552: the buy button reports a gift-pack event to KPlatform and sends
 * a prop purchase, and a successful result closes the popup, refreshes any open economy widget,
 * adds 300000 to KGameState.Coin and shows a confirmation dialog.
 */
using UnityEngine;

///<summary>
/// 弹出月打包促销界面
///<summary>
public class KMonthPackageItem : KNGUIWidget {
    private GameObject _closeButton;

    private GameObject _buyButton;

    public override void Open () {
        base.Open ();
    }

    public override void OpenCompleted () {
        base.OpenCompleted ();

        UIEventListener.Get (_closeButton).onClick += Close;

        UIEventListener.Get (_buyButton).onClick += buyGift;
    }

    private void buyGift (GameObject button) {
        KPlatform.Instance.OpenGiftPackEvent("coinMonthPackDialog");
        
        // BuyCallback removes itself on arrival, so each purchase is handled once.
        KUINetwork.Callback += BuyCallback;
        KUINetwork.Buy (KPacketBuy.BuyType.Prop, KShop.Instance.GetProductByID (552));
    }

    private void BuyCallback (bool result) {
        KUINetwork.Callback -= BuyCallback;

        if (result) {
            Close ();

            if (KEconomyWidget.Instance != null) {
                KEconomyWidget.Instance.Refresh ();
            }

            KGameState.Coin += 300000;
            KNGUIController.Instance.OpenDialog ("恭喜你获得了银币月卡，并额外获得300000银币", null, "知道了", false, 0f);
        }
    }

    /// <summary>
    /// This overload is the close button's click handler; it runs the parameterless Close and then
    /// removes both handlers added in OpenCompleted.
    /// </summary>
    private void Close (GameObject button) {
        this.Close ();

        UIEventListener.Get (_closeButton).onClick -= Close;
        UIEventListener.Get (_buyButton).onClick -= buyGift;
    }

    //这个方法会在创建时调用
    public override void OnEnable () {
        base.OnEnable ();

        _closeButton = this.transform.Find ("bg/bg/bg/titleBg/title/CloseButton").gameObject;
        _buyButton = GetGOById ("buyButton");
    }
}
