/*
 * Open builds one KItemUpgradeItem row per shop item in the page's group, and Refresh fills each
 * row's changing values from the matching KShopProduct. _products and _items are parallel arrays
 * indexed the same way. A buy goes through KUINetwork, and a successful answer plays a sound and
 * refreshes every row.
 */
using UnityEngine;

/// <summary>
/// The shop over the main screen, one page per shop group (props, life, gems): a row per product with its count, price and buy button.
/// </summary>
public class KEconomyWidget : KNGUIWidget
{
  public enum Page{
    ItemUpgrade,
    Life,
    Gem
  }
  public static KEconomyWidget Instance;
  
  /// <summary>
  /// Indexed by Page, so the enum order must match these arrays: ItemUpgrade gives "prop", Life
  /// gives "life" and Gem gives "gem".
  /// </summary>
  private static readonly string[] _groups = { "prop", "life", "gem" };
  private static readonly string[] _titles = { "道具", "体力", "宝石" };
  
  private UILabel _titleLabel;
  private GameObject _closeButton;
  private UIGrid _grid;
  private KShopProduct[] _products;
  private KItemUpgradeItem[] _items;
  
  public void Open(Page page){
    Instance = this;
    Open();
    _titleLabel.text = _titles[(int)page];
    KShopItem[] shopItems = KShop.Instance.GetGroupItems(_groups[(int)page]);
    _products = new KShopProduct[shopItems.Length];
    _items = new KItemUpgradeItem[shopItems.Length];
    for(int i = 0; i < shopItems.Length; i++){
      _products[i] = shopItems[i] as KShopProduct;
      _items[i] = KNGUIController.Instance.CreateWidget("KItemUpgradeItem", false, true) as KItemUpgradeItem;
      _items[i].transform.parent = _grid.transform;
      // The buy button is named after its row index, so ClickBuy can find the product again with
      // int.Parse.
      _items[i].buyButton.name = i.ToString();
      _items[i].nameLabel.text = _products[i].itemDisplayName;
      _items[i].buyLabel.text = "购买";
      KNGUIUtils.SetIcon(ref _items[i].icon, _products[i].iconName);
    }
    _grid.Reposition();
    Refresh();
    UIEventListener.Get(_closeButton).onClick += ClickClose;
  }
  
  public void Refresh(){
    for(int i = 0; i < _products.Length; i++){
      KItemUpgradeItem item = _items[i];
      item.levelLabel.text = "x" + _products[i].currentCount;
      // A max count of 0 or less shows no limit.
      item.maxLevelLabel.text = _products[i].maxCount > 0 ? "/" + _products[i].maxCount : string.Empty;
      item.contentLabel.text = _products[i].itemDescription;
      item.priceBg.SetMoneyType(_products[i].currMoneyType);
      item.priceLabel.text = _products[i].currentPrice.ToString();
    }
  }
  
  public void ClickBuy(GameObject button){
    // Subscribes for a single answer; BuyCallback unsubscribes itself whatever the result.
    KUINetwork.Callback += BuyCallback;
    KUINetwork.Buy(KPacketBuy.BuyType.Prop, _products[int.Parse(button.name)]);
  }
  
  private void BuyCallback(bool result){
    KUINetwork.Callback -= BuyCallback;
    if(result){
      KSoundManager.PlayAudio(Resources.Load(KNGUIUtils.UISoundPath + "upgrade") as AudioClip);
      Refresh();
    }
  }
  
  private void ClickClose(GameObject button){
    Close();
  }
  
  public override void OnEnable()
  {
    base.OnEnable();
    _titleLabel = GetGOById("titleLabel").GetComponent<UILabel>();
    _closeButton = GetGOById("closeButton");
    _grid = GetComponentInChildren<UIGrid>();
  }
}
