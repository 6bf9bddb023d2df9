using UnityEngine;

/// <summary>
/// The background of a price: shows the icon of the money the price is paid in.
/// </summary>
public class KNGUIPriceBg : UISprite {
    public void SetMoneyType(KShopProduct.MoneyType type) {
        spriteName = type.ToString();
    }
}
