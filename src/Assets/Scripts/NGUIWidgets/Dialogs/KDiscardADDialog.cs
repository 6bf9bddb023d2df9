using UnityEngine;
using Holoville.HOTween;
/// <summary>
/// K discard ad dialog.
/// </summary>
public class KDiscardADDialog : KNGUIWidget
{
    /// <summary>
    /// The instance.
    /// </summary>
    public static KDiscardADDialog Instance;
    /// <summary>
    /// The go button.
    /// </summary>
    GameObject _goButton;
    /// <summary>
    /// The cancel button.
    /// </summary>
    GameObject _cancelButton;

    /// <summary>
    /// The top label.
    /// </summary>
    UILabel _topLabel;
    /// <summary>
    /// The _toggle.
    /// </summary>
    UIToggle _toggle;
    /// <summary>
    /// The ad closer.
    /// </summary>
    KShopProduct adCloser;
    /// <summary>
    /// Open this instance.
    /// </summary>
    #region implemented abstract members of KNGUIWidget
    public override void Open()
    {
        base.Open();
        if (_toggle != null)
        {
            // The saved value is set before the change handler is added, so this initial
            // assignment does not write back.
            _toggle.value = KNGUIConfigs.isDisCardAd;
            EventDelegate.Add(_toggle.onChange, changeAdToggle);
        }
        // This product supplies the description and is the item bought.
        adCloser = KShop.Instance.GetProductByID(1004);
        _topLabel.text = adCloser.itemDescription;
        UIEventListener.Get(_goButton).onClick += ClickBuy;
        UIEventListener.Get(_cancelButton).onClick += ClickCancel;
    }
    #endregion
    /// <summary>
    /// Changes the ad toggle.
    /// </summary>
    private void changeAdToggle()
    {
        // Saved on every change so the choice persists.
        KNGUIConfigs.isDisCardAd = _toggle.value;
        KGameState.Save();
    }
    /// <summary>
    /// Clicks the buy.
    /// </summary>
    /// <param name="button">Button.</param>
    private void ClickBuy(GameObject button)
    {
        // The dialog stays open after the purchase request.
        KUINetwork.Buy(KPacketBuy.BuyType.Prop, adCloser);
    }

    /// <summary>
    /// Clicks the cancel.
    /// </summary>
    /// <param name="button">Button.</param>
    private void ClickCancel(GameObject button)
    {
        Close();
    }
    #region implemented abstract members of KNGUIWidget
#region implemented abstract members of KNGUIWidget

    public override void OnEnable()
    {
        base.OnEnable();
        _goButton = GetGOById("buyButton");
        _cancelButton = GetGOById("cancelButton");
        _topLabel = GetGOById("adTopLabel").GetComponent<UILabel>();
        _toggle = transform.Find("toggle").GetComponent<UIToggle>();
    }
    #endregion
#endregion
}
