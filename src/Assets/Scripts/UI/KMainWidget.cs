/*
 * Runs the game's main menu screen: a sideways carousel of player characters, the selected pet
 * model, life, score and rank readouts, tutorial guides, promotional pop-ups and buttons that lead
 * to other screens. OnEnable caches child references. Open builds the top and bottom bars, the
 * carousel (PlayerInit) and its selection dots, then OpenCompleted shows guides or promotions and
 * attaches the click handlers. Left and Right tween a shared anchor, and ChangeCompleted redraws
 * every per-character panel once a move ends. Update polls KUser each frame to refresh the
 * readouts and to time pet sounds. Most navigation handlers call Close, which tears down the bars
 * and models, before they create the next widget.
 */
using UnityEngine;
using Holoville.HOTween;


public class KMainWidget : KNGUIWidget
{
	/// <summary>
	/// Set in OnEnable to the most recently enabled main widget; Close does not clear it.
	/// </summary>
	public static KMainWidget Instance;
	
	private UILabel _lifeLabel;
	private GameObject _lifeButton;
	private UILabel _rankLabel;
	private GameObject _rankButton;
	private UILabel _bestScoreLabel;
	private GameObject _rewardButton;
	private UILabel _nameLabel;
	private GameObject _leftButton;
	private GameObject _rightButton;
	private GameObject _characterButton;
	private GameObject _characterTitle;
	private GameObject _petButton;
	private GameObject _petTitle;
	private GameObject _itemButton;
	private GameObject _unLockButton;
	private GameObject _unLockBtnLabel;
	private GameObject _zuheTexture;
	private KNGUIPriceBg _priceBg;
	private UILabel _priceLabel;
	private UILabel _unlockLabel;
	private GameObject _itemTitle;
	
	private UILabel _worldLabel;
	private GameObject _lock;
	
	/// <summary>
	/// Static, so it outlives this widget: it holds the PlayTime value at which the timed gift last
	/// opened, and reopening the menu at that same PlayTime does not show the gift again.
	/// </summary>
	private static int _gift1Flag;
	
	private KTopWidget _topWidget;
	private KBottomWidget _bottomWidget;
	private GameObject fx;
	
	/// <summary>
	/// Both start at -1 so that Update's change checks fire on the first frame and fill the labels.
	/// </summary>
	private int _life = -1;
	private int _bestScore = -1;
	
	private UILabel _info1Level;
	private UILabel _info1Skill;
	
	private GameObject _zuheSkill;
	private UILabel _zuheInfol;
	private UILabel _zuheLabel;
	
	private UISprite _lifeSprite;
	private UILabel _unlockAbLabel;
	
	private GameObject _giftButton;
	private GameObject _giftFX;
	private GameObject giftFX;
	
	private UISprite _nameBg;
	private GameObject _eventButton;
	
	private UISprite _rarity;
	private GameObject _lockSprite;
	private UILabel _lockLabel;
	
	private GameObject _playerCollider;
	private GameObject _petCollider;
	
	private UILabel _upGradeTapLabel;
	private UISprite _upGradeTap;
	/// <summary>
	/// Levels left before max, set in ChangeCompleted before SetActive(bool) reads it to hide the
	/// upgrade tap when it is 0 or less.
	/// </summary>
	private int _toUpLevel;
	
	public KSelectDialogWidget selectDialogWidget;
	
	public bool isOpenMain = false;
	
	/// <summary>
	/// True while a carousel tween runs; Left and Right ignore input until ChangeCompleted clears
	/// it.
	/// </summary>
	private bool _changing;
	/// <summary>
	/// Index shared by _playerArr, _playerTrans and points.
	/// </summary>
	private int _currIndex;
	private KShopPlayer[] _playerArr;
	/// <summary>
	/// The models are children of _playerAnchor; scrolling moves only the anchor, never the models
	/// themselves.
	/// </summary>
	private Transform[] _playerTrans;
	private Transform _playerAnchor;
	private Transform _petTran;
	private int _worldRank;

	public override void Open()
	{	
		if (KUser.gameEntered && !KUser.gameGuided) {
			KUser.gameGuided = true;
		}
		KSoundManager.PlayMusic ("Sounds/BGM/prepare03", false);
		
		_topWidget = KNGUIController.Instance.CreateWidget ("KTopWidget", false, true) as KTopWidget;
		_bottomWidget = KNGUIController.Instance.CreateWidget ("KBottomWidget", false, true) as KBottomWidget;
		
		// StartInit and the start-button effect run only when the bottom bar was created.
		if (_bottomWidget != null) {
			_bottomWidget.returnButton.SetActive (true);
			_bottomWidget.settingsButton.SetActive (false);
			_bottomWidget.parentCButton.SetActive (true);
			
			StartInit ();
			_bottomWidget.ShowButtonFX (_bottomWidget.startButton.transform);
		}
		// isOpenMain is true only while base.Open and the gift-effect setup run.
		isOpenMain = true;
		base.Open ();
		_giftButton.SetActive(true);
		giftFX = TransformUtils.Instantiate(_giftFX, _giftButton.transform);
		// Adjusts the gift effect's render queue against the gift button widget with the FRONT
		// type.
		KNGUIUtils.RefreshRQByWidget(_giftButton.GetComponent<UIWidget>(), RenderQueueModifier.RenderType.FRONT, giftFX);
		isOpenMain = false;
		
		
		// Writes 180 into the raw quaternion y component, not an Euler angle in degrees.
		Quaternion rot = _leftButton.transform.localRotation;
		rot.y = 180;
		_leftButton.transform.localRotation = rot;
		// Order matters: PlayerInit fills _playerArr and _currIndex, CreatePoints needs
		// _playerArr, and SelectPoint needs the points array.
		PlayerInit ();
		CreatePoints ();
		SelectPoint (_currIndex);
		
		// The leaderboard index is zero-based, so index 0 shows rank 1.
		_rankLabel.text = "排名:" + (KLeaderboard.Instance.GetMyIndex () + 1);
		_rankButton.GetComponent<UISprite>().spriteName = KLeaderboard.GetLevelIcon (KLeaderboard.Instance.myLevel);
		_rankButton.transform.Find ("Sprite").GetComponent<UISprite>().spriteName = KLeaderboard.GetTitleIcon (KLeaderboard.Instance.myLevel);
		
		
		// fx first holds the prefab and is then replaced by its instance under anchorC; Close
		// destroys that instance.
		fx = Resources.Load(KNGUIUtils.FXPath + "mainFX") as GameObject;
		
		fx = TransformUtils.Instantiate(fx, KNGUIController.Instance.anchorC);
		
		// Starts the pet-sound timer; Update plays the first sound once _durationTime (2 seconds
		// at first) has passed.
		_soundTime1 = Time.time;
		// PlayCatSound later plays sounds through KGameSource.Instance.
		new KGameSource();
	}
	
	public override void OpenCompleted ()
	{
		base.OpenCompleted ();
		bool guideShown = false; // 是否显示引导
		// 显示主场景第二步引导
		if (KNGUIConfigs.MainQuestStep == 1) {
			// The step moves to 2 whenever a widget name is returned, even one matching none of
			// the three cases. An empty name resets it to 0.
			string achWidget = KNGUIUtils.GetAchWidget2 ();
			if(!KUtils.IsNullOrEmpty(achWidget)){
				if(achWidget.Equals("KCharacterDetailWidget")){
					// The guide gets the same handler that the button's own click listener uses.
					KNGUIUtils.AddForceGuide(_characterTitle, _characterButton, 90, 30, ClickCharacter);
					guideShown = true;
				}else if(achWidget.Equals("KPetWidget")){
					KNGUIUtils.AddForceGuide(_petTitle, _petButton, 75, 25, ClickPet);
					guideShown = true;
				}else if(achWidget.Equals("KEconomyWidget")){
					KNGUIUtils.AddForceGuide(_itemTitle, _itemButton, 75, 25, ClickItem);
					guideShown = true;
				}
				KNGUIConfigs.MainQuestStep = 2;
			} else {
				KNGUIConfigs.MainQuestStep = 0;
			}
		}
		KMission mission = KNGUIUtils.GetCurrMission ();
		// 提示领钻石
		if(mission != null && mission.id < 3 && mission.done){
			KNGUIUtils.AddForceGuide(_rewardButton, _rewardButton, 35, 30, ClickReward);
			guideShown = true;
		} else if(KMissionManager.Instance.HasDailyUnReward()||KMissionManager.Instance.HasAchievementUnReward()){
			KNGUIUtils.AddExclamationMark(_rewardButton, 35, 30, 0, 0);
		}
		
		// Marks the rank button while the player has no leaderboard name or cups can be claimed.
		if(KUtils.IsNullOrEmpty(KLeaderboard.Instance.myName) || KNGUIConfigs.canGetCups){
			KNGUIUtils.AddExclamationMark(_rankButton, 35, 30, 0, 0);
		}

		// Promotions run only when no guide was shown during this opening.
		if(!guideShown){
			// 每天随机第四次弹出一个时间限制的「打包」 （弹出规则：用户第四次进入游戏，去掉过失礼包的限制）
			int miaoshaRate = KUtils.ToInt(KConfig.Instance.GetOnlineConfig("miaosha"));
			// Example with miaosha at 30: at PlayTime 4 the gift always opens; at PlayTime 6 it
			// opens only when Random.Range(0, 100) gives 0 to 29, a 30% chance. _gift1Flag stops a
			// repeat at the same PlayTime.
			if(_gift1Flag != KNGUIConfigs.PlayTime && KConfig.Instance.version != KConfig.versionEnum.androidDianxin && miaoshaRate > 0){
				if(KNGUIConfigs.PlayTime == 4){
					KNGUIController.Instance.OpenGift(0);
					_gift1Flag = KNGUIConfigs.PlayTime;
				}else if(KNGUIConfigs.PlayTime > 4 && Random.Range(0, 100) < miaoshaRate){
					KNGUIController.Instance.OpenGift(0);
					_gift1Flag = KNGUIConfigs.PlayTime;
				}
			}
			
			// Three independent rolls in 0 to 99: a rate of 0 never shows its pop-up, 100 always
			// does, and several pop-ups can open together.
			int playerRate = KUtils.ToInt(KConfig.Instance.GetOnlineConfig("playerPackageRate"));
			int childRate = KUtils.ToInt(KConfig.Instance.GetOnlineConfig("childPackageRate"));
			int monthRate = KUtils.ToInt(KConfig.Instance.GetOnlineConfig("monthPackageRate"));
			
			KShopProduct product = KShop.Instance.GetProductByID(552);
			int ran = Random.Range(0, 100);
			int ran2 = Random.Range(0, 100);
			int ran3 = Random.Range(0, 100);
			
			if(ran < playerRate && !KNGUIConfigs.playerPackage){
				KNGUIController.Instance.CreateWidget("KZuiyouhuiItem", false, true);
			}
			
			if(ran2 < childRate && !KNGUIConfigs.childrenPackage){
				KNGUIController.Instance.CreateWidget("KQuanjiesuoItem", false, true);
			}
			
			// The month package appears only while the current count of product 552 is 0 or less.
			if(ran3 < monthRate && product.currentCount <= 0){
				KNGUIController.Instance.CreateWidget("KMonthPackageItem", false, true);
			}

			// Shown once per process through the static _firstBuyShown, but on every opening while
			// KUser.firstBuy is 1. The online value must be exactly "true".
			if(!KUser.hasFirstBuy && KConfig.Instance.GetOnlineConfig("openFirstBuy") == "true"){
				if(KUser.firstBuy == 1 || !_firstBuyShown){
					KNGUIController.Instance.OpenFirstBuyDialog();
					_firstBuyShown = true;
				}
			}
			
			// At most once per process, through the static _mmPackageShown, and only while
			// KNGUIConfigs.hasShowMMFreePackage is false.
			if(KConfig.Instance.version == KConfig.versionEnum.android_mobileMM && !KNGUIConfigs.hasShowMMFreePackage 
				&& KConfig.Instance.GetOnlineConfig("mmFreeGiftPackage") == "true" && !_mmPackageShown){
				KNGUIController.Instance.CreateWidget("KMMFreeGiftWidget", false, true);
				_mmPackageShown = true;
			}
		}
		
		// On any nonzero multiple of 5 this requests a review and resets PlayTime. Example:
		// PlayTime 10 calls Review and becomes 0. It runs after the gift checks above have used
		// the old value.
		if(KNGUIConfigs.PlayTime != 0 && KNGUIConfigs.PlayTime % 5 == 0){
			KPlatform.Instance.Review();
			KNGUIConfigs.PlayTime = 0;
		}
		// Close removes only the handlers on the bottom bar, the unlock button and the two
		// colliders; the rest stay on this widget's own buttons.
		UIEventListener.Get(_bottomWidget.returnButton).onClick += ClickReturn;
		UIEventListener.Get(_bottomWidget.parentCButton).onClick += ClickParentC;
		UIEventListener.Get (_bottomWidget.startButton).onClick += ClickStart;
		UIEventListener.Get (_bottomWidget.buyButton).onClick += ClickBuy;
		// The unlock button and the bottom buy button share the same purchase path.
		UIEventListener.Get (_unLockButton).onClick += ClickBuy;
		UIEventListener.Get (_lifeButton).onClick += ClickLife;
		UIEventListener.Get (_rankButton).onClick += ClickRank;
		UIEventListener.Get (_rewardButton).onClick += ClickReward;
		UIEventListener.Get (_leftButton).onClick += ClickLeft;
		UIEventListener.Get (_rightButton).onClick += ClickRight;
		UIEventListener.Get (_characterButton).onClick += ClickCharacter;
		UIEventListener.Get (_petButton).onClick += ClickPet;
		UIEventListener.Get (_itemButton).onClick += ClickItem;
		UIEventListener.Get (_giftButton).onClick += ClickGift;
		UIEventListener.Get (_eventButton).onClick += ClickEvent;
		
		// The colliders are looked up here rather than in OnEnable, so Close needs OpenCompleted
		// to have run first.
		_playerCollider = transform.Find("playerCollider").gameObject;
		_petCollider = transform.Find("petCollider").gameObject;
		
		// Tapping the character model acts like the character button; tapping the pet model opens
		// pet details.
		UIEventListener.Get(_playerCollider).onClick += ClickCharacter;
		UIEventListener.Get(_petCollider).onClick += ClickPetCollider;
		
	}
	
	
	public override void Close ()
	{
		_topWidget.Close ();
		_bottomWidget.Close ();
		UIEventListener.Get (_bottomWidget.returnButton).onClick -= ClickReturn;
		UIEventListener.Get (_bottomWidget.parentCButton).onClick -= ClickParentC;
		UIEventListener.Get (_bottomWidget.startButton).onClick -= ClickStart;
		UIEventListener.Get (_bottomWidget.buyButton).onClick -= ClickBuy;
		UIEventListener.Get (_unLockButton).onClick -= ClickBuy;
		UIEventListener.Get(_playerCollider).onClick -= ClickCharacter;
		UIEventListener.Get(_petCollider).onClick -= ClickPetCollider;

		// _petTran exists only if a pet was selected in PlayerInit. _playerAnchor is created only
		// when players were found, so Close expects a non-empty player list.
		if(_petTran != null){
			Destroy(_petTran.gameObject);
		}
		// Destroying the anchor also removes every carousel model parented under it.
		Destroy(_playerAnchor.gameObject);
		
		Destroy(fx);
		
		base.Close ();
	}
	
	
	private void StartInit () {
		ShowActivityNotice();
	}
	
	/// <summary>
	/// Chooses the bottom banner text from three online values, by priority. Example: endlessLife
	/// 300 with the coin multiplier at 1 shows the double-recovery text. endlessLife 600 with the
	/// coin multiplier at 1 skips both life texts and shows double silver.
	/// </summary>
	private void ShowActivityNotice(){
		int endlessLife = KUtils.ToInt(KConfig.Instance.GetOnlineConfig("endlessLife"));
		int ActivityMultipleExp = KUtils.ToInt(KConfig.Instance.GetOnlineConfig("Activity_MultipleExp"));
		int ActivityMultipleCoin = KUtils.ToInt(KConfig.Instance.GetOnlineConfig("Activity_MultipleCoin"));
		
		string mes = string.Empty;
		// The banner is hidden only when endlessLife is at least 600 and both multipliers are 0.
		// In any other case it is shown, and the text can stay empty if no branch matches.
		if(endlessLife >= 600 && ActivityMultipleExp == 0 && ActivityMultipleCoin == 0){
			_bottomWidget.labelBg.SetActive(false);
			_bottomWidget.addLabel.gameObject.SetActive(false);
		}else{
			_bottomWidget.labelBg.SetActive(true);
			_bottomWidget.addLabel.gameObject.SetActive(true);
			if(endlessLife < 600 && endlessLife > 0){
				mes = "体力恢复速度翻倍";
			}else if(endlessLife == 0){
				mes = "玩游戏不消耗体力";
			}else if(ActivityMultipleCoin == 1){
				mes = "玩游戏得双倍银币";
			}else if(ActivityMultipleExp == 1){
				mes = "玩游戏得双倍经验";
			}
		}
		_bottomWidget.addLabel.text = mes;
	}
	
	private void ClickLife (GameObject button)
	{
		KNGUIController.OpenLife ();
	}
	
	private void ClickGift(GameObject button){
		KNGUIController.OpenGem ();
	}
	
	private void ClickEvent(GameObject button){
		Close ();
		KNGUIController.Instance.CreateWidget ("KEventWidget", false, true);
	}
	
	/// <summary>
	/// Without a leaderboard name a naming dialog opens and the menu stays open; otherwise the menu
	/// closes and the ranking list opens.
	/// </summary>
	private void ClickRank (GameObject button)
	{
		if(KUtils.IsNullOrEmpty(KLeaderboard.Instance.myName)){
			KNGUIController.Instance.OpenLadderDialog("进入天梯前给自己取一个名字吧","确认创建");
		}else{
			Close ();
			KNGUIController.Instance.CreateWidget ("KRankingListWidget", false, true);
		}
	}
	
	private void ClickReward (GameObject button)
	{
		Close ();
		KSoundManager.PlayAudio (Resources.Load (KNGUIUtils.UISoundPath + "reward") as AudioClip);
		KNGUIController.Instance.CreateWidget ("KRewardWidget", false, true);
	}
	
	/// <summary>
	/// The left arrow calls Right(), which lowers the index. ChangeCompleted hides this arrow at
	/// index 0.
	/// </summary>
	private void ClickLeft (GameObject button)
	{
		Right ();
	}
	
	private void ClickRight (GameObject button)
	{
		Left ();
	}
	
	/// <summary>
	/// A locked character asks for confirmation to unlock it through buyCurrentPlayer instead of
	/// leaving the menu. The analytics event is sent in both cases.
	/// </summary>
	private void ClickCharacter (GameObject button)
	{
		KShopPlayer player = _playerArr[_currIndex];
		if(!player.itemLocked){
			Close ();
			KSoundManager.PlayAudio (KNGUIUtils.UISoundPath + "mainButton");
			KCharacterDetailWidget.currPlayer = _playerArr[_currIndex];
			KNGUIController.Instance.CreateWidget ("KCharacterDetailWidget", false, true);
		}else{
			KNGUIController.Instance.OpenSelectDialog("角色尚未解锁，是否解锁该角色？",buyCurrentPlayer);
		}
		KPlatform.Instance.OpenUiEvent("characterDetail_" + player.itemName);
	}
	
	private void ClickPet (GameObject button)
	{
		Close ();
		KSoundManager.PlayAudio (KNGUIUtils.UISoundPath + "mainButton");
		KNGUIController.Instance.CreateWidget ("KPetWidget", false, true);
	}
	
	/// <summary>
	/// Ignored when no pet is selected, since no pet model was created.
	/// </summary>
	private void ClickPetCollider(GameObject button){
		if(!KUtils.IsNullOrEmpty(currPet)){
			Close ();
			KSoundManager.PlayAudio (KNGUIUtils.UISoundPath + "mainButton");
			KPetDetailWidget.currPet = KShop.Instance.GetPet(currPet);
			KNGUIController.Instance.CreateWidget("KPetDetailWidget", false, true);
		}
	}
	
	/// <summary>
	/// Opens the upgrade screen without closing the main menu.
	/// </summary>
	private void ClickItem (GameObject button)
	{
		KSoundManager.PlayAudio (KNGUIUtils.UISoundPath + "mainButton");
		KNGUIController.OpenItemUpgrade ();
	}
	
	private void ClickSettings (GameObject button)
	{
		Close ();
		KNGUIController.Instance.CreateWidget ("KSettingsWidget", false, true);
	}
	
	private void ClickParentC (GameObject button)
	{
		KNGUIController.Instance.OpenDialog("即将开放，敬请期待！", null, "知道了");
	}
	
	/// <summary>
	/// A locked character blocks the start and offers to unlock it. Otherwise the map opens and the
	/// selected player's id is sent to the network.
	/// </summary>
	private void ClickStart (GameObject button)
	{
		KShopPlayer player = _playerArr[_currIndex];
		if(player.itemLocked){
			KNGUIController.Instance.OpenSelectDialog("角色尚未解锁，是否解锁该角色？",buyCurrentPlayer);
			return;
		}
		Close ();
		KNGUIController.Instance.CreateWidget ("KMapWidget", false, true);
		KSoundManager.PlayAudio (KNGUIUtils.UISoundPath + "UIShake");
		KUINetwork.Select (KPacketSelect.SelectType.Player, _playerArr [_currIndex].id);
	}
	
	public override void ClickReturn (GameObject button)
	{
		Close ();
		KNGUIController.Instance.CreateWidget ("KIndexWidget", true, true);
	}
	
	/// <summary>
	/// When the static playTime is above 2, the first locked character becomes the selection and
	/// playTime resets. Example: with [A unlocked, B locked, C locked], B is selected. If none is
	/// locked, nothing changes and playTime keeps its value.
	/// </summary>
	private void PlayerInit ()
	{
		_playerArr = KShop.Instance.GetPlayers ();
		
		if(playTime >2){
			foreach(KShopPlayer p in _playerArr){
				if(p.itemLocked){
					KUser.selectPlayer = p.itemName;
					playTime = 0;
					break;
				}
			}
		}
		
		// Read after the possible override above. With no matching name, _currIndex keeps its
		// previous value (0 on a new widget). With duplicate names the last match wins, since the
		// loop has no break.
		string currPlayer = KUser.selectPlayer;
		currPet = KUser.selectPet;
		
		if (_playerArr != null && _playerArr.Length > 0) {
			for (int i = 0; i < _playerArr.Length; i++) {
				if (_playerArr [i].itemName.Equals (currPlayer)) {
					_currIndex = i;
				}
			}
			
			_playerTrans = new Transform[_playerArr.Length];
			
			// The anchor starts at the origin under middle; Left and Right tween only this object.
			_playerAnchor = KNGUIUtils.Instance.CreateModel (new GameObject (), Vector3.zero, Vector3.zero, Vector3.one, middle, "UI");
			
			
			for (int i = 0; i < _playerTrans.Length; i++) {
				GameObject player = KPlayerManager.Instance.GetPlayerModel (_playerArr [i].itemName);
				
				
				// The selected model sits at playerPos and the others sit whole offsets to each
				// side. Example with an offset of 300 and _currIndex 1: models 0, 1 and 2 sit at
				// -300, 0 and +300 from playerPos.
				Vector3 pos = KMainWidgetCfg.Instance.playerPos + new Vector3((i - _currIndex) * KMainWidgetCfg.Instance.playerOffset, 0f, 0f);
				
				_playerTrans [i] = KNGUIUtils.Instance.CreateModel (player, pos, KMainWidgetCfg.Instance.rot, KMainWidgetCfg.Instance.pScale, _playerAnchor, "UI");
			}
			
		}
		if(!KUtils.IsNullOrEmpty(currPet)){
			// The pet is parented to middle, not to the anchor, so it stays put while the
			// characters scroll.
			_petTran = KNGUIUtils.Instance.CreateModel(KPetManager.Instance.GetPetModel(currPet), KMainWidgetCfg.Instance.petPos, KMainWidgetCfg.Instance.rot, KMainWidgetCfg.Instance.pScale , middle, "UI");
		}
		
		// Fills the panels for the first selection; it indexes _playerArr, so it needs a non-empty
		// list.
		ChangeCompleted ();
	
	}
	
	/// <summary>
	/// Raises the index and moves the anchor by -offset, which brings the next model from +offset
	/// to playerPos. The dots update at once, while the labels wait for ChangeCompleted at the end
	/// of the tween.
	/// </summary>
	private void Left () {
		
		if (_playerArr != null && _playerArr.Length > 0 && !_changing && _currIndex < _playerArr.Length - 1) {
			
			_currIndex++;
			SelectPoint(_currIndex);
			_changing = true;
			
			TweenParms parms = new TweenParms ();
			// The target is taken from the anchor's position when the tween starts; because
			// _changing blocks overlapping moves, the anchor always ends a whole offset away.
			parms.Prop ("localPosition", _playerAnchor.localPosition
			            - new Vector3 (KMainWidgetCfg.Instance.playerOffset, 0f, 0f));
			
			parms.OnComplete (ChangeCompleted);
			HOTween.To (_playerAnchor, KMainWidgetCfg.Instance.changeDuration, parms);
		}
		
	}
	
	private void Right () {
		
		if (_playerArr != null && _playerArr.Length > 0 && !_changing && _currIndex > 0) {
			
			_currIndex--;
			SelectPoint(_currIndex);
			_changing = true;
			TweenParms parms = new TweenParms ();
			parms.Prop ("localPosition", _playerAnchor.localPosition
			            + new Vector3 (KMainWidgetCfg.Instance.playerOffset, 0f, 0f));
			
			parms.OnComplete (ChangeCompleted);
			
			HOTween.To (_playerAnchor, KMainWidgetCfg.Instance.changeDuration, parms);
		}
		
	}
	
	/// <summary>
	/// Does not read the lock state: it returns true only for the two named players. It also moves
	/// the price background and label to one of two x pairs, and in both pairs the label sits 10
	/// units right of the background.
	/// </summary>
	private bool CheckPlayerLock(string playerName){
		bool result = false;
		Vector3 priceBgPos = _priceBg.transform.localPosition;
		Vector3 priceLabelPos = _priceLabel.transform.localPosition;
		if(playerName.Equals("Player_09") || playerName.Equals("Player_10")){
			priceBgPos.x = 185;
			priceLabelPos.x = 195;
			result = true;
		}else{
			priceBgPos.x = 200;
			priceLabelPos.x = 210;
		}
		_priceBg.transform.localPosition = priceBgPos;
		_priceLabel.transform.localPosition = priceLabelPos;
		return result;
	}
	
	/// <summary>
	/// For a locked character, shows the price and either the coin-unlock progress and description
	/// or, for the two special players, nothing but the price. An unlocked character hides the
	/// whole panel. The texture shows whenever the current pet and character have a relationship
	/// description.
	/// </summary>
	private void ChangeZuHe(){
		KShopPlayer player = _playerArr[_currIndex];
		bool flag = CheckPlayerLock(player.itemName);
		if(player.itemLocked){
			_zuheSkill.SetActive(true);
			_zuheInfol.gameObject.SetActive(!flag);
			_zuheLabel.gameObject.SetActive(true);
			_priceBg.SetMoneyType(player.currMoneyType);
			_priceLabel.text = player.packPrice.ToString();
			
			if(flag){
				_unlockAbLabel.text = string.Empty;
				_zuheInfol.text = string.Empty;
				_unlockLabel.gameObject.SetActive(false);
			} else {
				// Mission progress toward unlocking with coins, shown in brackets.
				_unlockAbLabel.text = "[" + KMissionManager.Instance.currentNumForPlayerUnlock(player.itemName) + "]";
				_zuheInfol.text = player.coinUnlockDescription;
				_unlockLabel.gameObject.SetActive(true);
			}
			
		}else{
			_zuheSkill.SetActive(false);
			_zuheInfol.gameObject.SetActive(false);
			_zuheLabel.gameObject.SetActive(false);
			_unlockAbLabel.text = string.Empty;
			_priceLabel.text = string.Empty;
		}
		
		string texture = KPurchasingItemManager.Instance.RelationshipDescriptionForPetAndPlayer(currPet, _playerArr[_currIndex].itemName);
		if(!texture.Equals(string.Empty)){
			_zuheTexture.SetActive(true);
		}else{
			_zuheTexture.SetActive(false);
		}
	}
	
	/// <summary>
	/// Runs at the end of every carousel tween, once from PlayerInit and after a successful
	/// purchase. Only an unlocked character is saved to KUser.selectPlayer, so scrolling onto a
	/// locked one keeps the earlier selection.
	/// </summary>
	private void ChangeCompleted () {
		KAnimationEffectConfig.Instance.StartAnimationByName ("buttonClick", _nameBg.gameObject.transform);
		_changing = false;
		KShopPlayer player = _playerArr [_currIndex];
		if (!player.itemLocked) {
			KUser.selectPlayer = player.itemName;
		}
		_nameLabel.text = player.itemDisplayName;
		
		_info1Level.text = "LV." + player.currLevel;
		_info1Skill.text = player.itemDescription;
		_toUpLevel = player.maxLevel - player.currLevel;
		// The tap label changes only when levels remain; at 0 it keeps old text, but
		// SetActive(bool) hides the tap.
		if(_toUpLevel > 0){
			_upGradeTapLabel.text = _toUpLevel.ToString();
			KAnimationEffectConfig.Instance.StartAnimationByName ("buttonClick", _upGradeTap.gameObject.transform);
		}
		
		KNGUIUtils.SetRarity (ref _rarity, player.rarityDescription);
		
		if (_playerArr != null && _playerArr.Length > 0) {
			_leftButton.SetActive (true);
			_rightButton.SetActive (true);
			// The else-if means one arrow is hidden at a time; the length check below covers a
			// single character, where index 0 is also the last index.
			if (_currIndex == 0) {
				_leftButton.SetActive (false);
			} else if (_currIndex == _playerArr.Length - 1) {
				_rightButton.SetActive (false);
			}
			if (_playerArr.Length == 1) {
				
				_leftButton.SetActive (false);
				_rightButton.SetActive (false);
			}
			// Calls this class's SetActive(bool), not the GameObject one: true switches to locked
			// mode, which hides the pet, item and character buttons and shows the unlock controls.
			if (player.itemLocked) {
				SetActive (true);
				_priceBg.gameObject.SetActive (true);
			} else {
				SetActive (false);
				_priceBg.gameObject.SetActive (false);
				_priceLabel.text = string.Empty;
			}
		}
		// Must follow SetActive(bool): that turns _unlockLabel on for every locked character, and
		// ChangeZuHe then turns it off again for the two special players.
		ChangeZuHe();
		upGradeEffect();
		unLockEffect();
		KSoundManager.PlayAudio(Resources.Load(KNGUIUtils.UISoundPath+"voice/"+player.itemName) as AudioClip);
		
	}
	
	/// <summary>
	/// Stops any running tweens and resets both scales to 1 so that a pulse left from the previous
	/// character does not persist. The pulse restarts for the two special players while they are
	/// locked, or for others once coins are enough. Example: packPrice 5000 with 5200 coins pulses.
	/// </summary>
	private void unLockEffect(){
		HOTween.Kill(_unLockButton.gameObject.transform);
		HOTween.Kill(_unLockBtnLabel.gameObject.transform);
		_unLockButton.transform.localScale = new Vector3(1f, 1f, 1f);
		_unLockBtnLabel.transform.localScale = new Vector3(1f, 1f, 1f);
		if(_playerArr[_currIndex].itemLocked){
			if(_playerArr[_currIndex].itemName.Equals("Player_10") || _playerArr[_currIndex].itemName.Equals("Player_09")){
				KAnimationEffectConfig.Instance.StartAnimationByName ("scaleUpLoop", _unLockButton.gameObject.transform);
				KAnimationEffectConfig.Instance.StartAnimationByName ("scaleUpLoop", _unLockBtnLabel.gameObject.transform);
			}else{
				if(KMissionManager.Instance.CanBeUnlockByCoinForPlayer(_playerArr[_currIndex].itemName) || KGameState.Coin >= _playerArr[_currIndex].packPrice){
					KAnimationEffectConfig.Instance.StartAnimationByName ("scaleUpLoop", _unLockButton.gameObject.transform);
					KAnimationEffectConfig.Instance.StartAnimationByName ("scaleUpLoop", _unLockBtnLabel.gameObject.transform);
				}
			}
		}
	}
	
	/// <summary>
	/// Below the hard level cap of 30, the cost of the next level is read from levelInfos[currLevel
	/// - 1]; level 1 reads entry 0. Upgrade prompts pulse when coins cover it.
	/// </summary>
	private void upGradeEffect(){
		HOTween.Kill(_characterButton.gameObject.transform);
		HOTween.Kill(_characterTitle.gameObject.transform);
		_characterButton.transform.localScale = new Vector3(1f, 1f, 1f);
		_characterTitle.transform.localScale = new Vector3(1f, 1f, 1f);
		if(!_playerArr[_currIndex].itemLocked && _playerArr[_currIndex].currLevel < 30){
			if(_playerArr[_currIndex].levelInfos[_playerArr[_currIndex].currLevel - 1].requiredMoney <= KGameState.Coin){
				KAnimationEffectConfig.Instance.StartAnimationByName ("scaleUpLoop", _upGradeTap.gameObject.transform);
				KAnimationEffectConfig.Instance.StartAnimationByName ("scaleUpLoop", _characterButton.gameObject.transform);
				KAnimationEffectConfig.Instance.StartAnimationByName ("scaleUpLoop", _characterTitle.gameObject.transform);
			}
		}
	}
	
	/// <summary>
	/// Called after a purchase; for an unlocked character it hides the lock sprite and clears its
	/// label.
	/// </summary>
	private void LockRefresh () {
		if (_playerArr != null && _playerArr.Length > 0) {
			if (_playerArr [_currIndex].itemLocked) {
				KShopPlayer player = _playerArr [_currIndex];
			} else {
				_lockSprite.SetActive (false);
				_lockLabel.text = string.Empty;
			}
		}
	}
	
	private void SetActive (bool flag) {
		_petButton.SetActive (!flag);
		_petTitle.SetActive (!flag);
		_itemButton.SetActive (!flag);
		_itemTitle.SetActive (!flag);
		_characterButton.SetActive (!flag);
		_characterTitle.SetActive (!flag);
		_upGradeTap.gameObject.SetActive (!flag);
		_unLockButton.SetActive (flag);
		_unLockBtnLabel.SetActive (flag);
		_unlockLabel.gameObject.SetActive(flag);
		// Relies on _toUpLevel already holding the current character's value, which
		// ChangeCompleted sets first.
		if(_upGradeTap.gameObject.activeSelf && _toUpLevel <=0){
			_upGradeTap.gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// BuyCallback removes itself on the reply, so each purchase response detaches the handler it
	/// used.
	/// </summary>
	private void ClickBuy (GameObject button)
	{
		KUINetwork.Callback += BuyCallback;
		KUINetwork.Buy (KPacketBuy.BuyType.Player, _playerArr [_currIndex]);
	}
	
	/// <summary>
	/// Runs when the unlock confirmation is accepted; it drops the controller's reference to the
	/// dialog before buying.
	/// </summary>
	private void buyCurrentPlayer(){
		if(KNGUIController.Instance.selectDialogWidget != null){
			KNGUIController.Instance.selectDialogWidget = null;
		}
		KUINetwork.Callback += BuyCallback;
		KUINetwork.Buy (KPacketBuy.BuyType.Player, _playerArr [_currIndex]);
	}
	
	/// <summary>
	/// On success the character is selected, two unlock effects play (one at playerPos, the other
	/// pushed -1000 on z) and the panels, lock state and dots are redrawn as unlocked. On failure
	/// the handler is only removed.
	/// </summary>
	private void BuyCallback (bool result)
	{
		KUINetwork.Callback -= BuyCallback;
		if (result) {
			KUser.selectPlayer = _playerArr [_currIndex].itemName;
			// These locals hide the fx field, so the main effect instance stays untouched.
			GameObject fx = Resources.Load(KNGUIUtils.FXPath +"unlockFx") as GameObject;
			GameObject fx2 = Resources.Load(KNGUIUtils.FXPath + "unlockFx2") as GameObject;
			GameObject goFx = TransformUtils.Instantiate(fx, transform);
			GameObject goFx2 = TransformUtils.Instantiate(fx2, transform);
			
			goFx.transform.localPosition = KMainWidgetCfg.Instance.playerPos;
			goFx2.transform.localPosition += new Vector3(0f, 0f, -1000f);
			
			KNGUIUtils.RefreshRQByWidget(_itemTitle.GetComponent<UIWidget>(), RenderQueueModifier.RenderType.FRONT, goFx);
			KNGUIUtils.RefreshRQByWidget(_itemTitle.GetComponent<UIWidget>(), RenderQueueModifier.RenderType.FRONT, goFx2);
			
			KSoundManager.PlayAudio(Resources.Load(KNGUIUtils.UISoundPath+"unlock") as AudioClip);
			LockRefresh ();
			ChangeCompleted ();
			SelectPoint (_currIndex);
		}
	}
	
	/// <summary>
	/// Pet-sound timing: _soundTime1 marks the last sound, _durationTime the wait before the next
	/// one, and currPet is the pet chosen in PlayerInit.
	/// </summary>
	private float _soundTime1;
	private float _soundTime2;
	private string currPet;
	private float _durationTime = 2.0f;
	
	/// <summary>
	/// Picks the next wait with the int Random.Range, which gives 5, 6 or 7 seconds. Three pets
	/// have their own sound, three stay silent, and every other pet plays one of four cat clips.
	/// Random.Range(0, 4) gives 0 to 3, so the default case is never reached. This reads
	/// KUser.selectPet rather than currPet.
	/// </summary>
	private void PlayCatSound(){
		_durationTime = Random.Range(5, 8);
		if(KUser.selectPet == "Pet_09"){
			KGameSource.Instance.PlaySound("football", false);
			return;
		}else if(KUser.selectPet == "Pet_10"){
			KGameSource.Instance.PlaySound("lion", false);
			return;
		}else if(KUser.selectPet == "Pet_12"){
			KGameSource.Instance.PlaySound("dog", false);
			return;
		}else if(KUser.selectPet.Equals("Pet_08") || KUser.selectPet.Equals("Pet_04") || KUser.selectPet.Equals("Pet_13")){
			return;
		}
		int i = Random.Range(0, 4);
		switch(i){
		case 0:
			KSoundManager.PlayAudio(Resources.Load(KNGUIUtils.UISoundPath+"cat_miao01") as AudioClip);
			break;
		case 1:
			KSoundManager.PlayAudio(Resources.Load(KNGUIUtils.UISoundPath+"cat_miao02") as AudioClip);
			break;
		case 2:
			KSoundManager.PlayAudio(Resources.Load(KNGUIUtils.UISoundPath+"cat_miao03") as AudioClip);
			break;
		case 3:
			KSoundManager.PlayAudio(Resources.Load(KNGUIUtils.UISoundPath+"cat_miao04") as AudioClip);
			break;
		default:
			break;
		}
	}
	
	
	// 小圆点
	private KSelectPointItem[] points;
	
	/// <summary>
	/// Builds the dots once per widget; later calls return early. The spacing is (end - start) /
	/// (count - 1). Example: start -100, end 100 and 5 players give k = 50, with dots at -100, -50,
	/// 0, 50 and 100.
	/// </summary>
	private void CreatePoints () {
		if (points != null || _playerArr.Length == 0) {
			return;
		}
		points = new KSelectPointItem[_playerArr.Length];
		float k = 0;
		if (_playerArr.Length <= 2)
			k = (KMainWidgetCfg.Instance.pointEndPos.x - KMainWidgetCfg.Instance.pointStartPos.x) / _playerArr.Length;
		k = (KMainWidgetCfg.Instance.pointEndPos.x - KMainWidgetCfg.Instance.pointStartPos.x)
			/ (_playerArr.Length - 1);
		for (int i = 0; i < _playerArr.Length; i++) {
			Vector3 vPos = KMainWidgetCfg.Instance.pointStartPos;
			// Each dot is created as its own widget and then reparented under this menu at unit
			// scale.
			KSelectPointItem pItem = KNGUIController.Instance.CreateWidget ("KSelectPointItem", false, true) as KSelectPointItem;
			pItem.transform.parent = transform;
			pItem.transform.localScale = new Vector3 (1, 1, 1);
			vPos.x += i * k;
			pItem.transform.localPosition = vPos;
			points [i] = pItem;
		}
	}
	
	/// <summary>
	/// Needs CreatePoints to have run. Highlights only the dot at index and shows each dot's unlock
	/// state, so it is called again after a purchase.
	/// </summary>
	private void SelectPoint (int index) {
		if (points.Length == 0 || _playerArr.Length == 0) {
			return;
		}
		for (int i = 0; i < points.Length; i++) {
			points [i].SetSelect (i == index);
			points[i].SetUnLock(!_playerArr[i].itemLocked);
		}
	}
	
	
	private static bool _mmPackageShown = false;
	private static bool _firstBuyShown = false;


	/// <summary>
	/// Caches child references by id or path before Open uses them, loads the gift effect prefab
	/// and registers this widget as Instance.
	/// </summary>
	public override void OnEnable () 
	{
		base.OnEnable ();
		_lifeLabel = GetGOById ("lifeLabel").GetComponent<UILabel> ();
		_lifeButton = GetGOById ("lifeButton");
		_rankLabel = GetGOById ("rankLabel").GetComponent<UILabel> ();
		_rankButton = GetGOById ("rankButton");
		
		_bestScoreLabel = GetGOById ("bestScoreLabel").GetComponent<UILabel> ();
		_rewardButton = GetGOById ("rewardButton");
		
		_nameLabel = GetGOById ("nameLabel").GetComponent<UILabel> ();
		_leftButton = GetGOById ("leftButton");
		_rightButton = GetGOById ("rightButton");
		_characterButton = GetGOById ("characterButton");
		_characterTitle = GetGOById ("characterTitle");
		_petButton = GetGOById ("petButton");
		
		_petTitle = GetGOById ("petTitle");
		_itemButton = GetGOById ("itemButton");
		_itemTitle = GetGOById ("itemTitle");
		
		_worldLabel = GetGOById ("worldLabel").GetComponent<UILabel> ();
		_lock = transform.Find ("lock").gameObject;
		
		_info1Level = GetGOById ("info1Level").GetComponent<UILabel> ();
		_info1Skill = GetGOById ("info1Skill").GetComponent<UILabel> ();
		_zuheSkill = transform.Find("zuheSkill").gameObject;
		_zuheInfol = GetGOById("zuheInfoLabel").GetComponent<UILabel>();
		_zuheLabel = GetGOById("zuheLabel").GetComponent<UILabel>();
		
		_lifeSprite = transform.Find("lifeBg/life").GetComponent<UISprite>();
		
		_giftButton = GetGOById("giftButton");
		
		_nameBg = transform.Find("infoBg").GetComponent<UISprite>();
		
		_giftFX = Resources.Load(KNGUIUtils.FXPath + "gift_beautifulFX") as GameObject;
		
		_eventButton = GetGOById("eventButton");
		
		_rarity = transform.Find("infoBg/rarity").GetComponent<UISprite>();
		_lockSprite = transform.Find("LockSprite").gameObject;
		_lockLabel = GetGOById("lockLabel").GetComponent<UILabel>();
		_unLockButton = GetGOById("unLockButton");
		_unLockBtnLabel = GetGOById("unlockBtnLabel");
		_unlockLabel = GetGOById("unlockLabel").GetComponent<UILabel>();
		_priceBg = GetGOById("priceBg").GetComponent<KNGUIPriceBg>();
		_priceLabel = GetGOById("priceLabel").GetComponent<UILabel>();
		_unlockAbLabel = GetGOById("unlockAbLabel").GetComponent<UILabel>();
		
		_zuheTexture = transform.Find("zuheTexture").gameObject;
		
		_upGradeTapLabel = GetGOById("upGradeTapLabel").GetComponent<UILabel>();
		_upGradeTap = transform.Find("upGradeTap").GetComponent<UISprite>();
		Instance = this;
	}
	
	/// <summary>
	/// Read by PlayerInit: above 2 it forces a locked character to be preselected and is then reset
	/// to 0.
	/// </summary>
	public static int playTime = 0;
	
	private void Update ()
	{
		// The world rank is derived from the month score. Example: a score of 1000 gives 10352675
		// - 10000 = 10342675. Any score of 1035268 or more drops to 0 or below and is clamped to
		// 1. The result is also written to KUser.ranking.
		if (_bestScore != KUser.monthScore) {
			_bestScore = KUser.monthScore;
			_bestScoreLabel.text = _bestScore.ToString();
			
			_worldRank = 10352675 - _bestScore*10;
			if (_worldRank <= 0) {
				_worldRank = 1;
			}
			KUser.ranking = _worldRank;
			_worldLabel.text ="全球排名:"+_worldRank.ToString();
		}
		
		// A positive life value that has changed shows as "+N" with the filled sprite.
		if (_life != KUser.gameLife && KUser.gameLife>0) {
			_life = KUser.gameLife;
			_lifeLabel.text = "+"+_life;
			_lifeSprite.GetComponent<UISprite>().spriteName = "65";
		}
		
		// While life is 0 the label is rewritten every frame from KLife. _life is set to 0 so that
		// any positive value later trips the check above again.
		if(KUser.gameLife == 0){
			_life = 0;
			_lifeSprite.spriteName = "117";
			_lifeLabel.text = KLife.Instance.ToString();
		}
			
		
		_soundTime2 = Time.time;
		// Sounds play only with a pet selected, once per _durationTime seconds since the last one.
		if(!currPet.Equals(string.Empty)){
			if(_soundTime2 - _soundTime1 > _durationTime){
				_soundTime1 = Time.time;
				
				PlayCatSound();
			}
		}
		
	}


}
