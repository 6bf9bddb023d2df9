/*
 * One row of an upgrade list: OnEnable caches the row's labels, price background, buy button and
 * icon, and Open routes the buy button to KEconomyWidget's ClickBuy.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Easing;
using Holoville.HOTween.Core;

public class KItemUpgradeItem : KNGUIWidget
{
  public UILabel nameLabel;
  public UILabel levelLabel;
  public UILabel maxLevelLabel;
  public UILabel contentLabel;
  public GameObject buyButton;
  public KNGUIPriceBg priceBg;
  public UILabel priceLabel;
  public UILabel buyLabel;
  public UISprite icon;
  
  public override void Open(){
    base.Open();
    // KEconomyWidget.Instance must exist before Open; the added UIDragScrollView lets a drag that
    // starts on the buy button scroll the enclosing list.
    UIEventListener.Get(buyButton).onClick += KEconomyWidget.Instance.ClickBuy;
    buyButton.AddComponent<UIDragScrollView>();
  }
  public override void OnEnable()
  {
    base.OnEnable();
    this.nameLabel = GetGOById("nameLabel").GetComponent<UILabel>();
    this.levelLabel = GetGOById("levelLabel").GetComponent<UILabel>();
    this.maxLevelLabel = GetGOById("maxLevelLabel").GetComponent<UILabel>();
    this.contentLabel = GetGOById("contentLabel").GetComponent<UILabel>();
    this.buyButton = GetGOById("buyButton");
    this.priceBg = GetGOById("priceBg").GetComponent<KNGUIPriceBg>();
    this.priceLabel = GetGOById("priceLabel").GetComponent<UILabel>();
    this.buyLabel = GetGOById("buyTitle").GetComponent<UILabel>();
    this.icon = transform.Find("bg/border/icon").GetComponent<UISprite>();
  }
  
}
