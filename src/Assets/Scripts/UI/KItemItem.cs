/*
 * One prop row in the pre-level item shop: OnEnable caches the row's labels, price background, buy
 * controls, icon and count badge into public fields that KItemWidget fills and binds.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Easing;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;

public class KItemItem : KNGUIWidget
{
  /// <summary>
  /// Public so KItemWidget can write them, including passing icon by ref to KNGUIUtils.SetIcon.
  /// </summary>
  public UILabel numLabel;
  public UILabel nameLabel;
  public UILabel contentLabel;
  public UILabel priceLabel;
  public KNGUIPriceBg priceBg;
  public GameObject buyButton;
  public GameObject buyTitle;
  public UISprite icon;
  public GameObject numBg;
  
  public override void OnEnable()
  {
    base.OnEnable();
    this.numLabel = GetGOById("numLabel").GetComponent<UILabel>();
    this.nameLabel = GetGOById("nameLabel").GetComponent<UILabel>();
    this.contentLabel = GetGOById("contentLabel").GetComponent<UILabel>();
    this.priceLabel = GetGOById("priceLabel").GetComponent<UILabel>();
    this.priceBg = GetGOById("priceLabelBg").GetComponent<KNGUIPriceBg>();
    this.buyButton = GetGOById("buyButton");
    this.buyTitle = GetGOById("buyTitle");
    this.icon = transform.Find("bg/border/icon").GetComponent<UISprite>();
    this.numBg = transform.Find("bg/border/numBg").gameObject;
  }
}
