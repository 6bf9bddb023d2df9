/*
 * Title screen. Open restarts the cover music and logs in if needed, and LoginCallback then binds
 * the buttons and arms the father and child model timers. RefreshButton reveals extra buttons and
 * marks for guided users only, and Update keeps the notice and wheel marks current while
 * PlayerCheck respawns the logo models. Start sends guided users to the notice, main or
 * daily-bonus screen, and closing the screen for an unguided user starts a level directly.
 */
using System;
using UnityEngine;
using Holoville.HOTween;


public class KIndexWidget : KNGUIWidget
{
  private UILabel _idLabel;
  private GameObject _moreGame;
  private GameObject _moreTitle;
  private GameObject _accountButton;
  private GameObject _accountTitle;
  private GameObject _startButton;
  private GameObject _newActivityButton;
  private GameObject _exchangeAwardButton;
  private GameObject _preferentialPackageButton;
  private GameObject _fortuneWheelButton;
  private GameObject _noticeButton;
  private GameObject _settingButton;
  private Transform _logo;
  /// <summary>
  /// Spawn timestamps and lifetimes of the two logo models; a timestamp of 0 keeps PlayerCheck idle
  /// until a successful LoginCallback sets it.
  /// </summary>
  private float _fatherTS;
  private float _childTS;
  private float _fatherDuration;
  private float _childDuration;
  private GameObject _father;
  private GameObject _child;
  private GameObject _forWheelMark;
  private UITexture kefu;
  private UILabel _aboutLabel;
  public static bool clickNotice;
  private bool _newNotice = false;
  
  public override void Open(){
    if(KBGMPlayManager.Instance){
      KBGMPlayManager.Instance.StopBGMusic();
      KBGMPlayManager.Instance.PlayBGMusic("cover01");
    }
    // LoginCallback removes itself from KUINetwork.Callback, so it runs once per login attempt; an
    // account already logged in goes straight to it with success.
    if(!KUser.accountLogin){
      KUINetwork.Callback += this.LoginCallback;
      KUINetwork.Login();
    }else{
      LoginCallback(true);
    }
    base.Open();
    if(KConfig.Instance.version == KConfig.versionEnum.androidDianxin){
      _moreGame.gameObject.SetActive(true);
      _moreTitle.gameObject.SetActive(true);
    }
    RefreshButton();
  }
  /// <summary>
  /// Adds the offsets to localPosition; with offectX 75 a button at x 10 moves to x 85, keeping y
  /// and z.
  /// </summary>
  private void ChangeTransformPosition(Transform target, float offectX = 0f, float offectY = 0f, float offectZ = 0f){
    Vector3 temp = target.localPosition;
    temp.x += offectX;
    temp.y += offectY;
    temp.z += offectZ;
    target.localPosition = temp;
  }
  public void ClickSetting(GameObject button){
    Close();
    KNGUIController.Instance.CreateWidget("KSettingsWidget", false, true);
  }
  public void ClickNotice(GameObject button){
    Close();
    clickNotice = true;
    KNGUIController.Instance.CreateWidget("KNoticeWidget", false, true);
  }
  public void ClickNewActivity(GameObject button){
    Close();
    KNGUIController.Instance.CreateWidget("KEventWidget", false, true);
  }
  public void ClickPrePackge(GameObject button){
    
  }
  public void ClickForWheel(GameObject button){
    KNGUIController.Instance.CreateWidget("KRouletteDialog", false, true);
  }
  public void ClickExchange(GameObject button){
    KNGUIController.Instance.OpenExchangeDialog(String.Empty, null, "兑换", false);
  }
  private void RefreshButton(){
    if(KUser.gameGuided){//老用户，启用按钮事件
      _fortuneWheelButton.SetActive(true);
      _newActivityButton.SetActive(true);
      _settingButton.SetActive(true);
      _noticeButton.SetActive(true);
      
      // Each RefreshButton call shifts these three buttons another 75 units along x from wherever
      // they are.
      ChangeTransformPosition(_newActivityButton.transform, 75);
      ChangeTransformPosition(_exchangeAwardButton.transform, 75);
      ChangeTransformPosition(_fortuneWheelButton.transform, 75);
      if(KConfig.Instance.GetOnlineConfig("show_exchange_code").Equals("true")){
        _exchangeAwardButton.SetActive(true);
      }
      // An achievement ID of 2 or less hides the wheel again; above that it is marked when the
      // roulette is on first use or coins reach 2000, the test Update repeats.
      int achID = KNGUIUtils.GetAchID();
      if(achID <= 2){
        _fortuneWheelButton.SetActive(false);
      }else if(_fortuneWheelButton != null){
        if(KRoulette.Instance.isFirst || KGameState.Coin >= 2000){
          _forWheelMark = KNGUIUtils.AddExclamationMark(_fortuneWheelButton, 30, 30);
        }
      }
      kefu.gameObject.SetActive(true);
      KAnimationEffectConfig.Instance.StartAnimationByName("kefu", kefu.transform);
      KAnimationEffectConfig.Instance.StartAnimationByName("kefu1", kefu.GetComponent<UIWidget>());
    }
    // Independent of guidance: the activity button is marked while the user has no first purchase
    // and online config openFirstBuy is the string true.
    if(KUser.hasFirstBuy == false && KConfig.Instance.GetOnlineConfig("openFirstBuy").Equals("true")){
      KNGUIUtils.AddExclamationMark(_newActivityButton, 30, 30);
    }
  }
  public override void OpenCompleted(){
    base.OpenCompleted();
    if(_startButton != null){
      ShowButtonFX(_startButton.transform);
    }
  }
  public override void CloseCompleted(){
    base.CloseCompleted();
    
    
    // Removes five of the handlers LoginCallback added: notice, setting, activity, wheel and
    // exchange.
    UIEventListener.Get(_noticeButton).onClick -= this.ClickNotice;
    UIEventListener.Get(_settingButton).onClick -= this.ClickSetting;
    UIEventListener.Get(_newActivityButton).onClick -= this.ClickNewActivity;
    UIEventListener.Get(_fortuneWheelButton).onClick -= this.ClickForWheel;
    UIEventListener.Get(_exchangeAwardButton).onClick -= this.ClickExchange;
    // An unguided user leaving this screen goes straight into a level, with the current user level
    // stored in KGameEndWidget.tempLevel first.
    if(!KUser.gameGuided){
      KGameEndWidget.tempLevel = KUser.userLevel;
      KLevelManager.Instance.StartLevel();
    }
  }
  private void ClickAccount(GameObject button){
    Close();
    KNGUIController.Instance.CreateWidget("KLoginWidget", false, true);
  }
  private void ClickStart(GameObject button){
    // A user who has entered the game is promoted to guided here; since this happens before Close,
    // CloseCompleted sees gameGuided true and starts no level.
    if (KUser.gameEntered && !KUser.gameGuided)
    {
      KUser.gameGuided = true;
    }
    if(KUser.gameGuided){//老用户
      Close();
      // Product 4 is bought only while hasFile is false, and setting it right after keeps later
      // starts from buying it again.
      if(!KUser.hasFile){
        KShop.Instance.BuyProductByID(4, 1);
        KUser.hasFile = true;
      }
      // A new notice text wins and stamps today's date as NoticeDate; otherwise daily-sign status
      // 3 opens the main screen, and anything else opens the daily bonus.
      if(KNGUIConfigs.hasNewNoticeText)
      {
        KNGUIController.Instance.CreateWidget("KNoticeWidget", false, true);
        KNGUIConfigs.NoticeDate = DateTime.Now.Date;
      }
      else
      if(KDailySign.Instance.currStatus == 3)
      {//从每日签到回来的
        KNGUIController.Instance.CreateWidget("KMainWidget", true, true);
      }
      else
      {
        KNGUIController.Instance.CreateWidget("KDailyBonusWidget", false, true);
      }
    }else if(KUtils.IsNullOrEmpty(KUser.selectPlayer)){
      Application.LoadLevel("pickCharacher");
    }
  }
  private void StartCallback(bool result){
    Debug.Log("GameInCallback:" + result);
    KUINetwork.Callback -= this.StartCallback;
    if(result){
      Close();
    }
  }
  /// <summary>
  /// Only success arms the model timers and the start button; other buttons bind either way.
  /// _childDuration stays 0, so the child appears next frame, while login at Time.time 5.0 spawns
  /// the father once Time.time passes 7.0.
  /// </summary>
  private void LoginCallback(bool result){
    KUINetwork.Callback -= this.LoginCallback;
    if(result){
      _fatherTS = Time.time;
      _childTS = Time.time;
      _fatherDuration = 2;
      UIEventListener.Get(_startButton).onClick += this.ClickStart;
      
    }
    UIEventListener.Get(_accountButton).onClick += this.ClickAccount;
    UIEventListener.Get(_moreGame).onClick += this.ClickMoreGame;
    UIEventListener.Get(_noticeButton).onClick += this.ClickNotice;
    UIEventListener.Get(_settingButton).onClick += this.ClickSetting;
    UIEventListener.Get(_newActivityButton).onClick += this.ClickNewActivity;
    UIEventListener.Get(_fortuneWheelButton).onClick += this.ClickForWheel;
    UIEventListener.Get(_exchangeAwardButton).onClick += this.ClickExchange;
    
  }
  public void ShowButtonFX(Transform t){
    KNGUIUtils.ShowFX(t, "startButtonFX", t.GetComponentInChildren<UIWidget>());
  }
  private void ClickMoreGame(GameObject button){
    KPlatform.Instance.OpenWebView("http://wapgame.189.cn");
  }
  /// <summary>
  /// On expiry it destroys the old anchor, takes a new lifetime, and places a fresh anchor at a
  /// radian angle measured from up: angle 0 gives (0, 1) times startPointRadius above logoCentre,
  /// and the anchor rolls by the same angle in degrees. ts, duraton and go are ref so the caller's
  /// fields advance.
  /// </summary>
  private void PlayerCheck(ref float ts, ref float duraton, ref GameObject go, string name){
    if(ts > 0 && Time.time - ts > duraton){
      ts = Time.time;
      duraton = KIndexWidgetCfg.GetDuration();
      if(go != null){
        UnityEngine.Object.Destroy(go);
      }
      GameObject model = KPlayerManager.Instance.GetPlayerModel(name);
      if(model != null){
        float angle = KIndexWidgetCfg.GetAngle();
        go = KNGUIUtils.CreateTransform(_logo, "anchor").gameObject;
        GameObject playerModel = KNGUIUtils.Instance.CreateModel(model, Vector3.zero, new Vector3(0, -180f, 0), KIndexWidgetCfg.Instance.scale, go.transform, "UI").gameObject;
        go.transform.localPosition = new Vector3(Mathf.Sin(angle), Mathf.Cos(angle), 0) * KIndexWidgetCfg.Instance.startPointRadius + KIndexWidgetCfg.Instance.logoCentre;
        go.transform.Rotate(Vector3.back, angle * Mathf.Rad2Deg, Space.Self);
        playerModel.GetComponent<KPlayerModel>().PlayAnimation(KPlayerModel.AnimatorState.PoseMode, false, 0);
        // The effect sits on the same angle at logoRadius, is drawn behind the logo texture, and
        // has its particle rotation set to the angle in degrees.
        GameObject target = Resources.Load(KNGUIUtils.FXPath + "indexFx") as GameObject;
        GameObject effect =  TransformUtils.Instantiate(target, _logo);
        if(effect != null){
          KNGUIUtils.RefreshRQByWidget(_logo.GetComponent<UITexture>(), RenderQueueModifier.RenderType.BACK, effect);
          effect.transform.localPosition = new Vector3(Mathf.Sin(angle), Mathf.Cos(angle), 0) * KIndexWidgetCfg.Instance.logoRadius + KIndexWidgetCfg.Instance.logoCentre;
          ParticleSystemRotation _ps = effect.GetComponentInChildren<ParticleSystemRotation>();
          if(_ps != null)
          {
            _ps.minRotation = _ps.maxRotation = angle * Mathf.Rad2Deg;
            
          }
        }
      }
    }
  }
  public override void OnEnable(){
    base.OnEnable();
    _idLabel = GetGOById("IDLabel").GetComponent<UILabel>();
    _accountButton = GetGOById("accountButton");
    _accountTitle = GetGOById("accountTitle");
    _startButton = GetGOById("startButton");
    _moreGame = GetGOById("moreGame");
    _moreTitle = GetGOById("moreTitle");
    _logo = transform.Find("bg/logo");
    _aboutLabel = GetGOById("aboutLabel").GetComponent<UILabel>();
    _newActivityButton = GetGOById("newActivityButton").gameObject;
    _exchangeAwardButton = GetGOById("exchangeAwardButton").gameObject;
    _preferentialPackageButton = GetGOById("preferentialPackageButton").gameObject;
    _fortuneWheelButton = GetGOById("fortuneWheelButton").gameObject;
    _noticeButton = GetGOById("noticeButton").gameObject;
    _settingButton = GetGOById("settingButton").gameObject;
    kefu = transform.Find("kefu").GetComponent<UITexture>();
    clickNotice = false;
  }
  private void Update(){
    if(KUser.gameGuided){//老用户
      if(KNGUIConfigs.hasNewNoticeText && !_newNotice){
        KNGUIUtils.AddNewMark(_noticeButton, 35, 35);
        _newNotice = true;
      }
      // The wheel mark follows the RefreshButton condition: hidden once the roulette is no longer
      // first and coins fall below 2000, created or shown again when either holds.
      if(_forWheelMark != null){
        if(!KRoulette.Instance.isFirst && KGameState.Coin < 2000){//关了
          if(_forWheelMark.activeSelf){
            _forWheelMark.SetActive(false);
          }
        }
      }
      if(KRoulette.Instance.isFirst || KGameState.Coin >= 2000){
        if(_fortuneWheelButton != null){
          if(_forWheelMark == null){
            _forWheelMark = KNGUIUtils.AddExclamationMark(_fortuneWheelButton, 30, 30);
          }
          if(!_forWheelMark.activeSelf){
            _forWheelMark.SetActive(true);
          }
        }
      }
    }
    PlayerCheck(ref _fatherTS, ref _fatherDuration, ref _father, KPlayerManager.Instance.GetAFatherName());
    PlayerCheck(ref _childTS, ref _childDuration, ref _child, KPlayerManager.Instance.GetAChildName());
  }
}
