/*
 * Shows one character's detail page (name, description, 3D model, linked pets and five stat rows)
 * and sends upgrade requests for it. Open resolves the static currPlayer, creates the top and
 * bottom bar widgets, builds the model and pet slots, then calls Refresh, which fills every row
 * and the next-level preview from KPurchasingItemManager data. OpenCompleted wires the buttons and
 * sets _openCompleted, so later Refresh calls also re-run the new-player guide. An upgrade click
 * subscribes NetCallback to KUINetwork.Callback before sending; on success the callback plays
 * effects, refreshes the page and may offer a coupon at level 5, 10 or 15.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class KCharacterDetailWidget : KNGUIWidget
{

    /// <summary>
    /// Static, so a player set before Open is kept between openings; Open only loads the selected
    /// player when this is null.
    /// </summary>
    public static KShopPlayer currPlayer;
    private UILabel _nameLabel;
    private UILabel _skillLabel;
    private UILabel _levelLabel;
    private UILabel _pet1Label;
    private UILabel _pet2Label;

    private UILabel _costLabel;
    private UISprite _pet1;
    private UISprite _pet2;

    private GameObject _petButton;
    private GameObject _maxLevelButton;

    private Transform _t;
    private Transform _modelAnchor;
    private GameObject _upgradeButton;
    /// <summary>
    /// Names of the pets linked to the current player; Open shows pet slots only when it holds one
    /// or two entries.
    /// </summary>
    private List<string> petList = new List<string>();

    private UISprite _treasureIcon;
    private UISprite _characterIcon;
    private UITexture _playerS;

    /// <summary>
    /// Gift dialog text, built in NetCallback only when a coupon is granted.
    /// </summary>
    private string suningGift;

    private UISprite[] _hpSprites;
    /// <summary>
    /// OnEnable fills this with five entries, one per stat row: index 0 HP, 1 coin bonus, 2 score
    /// bonus, 3 and 4 the two skill rows; _bar2Labels, _upSprites and _upLabels use the same
    /// indexing.
    /// </summary>
    private UILabel[] _barLabels;
    private UILabel[] _bar2Labels;
    private UISprite[] _upSprites;
    private UILabel[] _upLabels;
    /// <summary>
    /// Four sliders for rows 2 to 5, so _upBars[i] belongs to row i+2; row 1 (HP) uses _hpbar
    /// instead.
    /// </summary>
    private UISlider[] _upBars;
    private UISlider _hpbar;
    private UISprite _skillSprite;
    private UISprite _skillSprite2;
    private UISprite _hpSprite;
    private Transform _hpRow;
    private UILabel _rightTitle;

    /// <summary>
    /// Foreground sprites of the four _upBars, same index; Refresh hides one whenever its bar value
    /// is exactly 0.
    /// </summary>
    private UISprite[] _greenBar;

    private KTopWidget _topWidget;
    private KBottomWidget _bottomWidget;

    /// <summary>
    /// HP values as returned by the manager divided by 10; every label multiplies them by 10 again.
    /// </summary>
    private float nowLife;
    private float maxLife;
    private float nextLife;
    /// <summary>
    /// Coupon amount for the level just reached: 10, 20 or 50.
    /// </summary>
    private int _suningMoney;
    /// <summary>
    /// The two major skill values of the character item: now is the current value, min is level 1,
    /// max is maxLevel, next is currLevel + 1.
    /// </summary>
    private float _nowSkill1;
    private float _nowSkill2;
    private float _maxSkill1;
    private float _maxSkill2;
    private float _nextSkill1;
    private float _nextSkill2;
    private float _minSkill1;
    private float _minSkill2;
    /// <summary>
    /// Set at the end of OpenCompleted; until then Refresh skips RefreshGuide.
    /// </summary>
    private bool _openCompleted;

    #region implemented abstract members of KNGUIWidget

    public override void Open()
    {
        base.Open();

        if (currPlayer == null)
        {
            currPlayer = KShop.Instance.GetPlayer(KUser.selectPlayer);
        }

        // "Player_03" gets a different second skill icon; all other players share the same one.
        string skillIcon = KNGUIUtils.GetSkillIconByName(currPlayer.itemName);
        KNGUIUtils.SetIcon(ref _skillSprite, skillIcon);
        if (currPlayer.itemName.Equals("Player_03"))
        {
            KNGUIUtils.SetIcon(ref _skillSprite2, "dadRevive");
        }
        else
        {
            KNGUIUtils.SetIcon(ref _skillSprite2, "186");
        }

        // Outside a game (no game mode instance, or not in game) the top bar is created and the
        // pet button shown; during a game the pet button is hidden and no top bar exists.
        if (KIGameMode.Instance == null || !KIGameMode.Instance.isInGame)
        {
            _topWidget = KNGUIController.Instance.CreateWidget("KTopWidget") as KTopWidget;
            _petButton.SetActive(true);
        }
        else
        {
            _petButton.SetActive(false);
        }

        // The bottom widget's start button is hidden here; its return button is hooked up in
        // OpenCompleted.
        _bottomWidget = KNGUIController.Instance.CreateWidget("KBottomWidget") as KBottomWidget;
        if (_bottomWidget != null)
        {
            _bottomWidget.startButton.SetActive(false);
        }

        _nameLabel.text = currPlayer.itemDisplayName;
        _skillLabel.text = currPlayer.itemDescription;
        // The model is built under _modelAnchor, turned 180 degrees on Y and scaled by 60, only
        // when the player manager returns a prefab; otherwise _t keeps its earlier value.
        GameObject go = KPlayerManager.Instance.GetPlayerModel(currPlayer.itemName);
        if (go != null)
        {
            _t = KNGUIUtils.Instance.CreateModel(go, Vector3.zero, new Vector3(0f, 180f, 0f), new Vector3(60f, 60f, 60f), _modelAnchor, "UI");
        }

        petList = KPurchasingItemManager.Instance.PetNameArrayForRelationshipPlayer(currPlayer.itemName);
        KShopItem[] pets = KShop.Instance.GetGroupItems("pet");
        // Each shop item in the "pet" group is cast to KShopPet so its icon name and display name
        // can be read.
        KShopPet[] shopPets = new KShopPet[pets.Length];
        for (int j = 0; j < shopPets.Length; j++)
        {
            shopPets[j] = pets[j] as KShopPet;
        }

        // Zero or more than two linked pets hide both slots and clear both labels.
        if (petList.Count == 0 || petList.Count > 2)
        {
            _pet1.gameObject.SetActive(false);
            _pet2.gameObject.SetActive(false);
            _pet1Label.text = string.Empty;
            _pet2Label.text = string.Empty;

        }
        else if (petList.Count == 1)
        {
            _pet1.gameObject.SetActive(true);
            _pet2.gameObject.SetActive(false);
            _pet2Label.text = string.Empty;
            // The first shop pet whose itemName matches fills slot 1; if none match, the slot
            // keeps whatever icon and label it had before.
            for (int i = 0; i < shopPets.Length; i++)
            {
                if (shopPets[i].itemName == petList[0])
                {
                    KNGUIUtils.SetIcon(ref _pet1, shopPets[i].iconName);
                    _pet1Label.text = shopPets[i].itemDisplayName;
                    break;
                }
            }
        }
        else
        {
            _pet1.gameObject.SetActive(true);
            _pet2.gameObject.SetActive(true);
            // Both names are checked against every pet without breaking, so a single pass can fill
            // both slots from different entries.
            for (int i = 0; i < shopPets.Length; i++)
            {
                if (shopPets[i].itemName == petList[0])
                {
                    KNGUIUtils.SetIcon(ref _pet1, shopPets[i].iconName);
                    _pet1Label.text = shopPets[i].itemDisplayName;
                }
                if (shopPets[i].itemName == petList[1])
                {
                    KNGUIUtils.SetIcon(ref _pet2, shopPets[i].iconName);
                    _pet2Label.text = shopPets[i].itemDisplayName;
                }
            }
        }
        // This first Refresh runs before OpenCompleted, while _openCompleted is still false, so
        // the guide is left alone here.
        Refresh();
    }

    #endregion
    public override void OpenCompleted()
    {
        base.OpenCompleted();
        // Button handlers are attached only once opening has completed.
        UIEventListener.Get(_upgradeButton).onClick += ClickUpgrade;
        UIEventListener.Get(_maxLevelButton).onClick += ClickBuyFull;
        UIEventListener.Get(_petButton).onClick += OpenPet;
        if (_bottomWidget != null)
        {
            UIEventListener.Get(_bottomWidget.returnButton).onClick += ClickReturn;
        }
        // Runs the guide once now; every later Refresh repeats it because _openCompleted becomes
        // true next.
        RefreshGuide();
        _openCompleted = true;
    }

    /// <summary>
    /// Drives the forced tutorial step when the achievement id is 2 and the main quest step is 2.
    /// Below level 5 it points the guide at the upgrade button with ClickUpgrade as its action;
    /// from level 5 up it removes the marker, sets the quest step to 0 so this branch is not
    /// entered again, and points the guide at the bottom widget's return button with ClickReturn
    /// instead.
    /// </summary>
    private void RefreshGuide()
    {
        //new player guide
        if (KNGUIUtils.GetAchID() == 2 && KNGUIConfigs.MainQuestStep == 2)
        {
            GameObject labelBack = GetGOById("upgradeLabel");
            Transform mark = labelBack.transform.Find("mark");
            Transform hand = labelBack.transform.Find("hand");
            if (currPlayer.currLevel < 5)
            {
                // Any mark and hand already under upgradeLabel are destroyed before the guide is
                // added again on the upgrade button.
                if (mark != null)
                {
                    Destroy(mark.gameObject);
                    Destroy(hand.gameObject);
                }
                KNGUIUtils.AddForceGuide(labelBack, _upgradeButton, 30f, 20f, ClickUpgrade);
            }
            else
            {
                Destroy(mark.gameObject);
                Destroy(hand.gameObject);
                KNGUIConfigs.MainQuestStep = 0;
                KNGUIUtils.AddForceGuide(_bottomWidget.returnButton.GetComponentInChildren<UISprite>().gameObject, _bottomWidget.returnButton, 40f, 35f, ClickReturn);
            }
        }
    }
    /// <summary>
    /// Recomputes every stat row from the current and max level and, below max level, the
    /// next-level preview, arrows and upgrade cost.
    /// </summary>
    private void Refresh()
    {
        if (_openCompleted)
        {
            RefreshGuide();
        }
        _levelLabel.text = "LV." + currPlayer.currLevel;
        // HP is divided by 10 and multiplied back for display: 250 at the current level and 400 at
        // max give nowLife 25 and maxLife 40, a bar at 0.625 and the text "250/400".
        nowLife = KPurchasingItemManager.Instance.MaxHPDescriptionOfPlayerWithLevel(currPlayer.itemName, currPlayer.currLevel) / 10f;
        maxLife = KPurchasingItemManager.Instance.MaxHPDescriptionOfPlayerWithLevel(currPlayer.itemName, currPlayer.maxLevel) / 10f;
        float num = nowLife / 2;
        int numInt = (int)num / 8 + 2;
        int nowDepth = _hpSprite.depth;

        _hpbar.value = nowLife / maxLife;
        _barLabels[0].text = "血量";
        _bar2Labels[0].text = nowLife * 10 + "/" + maxLife * 10;

        // Coin and score bonuses are fractions shown as percentages, so 0.15 appears as "+15%";
        // each bar is the current value over the maxLevel value.
        float nowCoin = KPurchasingItemManager.Instance.PlayerCoinAdditionalValue(currPlayer.itemName);
        float maxCoin = KPurchasingItemManager.Instance.PlayerCoinAdditionalValue(currPlayer.itemName, currPlayer.maxLevel);
        _barLabels[1].text = "银币";
        _bar2Labels[1].text = "+" + nowCoin * 100 + "%";
        _upBars[0].value = nowCoin / maxCoin;

        float nowScore = KPurchasingItemManager.Instance.PlayerScoreAdditionalValue(currPlayer.itemName, currPlayer.currLevel);
        float maxScore = KPurchasingItemManager.Instance.PlayerScoreAdditionalValue(currPlayer.itemName, currPlayer.maxLevel);
        _barLabels[2].text = "得分";
        _bar2Labels[2].text = "+" + nowScore * 100 + "%";
        _upBars[1].value = nowScore / maxScore;

        // The cast assumes the purchasing item for this player is a KCharacterPropertyItem.
        KCharacterPropertyItem proItem = KPurchasingItemManager.Instance.GetPurchasingItemByName(currPlayer.itemName) as KCharacterPropertyItem;
        _nowSkill1 = proItem.GetPlayerMajorSkillValue();
        _nowSkill2 = proItem.GetPlayerMajorSkillValue2();
        _minSkill1 = proItem.GetPlayerMajorSkillValueOfLevel(1);
        _minSkill2 = proItem.GetPlayerMajorSkillValue2OfLevel(1);
        _maxSkill1 = proItem.GetPlayerMajorSkillValueOfLevel(currPlayer.maxLevel);
        _maxSkill2 = proItem.GetPlayerMajorSkillValue2OfLevel(currPlayer.maxLevel);
        // For "Player_03", skill value 1 drives row 4 (bar index 2) and value 2 drives row 5 (bar
        // index 3); both fill as the value rises from level 1 to max.
        if (currPlayer.itemName.Equals("Player_03"))
        {
            // When level 1 and max share a value the bar is shown full, which also avoids dividing
            // by zero.
            if (_maxSkill1 == _minSkill1)
            {
                _upBars[2].value = 1;
            }
            else
            {
                _upBars[2].value = (_nowSkill1 - _minSkill1) / (_maxSkill1 - _minSkill1);
            }
			
			
            if (_maxSkill2 == _minSkill2)
            {
                _upBars[3].value = 1;
            }
            else
            {
                _upBars[3].value = (_nowSkill2 - _minSkill2) / (_maxSkill2 - _minSkill2);
            }

            _barLabels[3].text = "恢复体力";
            _bar2Labels[3].text = _nowSkill1.ToString();

            _barLabels[4].text = "复活次数";
            _bar2Labels[4].text = _nowSkill2.ToString();
        }
        else
        {
            // For other players the rows swap: value 2 fills row 4 and value 1 fills row 5, and
            // value 1 counts as progress while it drops from its level-1 value. With min 10, max 6
            // and now 8 the bar is (10 - 8) / (10 - 6) = 0.5.
            if (_maxSkill1 == _minSkill1)
            {
                _upBars[3].value = 1;
            }
            else
            {
                _upBars[3].value = (_minSkill1 - _nowSkill1) / (_minSkill1 - _maxSkill1);
            }
			
			
            if (_maxSkill2 == _minSkill2)
            {
                _upBars[2].value = 1;
            }
            else
            {
                _upBars[2].value = (_nowSkill2 - _minSkill2) / (_maxSkill2 - _minSkill2);
            }
			
            _barLabels[3].text = "技能时间";
            _bar2Labels[3].text = _nowSkill2 + "秒";

            _barLabels[4].text = "技能间隔";
            _bar2Labels[4].text = _nowSkill1 + "秒";
        }

        // The preview is only built below max level; at max every arrow and both upgrade buttons
        // are hidden.
        if (currPlayer.currLevel != currPlayer.maxLevel)
        {
            nextLife = KPurchasingItemManager.Instance.MaxHPDescriptionOfPlayerWithLevel(currPlayer.itemName, currPlayer.currLevel + 1) / 10f;
            float nextCoin = KPurchasingItemManager.Instance.PlayerCoinAdditionalValue(currPlayer.itemName, currPlayer.currLevel + 1);
            float nextScore = KPurchasingItemManager.Instance.PlayerScoreAdditionalValue(currPlayer.itemName, currPlayer.currLevel + 1);
            _nextSkill1 = proItem.GetPlayerMajorSkillValueOfLevel(currPlayer.currLevel + 1);
            _nextSkill2 = proItem.GetPlayerMajorSkillValue2OfLevel(currPlayer.currLevel + 1);
			
            // Next-level HP is shown against the max, scaled back by 10 like the current row.
            _upLabels[0].text = nextLife * 10 + "/" + maxLife * 10;
            _upLabels[1].text = nextCoin * 100 + "%";
            _upLabels[2].text = nextScore * 100 + "%";
            // An arrow is shown only where the next level changes that row's value.
            if (nowCoin == nextCoin)
            {
                _upSprites[1].gameObject.SetActive(false);
            }
            else
            {
                _upSprites[1].gameObject.SetActive(true);
            }
            if (nowScore == nextScore)
            {
                _upSprites[2].gameObject.SetActive(false);
            }
            else
            {
                _upSprites[2].gameObject.SetActive(true);
            }
            // The preview labels and arrows follow the same row swap as the bars above.
            if (currPlayer.itemName.Equals("Player_03"))
            {
                _upLabels[4].text = proItem.GetPlayerMajorSkillValue2OfLevel(currPlayer.currLevel + 1).ToString();
                _upLabels[3].text = proItem.GetPlayerMajorSkillValueOfLevel(currPlayer.currLevel + 1).ToString();

                if (_nowSkill1 == _nextSkill1)
                {
                    _upSprites[3].gameObject.SetActive(false);
                }
                else
                {
                    _upSprites[3].gameObject.SetActive(true);
                }
                if (_nowSkill2 == _nextSkill2)
                {
                    _upSprites[4].gameObject.SetActive(false);
                }
                else
                {
                    _upSprites[4].gameObject.SetActive(true);
                }
            }
            else
            {
                _upLabels[3].text = proItem.GetPlayerMajorSkillValue2OfLevel(currPlayer.currLevel + 1).ToString();
                _upLabels[4].text = proItem.GetPlayerMajorSkillValueOfLevel(currPlayer.currLevel + 1).ToString();

                if (_nowSkill1 == _nextSkill1)
                {
                    _upSprites[4].gameObject.SetActive(false);
                }
                else
                {
                    _upSprites[4].gameObject.SetActive(true);
                }
                if (_nowSkill2 == _nextSkill2)
                {
                    _upSprites[3].gameObject.SetActive(false);
                }
                else
                {
                    _upSprites[3].gameObject.SetActive(true);
                }
            }

            // levelInfos is indexed by currLevel - 1, so upgrading from level 1 costs
            // levelInfos[0].requiredMoney; currLevel must be at least 1.
            _costLabel.text = currPlayer.levelInfos[currPlayer.currLevel - 1].requiredMoney.ToString();
        }
        else
        {

            for (int i = 0; i < 5; i++)
            {
                _upSprites[i].gameObject.SetActive(false);
            }
            _upgradeButton.SetActive(false);
            _maxLevelButton.SetActive(false);

        }
        // A bar at exactly 0, such as a skill bar at level 1 where now equals min, has its green
        // foreground hidden.
        for (int i = 0; i < 4; i++)
        {
            if (_upBars[i].value == 0)
            {
                _greenBar[i].gameObject.SetActive(false);
            }
            else
            {
                _greenBar[i].gameObject.SetActive(true);
            }
        }
    }

    #region IKOpenCloseAction implementation

    /// <summary>
    /// Closes the top and bottom widgets that Open created, unhooking the return handler first,
    /// then closes this widget.
    /// </summary>
    public override void Close()
    {
        if (_topWidget != null)
        {
            _topWidget.Close();
        }
        if (_bottomWidget != null)
        {
            UIEventListener.Get(_bottomWidget.returnButton).onClick -= ClickReturn;
            _bottomWidget.Close();
        }

        base.Close();
    }
    #endregion

    /// <summary>
    /// Leaves this page for the egg widget and reports the "characherToPet" UI event.
    /// </summary>
    private void OpenPet(GameObject button)
    {
        Close();
        KNGUIController.Instance.CreateWidget("KEggWidget");
        KPlatform.Instance.OpenUiEvent("characherToPet");
    }

    /// <summary>
    /// Requests a PlayerFull upgrade for currPlayer.id; the reply goes to NetCallback, as with a
    /// single-level upgrade.
    /// </summary>
    private void ClickBuyFull(GameObject button)
    {
        KUINetwork.Callback += NetCallback;
        KUINetwork.Upgrade(KPacketUpgrade.UpgradeType.PlayerFull, currPlayer.id);
        KPlatform.Instance.OpenUiEvent("clickUpgradeFull_" + currPlayer.itemName);
    }

    private void ClickUpgrade(GameObject button)
    {
        // Finishes every running HOTween tween at once before starting the click animation on the
        // button.
        Holoville.HOTween.HOTween.Complete();
        KAnimationEffectConfig.Instance.StartAnimationByName("buttonClick", button.gameObject.transform);
        // Subscribing before the request is sent keeps the reply from being missed; NetCallback
        // removes itself, so each subscription handles one reply.
        KUINetwork.Callback += NetCallback;
        KUINetwork.Upgrade(KPacketUpgrade.UpgradeType.Player, currPlayer.id);
        KPlatform.Instance.OpenUiEvent("clickUpgrade_" + currPlayer.itemName);
    }

    /// <summary>
    /// Does nothing when the request failed. On success it attaches the upgrade effect under the
    /// model anchor, moves its render queue in front of the _playerS texture, plays the upgrade
    /// sound and refreshes the page.
    /// </summary>
    private void NetCallback(bool result)
    {
        KUINetwork.Callback -= NetCallback;
        if (result)
        {
            GameObject fxPrefab = Resources.Load(KNGUIUtils.FXPath + "upgradeLevelFx") as GameObject;
            GameObject fxGo = TransformUtils.Instantiate(fxPrefab, _modelAnchor);
            KNGUIUtils.RefreshRQByWidget(_playerS.GetComponent<UIWidget>(), RenderQueueModifier.RenderType.FRONT, fxGo);
            KSoundManager.PlayAudio(Resources.Load(KNGUIUtils.UISoundPath + "upgrade") as AudioClip);

            Refresh();

            // A coupon is offered only when the online config key checked here equals the string
            // "true" and the build version is none of the four android values listed.
            if (KConfig.Instance.GetOnlineConfig("suning2").Equals("true") && KConfig.Instance.version != KConfig.versionEnum.androidDianxin && KConfig.Instance.version != KConfig.versionEnum.androidLiantong && KConfig.Instance.version != KConfig.versionEnum.androidYidong && KConfig.Instance.version != KConfig.versionEnum.android_mobileMM)
            {
                // Each of levels 5, 10 and 15 grants at most once, guarded by its own flag in
                // KNGUIConfigs.
                if ((currPlayer.currLevel == 5 && KNGUIConfigs.suningCoupon1 == false) ||
                    (currPlayer.currLevel == 10 && KNGUIConfigs.suningCoupon2 == false) ||
                    (currPlayer.currLevel == 15 && KNGUIConfigs.suningCoupon3 == false))
                {
                    // Must run before the message text is built, since it sets the _suningMoney
                    // amount used in it.
                    chargeSuningConpon(currPlayer.currLevel);
                    suningGift = "恭喜你的" + currPlayer.itemDisplayName + "升级到" + currPlayer.currLevel + "级，村长在这里奖励你" + _suningMoney + "元苏宁易购券，赶紧下载苏宁易购畅快购物吧~";
                    KNGUIController.Instance.OpenGetGiftDialog(suningGift, OpenSuNingWeb, "领取", false);
                }
            }
        }

    }

    /// <summary>
    /// Marks the coupon flag for the given level and sets the amount: level 5 gives 10, 10 gives
    /// 20, 15 gives 50; any other level changes nothing.
    /// </summary>
    private void chargeSuningConpon(int level)
    {
        switch (level)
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
                _suningMoney = 50;
                break;
            default:
                break;
        }
    }

    private void OpenSuNingWeb()
    {
        // Passes the amount times 100, so 20 becomes 2000, together with the fixed value 1001.
        KNGUIController.OpenSuningWeb(1001, _suningMoney * 100);
    }

    #region implemented abstract members of KNGUIWidget
    /// <summary>
    /// Finds every child reference; the other methods all rely on these being set here.
    /// </summary>
    public override void OnEnable()
    {
        base.OnEnable();
        _nameLabel = GetGOById("nameLabel").GetComponent<UILabel>();
        _skillLabel = GetGOById("skillLabel").GetComponent<UILabel>();
        _levelLabel = GetGOById("levelLabel").GetComponent<UILabel>();
        _pet1Label = GetGOById("pet1Label").GetComponent<UILabel>();
        _pet2Label = GetGOById("pet2Label").GetComponent<UILabel>();
        _pet1 = transform.Find("LEFT/pet1").GetComponent<UISprite>();
        _pet2 = transform.Find("LEFT/pet2").GetComponent<UISprite>();
        _petButton = GetGOById("petButton");
        _maxLevelButton = GetGOById("maxLevelButton");
        _modelAnchor = transform.Find("TOP/left/modelAnchor");
        _upgradeButton = GetGOById("upgradeButton");
        _playerS = transform.Find("TOP/left/Texture").GetComponent<UITexture>();
        _costLabel = GetGOById("upCostLabel").GetComponent<UILabel>();
        _skillSprite = transform.Find("TOP/right/4/sprite").GetComponent<UISprite>();
        _skillSprite2 = transform.Find("TOP/right/5/sprite").GetComponent<UISprite>();
        _hpSprite = transform.Find("TOP/right/1/hp").GetComponent<UISprite>();
        _hpRow = transform.Find("TOP/right/1").transform;
        _rightTitle = GetGOById("rightTltle").GetComponent<UILabel>();
        _barLabels = new UILabel[5];
        _bar2Labels = new UILabel[5];
        _upSprites = new UISprite[5];
        _upLabels = new UILabel[5];
        _upBars = new UISlider[4];
        _greenBar = new UISprite[4];
        _hpbar = transform.Find("TOP/right/1/redBar1").GetComponent<UISlider>();
        // Rows are numbered 1 to 5 under TOP/right; the slider lookup skips i = 4 because only
        // rows 2 to 5 have green bars, so i = 0 reads greenBar1 under row 2.
        for (int i = 0; i < 5; i++)
        {
            _barLabels[i] = GetGOById("barLabel" + (i + 1)).GetComponent<UILabel>();
            _bar2Labels[i] = GetGOById("bar2Label" + (i + 1)).GetComponent<UILabel>();
            _upLabels[i] = GetGOById("upLabel" + (i + 1)).GetComponent<UILabel>();
            _upSprites[i] = transform.Find("TOP/right/" + (i + 1) + "/up").GetComponent<UISprite>();
            if (i != 4)
            {
                _upBars[i] = GetGOById("greenBar" + (i + 1)).GetComponent<UISlider>();
                _greenBar[i] = transform.Find("TOP/right/" + (i + 2) + "/greenBar" + (i + 1) + "/Foreground").GetComponent<UISprite>();
            }
        }
    }
    #endregion
}
