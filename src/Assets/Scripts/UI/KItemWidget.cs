/*
 * Pre-level item shop. Open builds a KItemItem row for each prop the level brings, next to top and
 * bottom bars that close with it, and OpenCompleted binds the return, start and buy buttons. A buy
 * sends a network request, and BuyCallback refreshes the counts or plays the super box effect. A
 * successful start request arms a timer that closes the screen and starts the level after 1.1
 * seconds.
 */
using System;
using UnityEngine;
using Holoville.HOTween;


public class KItemWidget : KNGUIWidget
{
  private Transform _grid;
  private Transform _BPanel;// bottom panel
  private KTopWidget _topWidget;
  private KBottomWidget _bottomWidget;
  private KShopProp[] _propArr;
  private KItemItem[] _itemArr;
  private int _currBuy = 0;//购买的道具编号
  private bool _inGame = false;//开始游戏了
  private float _inGameTS = -1;//开始游戏的时间
  private int _superBoxIndex = -1;//超级箱子的编号
  /// <summary>
  /// _buyFx holds the loaded prefab, buyFx the instance last spawned from it.
  /// </summary>
  private GameObject _buyFx;
  private GameObject buyFx;
  
  public override void Open()
  {
    _topWidget = (KNGUIController.Instance.CreateWidget("KTopWidget", false, true) as KTopWidget);
    _bottomWidget = (KNGUIController.Instance.CreateWidget("KBottomWidget", false, true) as KBottomWidget);
    if(_bottomWidget){
      _bottomWidget.ShowButtonFX(_bottomWidget.startButton.transform);
      _bottomWidget.ShowLife();
    }
    _propArr = KLevelManager.Instance.loadLevel.bringItems;
    
    if(_propArr != null && _propArr.Length > 0)
    {
      _itemArr = new KItemItem[_propArr.Length];
      for(int i = 0; i < _propArr.Length; i++){        
        KItemItem item = (KNGUIController.Instance.CreateWidget("KItemItem", false, true) as KItemItem);        
        _itemArr[i] = item;
        item.nameLabel.text = _propArr[i].itemDisplayName;//道具名称
        item.contentLabel.text = _propArr[i].itemDescription;//道具描述
        // With the pet fully upgraded, the startSprint row hides its price and buy controls, and
        // its button keeps its prefab name instead of the index.
        if(KUser.selectPetIsUpgradeFull && _propArr[i].itemName.Equals("startSprint")){
          item.priceLabel.gameObject.SetActive(false);
          item.priceBg.gameObject.SetActive(false);
          item.buyButton.SetActive(false);
          item.buyTitle.SetActive(false);
        }else{
        item.priceLabel.text = _propArr[i].currentPrice.ToString();//道具价格
        item.priceBg.SetMoneyType(_propArr[i].currMoneyType);//道具价格背景
        // The button name carries the row index; ClickBuy parses it back with KUtils.ToInt, so the
        // button named 2 buys _propArr[2].
        item.buyButton.name = i.ToString();
        }
        KNGUIUtils.SetIcon(ref item.icon, _propArr[i].iconName);//道具图标
        // The super box row goes under the bottom panel at its origin instead of the grid, and its
        // index is kept for SuperBox and BuyCallback.
        if(_propArr[i].itemName.Equals("superBox")){
          _superBoxIndex = i;
          item.transform.parent = _BPanel;
          item.transform.localPosition = Vector3.zero;
        }else{
          item.transform.parent = _grid;
        }
      }

      _grid.GetComponent<UIGrid>().Reposition();
    }
    base.Open();
    Refresh();
    SuperBox();
  }
  /// <summary>
  /// The top and bottom bars that Open created are closed along with this screen.
  /// </summary>
  public override void Close(){
    _topWidget.Close();
    _bottomWidget.Close();
    base.Close();
  }
  public override void OpenCompleted()
  {
    base.OpenCompleted();
    UIEventListener.Get(_bottomWidget.returnButton).onClick += this.ClickReturn;
    UIEventListener.Get(_bottomWidget.startButton).onClick += this.ClickStart;
    for(int i = 0; i < _itemArr.Length; i ++){
      // The first-purchase mark goes on the startSprint row only until BuyItem1Guided is set, and
      // never when the pet is fully upgraded.
      if(!KNGUIConfigs.BuyItem1Guided && _propArr[i].itemName.Equals("startSprint") && !KUser.selectPetIsUpgradeFull){
        KNGUIUtils.AddExclamationMark(_itemArr[i].buyTitle, 50, 20);
      }
      UIEventListener.Get(_itemArr[i].buyButton).onClick += this.ClickBuy;
    }
    KMission mission = KNGUIUtils.GetCurrMission();
    // Mission 3 guidance is forced once: mission3Guided is set right away so later opens skip it.
    if(mission != null && mission.id == 3 && !mission.done && !KNGUIConfigs.mission3Guided ){
      KNGUIUtils.AddForceGuide(_bottomWidget.startButton.GetComponentInChildren<UISprite>().gameObject, _bottomWidget.startButton, 120, 40, ClickStart);
      KNGUIConfigs.mission3Guided = true;
    }
    
  }
  /// <summary>
  /// A fully upgraded pet's startSprint row shows a fixed sprite instead of a number; other rows
  /// show their count above 0 and hide the badge at 0, and the super box row is skipped.
  /// </summary>
  private void Refresh(){
    for(int i = 0; i < _propArr.Length; i++){
      if(!_propArr[i].itemName.Equals("superBox")){
        if(KUser.selectPetIsUpgradeFull && _propArr[i].itemName.Equals("startSprint")){
          _itemArr[i].numBg.SetActive(true);
          _itemArr[i].numLabel.gameObject.SetActive(false);
          KNGUIUtils.DestroyChildren(_itemArr[i].numBg.transform);
          KNGUIUtils.AddSprite(_itemArr[i].numBg, KNGUIUtils.Instance.globalAtlas, "145");
        }
        else if(_propArr[i].currentCount > 0){
          _itemArr[i].numBg.SetActive(true);
          _itemArr[i].numLabel.gameObject.SetActive(true);
          _itemArr[i].numLabel.text = _propArr[i].currentCount.ToString();
        }else{
          _itemArr[i].numBg.SetActive(false);
          _itemArr[i].numLabel.gameObject.SetActive(false);
        }
      }
    }
  }
  private void SuperBox(){
    KShopSuperBox superBox = _superBoxIndex < 0 ? null : _propArr[_superBoxIndex] as KShopSuperBox;//超级箱子的编号在打开时记下
    // Runs only when a super box row exists with a current index and count above 0, then shows
    // that index's description on the bottom bar.
    if(superBox != null && superBox.currIndex > 0 && superBox.currentCount > 0){
      KSoundManager.PlayAudio(KNGUIUtils.UISoundPath + "superBox");
      GameObject target = Resources.Load(KNGUIUtils.FXPath + "openBoxFX") as GameObject;
      GameObject effect =  TransformUtils.Instantiate(target, _bottomWidget.labelBg.transform);
      KNGUIUtils.RefreshRQByWidget(_itemArr[0].buyButton.GetComponent<UIWidget>(), RenderQueueModifier.RenderType.FRONT, effect);
      _bottomWidget.labelBg.SetActive(true);
      _bottomWidget.addLabel.gameObject.SetActive(true);
      _bottomWidget.addLabel.text = KPurchasingItemManager.Instance.CurrentSuperBoxDescription(superBox.currIndex);
    }
  }
  private void ClickStart(GameObject button){
    KAnimationEffectConfig.Instance.StartAnimationByName("buttonClick", button.gameObject.transform);
    KSoundManager.PlayAudio(KNGUIUtils.UISoundPath + "UIShake");
    KGameSource.Instance.PlayVoice(KUser.selectPlayer, "go", false);
    KUINetwork.Callback += this.StartCallback;
    // The start handler stays removed until StartCallback, so repeated taps send one GameIn; a
    // failed request binds it again.
    UIEventListener.Get(_bottomWidget.startButton).onClick -= this.ClickStart;
    KUINetwork.GameIn();
  }
  private void StartCallback(bool result){
    KUINetwork.Callback -= this.StartCallback;
    if(result){
      KGameEndWidget.tempLevel = KUser.userLevel;
      _inGameTS = Time.time;
      KAnimationEffectConfig.Instance.StartAnimationByName("lifeLose", _bottomWidget.life);
      KSoundManager.PlayAudio(Resources.Load(KNGUIUtils.UISoundPath + "feeder_Minus") as AudioClip);
    }else{
      UIEventListener.Get(_bottomWidget.startButton).onClick += this.ClickStart;
    }
  }
  public void ClickBuy(GameObject button){
    KPlatform.Instance.OpenUiEvent("ClickBuy_" + _propArr[KUtils.ToInt(button.name)].itemName);
    HOTween.Complete();
    KAnimationEffectConfig.Instance.StartAnimationByName("buttonClick", button.gameObject.transform);
    // _currBuy must still hold the clicked index when BuyCallback runs, since it picks the row or
    // the super box path.
    _currBuy = KUtils.ToInt(button.name);
    if(!KNGUIConfigs.BuyItem1Guided && _currBuy == 0){
      KNGUIConfigs.BuyItem1Guided = true;
    }
    KUINetwork.Callback += this.BuyCallback;
    KUINetwork.Buy(KPacketBuy.BuyType.Prop, _propArr[_currBuy]);
  }
  public void BuyCallback(bool result){
    KUINetwork.Callback -= this.BuyCallback;//不要重复监听
    if(result){
      if(_currBuy == _superBoxIndex){//超级箱子
        SuperBox();
      }else{
        Refresh();
        buyFx = TransformUtils.Instantiate(_buyFx, _itemArr[_currBuy].numLabel.transform);
        KNGUIUtils.RefreshRQByWidget(_itemArr[_currBuy].numLabel.GetComponent<UIWidget>(), RenderQueueModifier.RenderType.FRONT, buyFx);
        
      }
    }
  }
  public override void OnEnable()
  {
    base.OnEnable();
    this._grid = base.GetComponentInChildren<UIGrid>().transform;
    this._BPanel = transform.Find("B/Panel");
    _buyFx = Resources.Load(KNGUIUtils.FXPath + "daojv_levelUpFX") as GameObject;
  }
  private void Update(){
    // _inGameTS stays -1 until a successful GameIn; with success at Time.time 10.0, the first
    // frame after 11.1 sets _inGame, closes this screen and starts the level.
    if(_inGameTS > 0){
      if(!_inGame && Time.time - _inGameTS > 1.1f){
        _inGame = true;
        Close();
        KLevelManager.Instance.StartLevel();
      }else if(_inGame && Time.time - _inGameTS > 1.4f){
        KLevelManager.Instance.StartLevel();
      }
    }
  }
  

}
