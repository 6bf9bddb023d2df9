/*
 * Detail page for the static KShopPet currPet, which a caller sets before opening. Open creates
 * the top and bottom bars, places the pet's 3D model under _modelAnchor, fills the
 * helper-character panel from KPurchasingItemManager and calls Refresh, which switches the page
 * among three states: not owned, owned at max level, and upgradable. Upgrade and buy-full clicks
 * send network requests whose shared NetCallback plays an effect and a sound, refreshes, and may
 * offer a coupon gift at levels 5, 10 and 15. OnEnable resolves every label and sprite by id or
 * path before any of this runs.
 */
using UnityEngine;
using Holoville.HOTween;

///<summary>
/// 查看宠物培养界面
///<summary>
public class KPetDetailWidget : KNGUIWidget {
    /// <summary>
    /// Static, so it has to be assigned before Open; Open, Refresh and the upgrade handlers all
    /// read it.
    /// </summary>
    public static KShopPet currPet;

    private UILabel _currLAbiLabel;
    private UILabel _nextLAbiLabel;
    private UILabel _nameLabel;
    private UILabel _upgradeLabel;
    private UILabel _currLLabel;
    private UILabel _maxLLabel;
    private UILabel _comboLabel;
    private UILabel _basicLabel;
    private UILabel _currLLabel1;
    private UILabel _nextLLabel;
    private UILabel _iconAbiLabel;
    private UILabel _iconNameLabel;
    private UILabel _nextLevelAbiLabel;
    private UILabel _currLevelAbiLabel;
    private UILabel _maxLevelLabel;
    private UILabel _notGetAbiDisLabel;
    private UILabel _notGetAbiLabel;
    private UILabel _notGetLabel;
    private UILabel _nextLevelNoticeLabel;

    private UISprite _icon;
    private UISlider _petAbiBar;
    private UISlider _petLevelBar;
    private UILabel _petCurrLevelLabel;

    private GameObject _nextGetSprite;
    private GameObject _notGetSprite;
    private GameObject _getSprite;

    private GameObject _upgradeButton;
    private GameObject _buyFullTexture;
    private UILabel _buyFullAbiLabel;
    private UILabel _priceLabel;
    private UILabel _lineageLabel;

    private KNGUIPriceBg _priceLabelBg;
    private Transform _t;
    private Transform _modelAnchor;

    private UISprite _treasureIcon, _characterIcon;

    private UITexture _petS;

    private KTopWidget _topWidget;
    private KBottomWidget _bottomWidget;

    private bool _unLock;

    private UISprite _levelIcon;

    /// <summary>
    /// Helper character name for currPet; empty means none and "All_Player" means every character.
    /// </summary>
    private string playerName = string.Empty;
    private string playerDisplayName = string.Empty;
    private string suningGift;
    /// <summary>
    /// Coupon amount set by chargeSuningConpon and read by the gift text and OpenSuNingWeb.
    /// </summary>
    private int _suningMoney;

    public override void Open () {
        base.Open ();

        _topWidget = KNGUIController.Instance.CreateWidget ("KTopWidget", false, true) as KTopWidget;
        _bottomWidget = KNGUIController.Instance.CreateWidget ("KBottomWidget", false, true) as KBottomWidget;

        // Refresh and Close use _bottomWidget without this check, so they need the bar to exist.
        if (_bottomWidget != null) {
            _bottomWidget.startButton.SetActive (false);
        }

        // 创建 3D 宠物模型
        GameObject model = KPetManager.Instance.GetPetModel (currPet.itemName);

        // Without a model for the pet's itemName, _t stays unset and no model is placed; otherwise
        // it gets rotation (0, 180, 0) and scale 164 on each axis.
        if (model != null)
            _t = KNGUIUtils.Instance.CreateModel (model, Vector3.zero, new Vector3 (0, 180, 0), new Vector3 (164, 164, 164), _modelAnchor, "UI");

        // 显示可协助角色信息
        playerName = KPurchasingItemManager.Instance.PlayerNameForRelationshipPet (currPet.itemName);

        // The players are cast into shopPlayers only in the named-character branch below.
        KShopItem[] players = KShop.Instance.GetGroupItems ("player");

        KShopPlayer[] shopPlayers = new KShopPlayer[players.Length];

        // An empty name hides the helper icon and clears both labels.
        if (playerName == string.Empty) {
            _icon.gameObject.SetActive (false);
            _iconNameLabel.text = string.Empty;
            _iconAbiLabel.text = string.Empty;

        }
        else if (playerName == "All_Player") {
            _icon.gameObject.SetActive(false);
            _iconNameLabel.text = "所有角色";
            // Only Pet_09 and Pet_10 get a description here; for any other pet _iconAbiLabel keeps
            // its previous text.
            if (currPet.itemName == "Pet_09")
            {
                _iconAbiLabel.text = KPurchasingItemManager.Instance.RelationshipDescriptionForPetAndPlayer("Pet_09", "All_Player");
            }
            else if (currPet.itemName == "Pet_10")
            {
                _iconAbiLabel.text = KPurchasingItemManager.Instance.RelationshipDescriptionForPetAndPlayer("Pet_10", "All_Player");
            }
        }
        else {
            _icon.gameObject.SetActive(true);

            // The search stops at the first shop player whose itemName matches; with no match the
            // icon stays active but its sprite and labels are not set here.
            for (int i = 0; i < shopPlayers.Length; i++) {
                shopPlayers[i] = players[i] as KShopPlayer;

                if (shopPlayers[i].itemName == playerName) {
                    KNGUIUtils.SetIcon (ref _icon, shopPlayers[i].iconName, false);
                    _iconNameLabel.text = shopPlayers[i].itemDisplayName;
                    _iconAbiLabel.text = currPet.relationDescription;
                    break;
                }
            }
        }

        Refresh ();
    }

    public override void OpenCompleted () {
        base.OpenCompleted ();

        if (_bottomWidget != null) {
            // All three handlers, including the upgrade button's, are attached only when the
            // bottom bar exists.
            UIEventListener.Get (_upgradeButton).onClick += ClickUpgrade;
            UIEventListener.Get (_bottomWidget.returnButton).onClick += ClickReturn;
            UIEventListener.Get (_bottomWidget.redButton).onClick += ClickStake;
        }

        // This second Refresh runs after ClickStake was attached above, so for an upgradable pet
        // it wipes the red button's handlers and leaves only ClickBuyFull; a pet not yet owned
        // keeps ClickStake.
        Refresh ();
    }

    #region refresh UI
    // 刷新宠物显示
    private void Refresh () {
        // Rarity icon comes from the pet's rarityDescription.
        KNGUIUtils.SetRarity (ref _levelIcon, currPet.rarityDescription);

        //宠物名称
        _nameLabel.text = currPet.itemDisplayName;

        //等级
        _currLLabel.text = currPet.currLevelString;

        #region 宠物基本资料和等级信息
        _basicLabel.text = currPet.itemDescription;

        //宠物基本资料和等级信息
        _currLLabel1.text = "等级信息";
        //用户未持有宠物
        if (currPet.itemLocked) {
            // Not-owned state: the red button offers getting the pet, which opens the egg screen
            // through ClickStake, and all level and upgrade widgets are hidden.
            _bottomWidget.ShowRedButton ("获取宠物");

            _notGetSprite.SetActive (true);
            _getSprite.SetActive (false);

            _currLLabel1.text = string.Empty;
            _petCurrLevelLabel.text = string.Empty;

            _petLevelBar.gameObject.SetActive (false);

            _currLevelAbiLabel.gameObject.SetActive (false);
            _currLAbiLabel.text = string.Empty;
            _nextLevelAbiLabel.gameObject.SetActive (false);
            _nextLevelNoticeLabel.gameObject.SetActive (false);
            _nextLAbiLabel.text = string.Empty;
            _upgradeButton.SetActive (false);
            _upgradeLabel.gameObject.SetActive (false);
            _priceLabelBg.gameObject.SetActive (false);
            _priceLabel.gameObject.SetActive (false);

            _notGetLabel.gameObject.SetActive (true);
            _notGetLabel.text = "未获取";
            _notGetAbiLabel.gameObject.SetActive (true);

            // Uses the first level's description, so levelInfos needs at least one entry.
            _notGetAbiDisLabel.text = currPet.levelInfos[0].levelDescription;

            // The ability bar shows one step out of maxLevel; for example maxLevel 20 gives 0.05.
            _petAbiBar.value = 1.0f / currPet.maxLevel;

        } else {
            _petLevelBar.gameObject.SetActive (true);

            //已解锁宠物并达到最大等级
            if (!currPet.canUpgrade) {
                // Owned but unable to upgrade is treated as max level, so the buy-full offer is
                // removed.
                _bottomWidget.HideBuyFullButton ();

                // The buy-full texture is shown only when KUser.selectPetIsUpgradeFull is set;
                // Refresh never hides it.
                if (KUser.selectPetIsUpgradeFull) {
                    _buyFullTexture.gameObject.SetActive (true);
                    _buyFullAbiLabel.text = ("每局游戏开局时获得免费的省心起跑效果");
                }

                _notGetSprite.SetActive (true);
                _getSprite.SetActive (false);

                _currLLabel1.text = string.Empty;

                _petLevelBar.value = 1f;
                _petCurrLevelLabel.text = "等级:" + currPet.maxLevel.ToString ();

                _currLevelAbiLabel.gameObject.SetActive (false);
                _currLAbiLabel.text = string.Empty;
                _nextLevelAbiLabel.gameObject.SetActive (false);
                _nextLAbiLabel.text = string.Empty;
                _upgradeButton.SetActive (false);
                _upgradeLabel.gameObject.SetActive (false);
                _priceLabelBg.gameObject.SetActive (false);
                _priceLabel.gameObject.SetActive (false);
                _nextLevelNoticeLabel.gameObject.SetActive (false);

                _notGetLabel.text = "宠物等级MAX";
                _notGetAbiLabel.gameObject.SetActive (true);
                _petAbiBar.value = 1;
                // Shows the last level's description, so levelInfos needs at least one entry.
                _notGetAbiDisLabel.text = currPet.levelInfos[currPet.levelInfos.Length - 1].levelDescription;

            } else {

                //用户未达到解锁宠物可升级的最大等级
                _bottomWidget.ShowBuyFullButton ("购买后自带省心起跑道具效果");
                _bottomWidget.ShowButtonFX (_bottomWidget.redButton.transform);
                // Assigning null first drops every handler on the red button, including
                // ClickStake, so repeated Refresh calls leave exactly one ClickBuyFull.
                UIEventListener.Get (_bottomWidget.redButton).onClick = null;
                UIEventListener.Get (_bottomWidget.redButton).onClick += ClickBuyFull;

                _notGetSprite.SetActive (false);
                _getSprite.SetActive (true);

                // Inside this block only the money type and price last; both description labels
                // are overwritten further down, with their sources swapped.
                if (currPet.currLevel < currPet.maxLevel) {
                    _currLAbiLabel.text = currPet.levelInfos[currPet.currLevel].levelDescription;

                    KShopUpgradeProduct.LevelInfo levelInfo = currPet.levelInfos[currPet.currLevel];
                    _priceLabelBg.SetMoneyType (levelInfo.moneyType);
                    _nextLAbiLabel.text = currPet.currLevelDescription;
                    _priceLabel.text = currPet.currLevelPrice.ToString ();
                }

                // The float casts avoid integer division: currLevel 3 of maxLevel 10 gives 0.3
                // instead of 0.
                _petAbiBar.value = (float)currPet.currLevel / (float)currPet.maxLevel;
                _petLevelBar.value = (float)currPet.currLevel / (float)currPet.maxLevel;
                _petCurrLevelLabel.text = "等级:" + currPet.currLevel.ToString ();

                _currLevelAbiLabel.gameObject.SetActive (true);
                _currLAbiLabel.text = currPet.currLevelDescription;
                _nextLevelAbiLabel.gameObject.SetActive (true);
                // Entry currLevel of levelInfos is shown as the next level's ability, so with
                // currLevel 3 the text comes from levelInfos[3].
                _nextLAbiLabel.text = currPet.levelInfos[currPet.currLevel].levelDescription;
                _upgradeButton.SetActive (true);
                _nextLevelNoticeLabel.gameObject.SetActive (true);
                _upgradeLabel.gameObject.SetActive (true);
                _priceLabelBg.gameObject.SetActive (true);
                _priceLabel.gameObject.SetActive (true);

                _notGetLabel.text = string.Empty;
                _notGetAbiLabel.gameObject.SetActive (false);
                _notGetAbiDisLabel.text = string.Empty;
            }
        }

        #endregion
    }
    #endregion

    #region ui 事件
    //关闭时同时关闭顶部和底部栏
    public override void Close () {
        // Closes both bars before this page itself.
        _topWidget.Close ();
        _bottomWidget.Close ();

        base.Close ();
    }


    //直接购买宠物满级升级
    private void ClickBuyFull (GameObject button) {
        // Requests a PetFull upgrade; the result goes through the same NetCallback as a
        // single-level upgrade.
        KUINetwork.Callback += NetCallback;
        KUINetwork.Upgrade (KPacketUpgrade.UpgradeType.PetFull, currPet.id);
    }

    ///<summary>
    /// 升级宠物
    ///</summary>
    private void ClickUpgrade (GameObject button) {
        // Completes every running HOTween tween so an earlier click's animation ends before the
        // new one starts.
        Holoville.HOTween.HOTween.Complete ();
        //按钮动画
        KAnimationEffectConfig.Instance.StartAnimationByName ("buttonClick", button.gameObject.transform);


        // Subscribe before sending; NetCallback removes itself on the result.
        KUINetwork.Callback += NetCallback;
        KUINetwork.Upgrade (KPacketUpgrade.UpgradeType.Pet, currPet.id);
    }

    //打开盲猜界面
    private void ClickStake (GameObject button) {
        // Closing first also closes both bars before the egg screen opens.
        Close ();
        KNGUIController.Instance.CreateWidget ("KEggWidget", false, true);
    }

    void NetCallback (bool result) {
        // Unsubscribing on every result means one request produces one handled callback.
        KUINetwork.Callback -= NetCallback;

        if (result) {
            GameObject fx = Resources.Load (KNGUIUtils.FXPath + "upgradeLevelFx") as GameObject;
            // The effect is placed under the model anchor, and its render queue is set relative to
            // the TL texture's widget with the FRONT type.
            GameObject go = TransformUtils.Instantiate (fx, this._modelAnchor);

            KNGUIUtils.RefreshRQByWidget (this._petS.GetComponent<UIWidget>(), RenderQueueModifier.RenderType.FRONT, go);

            KSoundManager.PlayAudio (Resources.Load (KNGUIUtils.UISoundPath + "upgrade") as AudioClip);

            Refresh ();
            // The coupon offer needs the online config key to equal "true" and a version outside
            // the four listed Android variants.
            if(KConfig.Instance.GetOnlineConfig("suning2").Equals("true") &&
               KConfig.Instance.version != KConfig.versionEnum.androidDianxin &&
                KConfig.Instance.version != KConfig.versionEnum.androidLiantong &&
                KConfig.Instance.version != KConfig.versionEnum.androidYidong &&
                KConfig.Instance.version != KConfig.versionEnum.android_mobileMM )
            {
                // Levels 5, 10 and 15 each have their own KNGUIConfigs flag, so each coupon is
                // offered only while its flag is false; reaching level 10 with suningCoupon2 false
                // offers it.
                if ((currPet.currLevel == 5 && !KNGUIConfigs.suningCoupon1)||
                    (currPet.currLevel == 10 && !KNGUIConfigs.suningCoupon2)||
                    (currPet.currLevel == 15 && !KNGUIConfigs.suningCoupon3))
                {
                    // Runs before the text is built because it sets _suningMoney, which the
                    // message shows.
                    chargeSuningConpon(currPet.currLevel);
                    suningGift = "恭喜你的"+ currPet.itemDisplayName+"升级到"+currPet.currLevel+"级，村长在这里奖励你"
                    +_suningMoney+"元苏宁易购券，赶紧下载苏宁易购畅快购物吧~";
                    KNGUIController.Instance.OpenGetGiftDialog(suningGift, OpenSuNingWeb, "领取",false);
                }
            }
        }
    }
    private void chargeSuningConpon(int level)
    {
        // Level 5 gives 10, level 10 gives 20 and level 15 gives 50, each setting its matching
        // flag; any other level changes nothing.
        switch(level)
        {
            case 5:
                KNGUIConfigs.suningCoupon1 = true;
                _suningMoney = 10;
                break;
            case 10:
                KNGUIConfigs.suningCoupon2 = true;
                _suningMoney = 20;
                break;
            case 15:
                KNGUIConfigs.suningCoupon3 = true;
                _suningMoney =50;
                break;
        }
    }
    private void OpenSuNingWeb()
    {
        // Passes 1001 and the amount times 100; for example 20 becomes 2000.
        KNGUIController.OpenSuningWeb(1001,_suningMoney*100);
    }
    #endregion

    //编辑器呢利用反射调用GetComponentsInChildren时会调用这个方法
    public override void OnEnable () {
        base.OnEnable ();

        _currLAbiLabel = GetGOById ("currLAbiLabel").GetComponent<UILabel> ();
        _nextLAbiLabel = GetGOById ("nextLAbiLabel").GetComponent<UILabel> ();
        _nameLabel = GetGOById ("nameLabel").GetComponent<UILabel> ();
        // Several ids differ from their field names, such as upgradeBLabel here and nextLevelTitle
        // below.
        _upgradeLabel = GetGOById ("upgradeBLabel").GetComponent<UILabel> ();
        _currLLabel = GetGOById ("currLLabel").GetComponent<UILabel> ();
        _maxLLabel = GetGOById ("maxLLabel").GetComponent<UILabel> ();
        _comboLabel = GetGOById ("comboLabel").GetComponent<UILabel> ();
        _basicLabel = GetGOById ("basicLabel").GetComponent<UILabel> ();
        _currLLabel1 = GetGOById ("currLLabel1").GetComponent<UILabel> ();
        _nextLLabel = GetGOById ("nextLLabel").GetComponent<UILabel> ();
        _upgradeButton = GetGOById ("upgradeButton");
        _priceLabel = GetGOById ("priceLabel").GetComponent<UILabel> ();
        _lineageLabel = GetGOById ("lineageLabel").GetComponent<UILabel> ();
        _priceLabelBg = GetGOById ("priceLabelBg").GetComponent<KNGUIPriceBg> ();
        _iconAbiLabel = GetGOById ("iconAbiLabel").GetComponent<UILabel> ();
        _iconNameLabel = GetGOById ("iconNameLabel").GetComponent<UILabel> ();
        _nextLevelAbiLabel = GetGOById ("nextLevelAbiLabel").GetComponent<UILabel> ();
        _currLevelAbiLabel = GetGOById ("currLevelAbiLabel").GetComponent<UILabel> ();
        _maxLevelLabel = GetGOById ("maxLevelLabel").GetComponent<UILabel> ();
        _notGetAbiDisLabel = GetGOById ("notGetAbiDisLabel").GetComponent<UILabel> ();
        _notGetAbiLabel = GetGOById ("notGetAbiLabel").GetComponent<UILabel> ();
        _notGetLabel = GetGOById ("notGetLabel").GetComponent<UILabel> ();
        _nextLevelNoticeLabel = GetGOById ("nextLevelTitle").GetComponent<UILabel> ();
        _petAbiBar = GetGOById ("petAbiBar").GetComponent<UISlider> ();
        _petLevelBar = GetGOById ("petLevelBar").GetComponent<UISlider> ();
        _petCurrLevelLabel = GetGOById ("cuLevelLabel").GetComponent<UILabel> ();
        _buyFullAbiLabel = GetGOById ("buyFullAbiLabel").GetComponent<UILabel> ();

        // These lookups follow the fixed child hierarchy; _getSprite is the B child, and _petS is
        // TL's texture, used by NetCallback for the effect's render queue.
        _modelAnchor = transform.Find ("TL/modelAnchor");

        _notGetSprite = transform.Find ("NoneGetSprite").gameObject;
        _getSprite = transform.Find ("B").gameObject;
        _icon = transform.Find ("TR2/icon").GetComponent<UISprite> ();
        _nextGetSprite = transform.Find ("B/nextSprite").gameObject;
        _petS = transform.Find ("TL").GetComponent<UITexture>();
        _levelIcon = transform.Find ("TL/levelIcon").GetComponent<UISprite> ();
        _buyFullTexture = transform.Find ("buyFullTexture").gameObject;
    }
}
