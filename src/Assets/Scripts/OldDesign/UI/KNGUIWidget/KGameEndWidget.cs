/*
 * Shows the end-of-run results and reveals its parts as a timed sequence of count-up animations.
 * Open records the ladder score and high score from before the run, ends game mode, creates a
 * bottom widget with its buttons hidden, hides most sections and sets the starting level from
 * tempLevel. Once OpenCompleted sets _alreadyGameOut, Update calls ActiveOrder every frame.
 * ActiveOrder fires one-shot stages, each gated by a flag and by the time passed since _nowTime,
 * which every stage resets. Update also drives the score, level-bar and coin count-ups. clickEnd
 * shortens the waits, and when the score and level bar are done the share, return and navigation
 * buttons come up.
 */
using UnityEngine;
using System;

public class KGameEndWidget : KNGUIWidget {
	public static KGameEndWidget Instance;//实例

	/// <summary>
	/// A leaderboard index below this value opens KUpdateRankingWidget once, when the sequence
	/// ends.
	/// </summary>
	public static int tempRanking = 50;

	/// <summary>
	/// Starting user level read in Open: the whole part is the level and the fraction is the bar's
	/// starting fill, so 3.4 means level 3 with the bar at 0.4.
	/// </summary>
	public static float tempLevel = 1;

    private UILabel _scoreLabel;
    private UILabel _coinLabel;
    private UILabel _starLabel;                     //星星字
    private UILabel _awardTitle;                    //称号
    private UILabel _awardContent;                  //称号

    private UILabel _characterLabel;
    private UILabel _petLabel;

    private UISlider _levelProgressBar;
	
    private UILabel _expLevelLabel;					//获得的用户经验
	private UILabel _expCoinLabel;					//获得的金币经验

	private UILabel _levelNum;						//等级

    private UILabel _levelDisplayName;
	private UILabel _levelPercentLabel;				//等级和百分比

    private UILabel _passLabel;                     //超越全国百分之多少的玩家

	private UILabel _expPlayerLevelTitle;			//角色等级的title 
	private UILabel _expPlayerLevelLabel;			//角色等级等级

	private UITexture _doubleCoin;					//双倍金币贴图

	private UISprite _ladderSprite;					//天梯图片
	private UILabel _ladderLabel;					//天梯得分

    //游戏内的变量 
    private GameObject _characterButton;
    private GameObject _petButton;
    private GameObject _endButton;                    //跳过动画
	private GameObject _endLabel;					//完成标签
	private GameObject _highestLabel;				//最高分标签
	private GameObject _awardBg;					//称号等级的背景
	private GameObject _scoreBg;					//分数的背景
	private GameObject _labelBg;					//金币等级的背景
	private GameObject _labelBg2;					//经验等级的背景

    private GameObject _awardCoinSprite;
    private GameObject _awardLevelSprite;

	private GameObject _awardScoreSprite;			//分数使用的资源


	private KNGUIWidget _rankingW;					//冲到前50的widget


	//变量
	private int tempL;
	/// <summary>
	/// Final level from CaculateAndSetUserLevel, with the fraction being the progress into that
	/// level.
	/// </summary>
	private float _nowLevel;
	/// <summary>
	/// High score from before this run; a larger KUser.highScore later means this run set a new
	/// record.
	/// </summary>
	private float _tempHighScore;

	private int _levelReached;
	/// <summary>
	/// Fill that the last bar segment ends at: _nowLevel minus the shown level.
	/// </summary>
	private float _nowProgress;
	/// <summary>
	/// Fill that the first bar segment starts from, taken from tempLevel.
	/// </summary>
	private float _progress;

	/// <summary>
	/// Start time of the current level-bar segment; reset at each level step and when stage four
	/// fires.
	/// </summary>
	private float _lastTime;

	/// <summary>
	/// Wait between stages two, three and four; clickEnd sets it to zero.
	/// </summary>
	private float activeDurationTime = 0.8f;		//动态出来的时间阀值

	private float _scoreBgActiveDurationTime = 0.35f;//分数评定弹出的时间阀值

	private int tempScore;
	/// <summary>
	/// Time the previous stage fired; every stage in ActiveOrder measures its wait from this.
	/// </summary>
	private float _nowTime;
	private float _updateScoreTime = 1;				//分数更新时间阀值
	private float _updateLevelTime = 1;				//等级更新时间阀值
	private float _updateCoinTime = 1;				//金币更新时间阀值
	private float _scoreStartTime;

	private bool _scoreUpdateflag;					//分数更新完毕标记
	private bool _scoreBgShown;							//scoreBg激活完毕标记
	private bool _playerAwardShown;					//玩家等级奖励激活标记
	private bool _scoreLabelShown;					//用户得分标签激活标记
	private bool _userAwardShown;					//用户等级奖励激活标记
	private bool _buttonClickFlag;					//按钮激活完毕标记
	private bool _activeFlag;						//所有激活动作完成标记
	private bool _firstFlag;						//玩家等级进度条上升到顶点且升级的标记
	private bool _isUpdateLevel;					//玩家等级升级标记
	private bool _finishLevelProBar;				//玩家等级经验条更新完毕
	
	private bool _scoreUpdate;						//分数音效播放标记
	private bool _expUpdate;						//玩家等级经验播放标记
	private bool _expFinal;							//玩家等级经验结束标记
	private bool _expF;								//玩家等级音效逻辑标记

	private bool _alreadyGameOut;					//游戏结束确认标记



	private bool _isEnd;							//是否加速完成激活的标记
	private bool _isSet;							//是否绑定事件的标记

	private bool _gameOverFx;						//玩家得分特效播放的标记
	//粒子特效
	private GameObject _fx1;
	private GameObject _fx2;

	private GameObject _propFx1;
	private GameObject _propFx2;

	private bool _isShowGameOverFx;					//得分特效是否激活过的标记

	private bool _levelUpFx;						//升级特效标记
	private bool _isShowLevelUPFx;					//升级特效是否播放过的标记

	private KBottomWidget _bottomWidget;

	private string texturePath = "Textures/UI/texture/";

	//双倍金币部分
	private bool _isShowDoubleCoin;					//是否显示双倍金币
	private float _showDoubleCoinTime;				//显示时间阀值
	private float _doubleCoinStartTime;				//用于更新金币的开始时间
	/// <summary>
	/// Coin value shown during the double-coin count-up.
	/// </summary>
	private int _tempCoin;							//临时记录的金币变量
	private bool _coinUpdateFlag;					//更新标记
	private bool _isSetCoinStartTime;				//是否重设过时间

	#region 分享面板中需要的内容
	public int gameScore;	//游戏总分

	private float stoneNum;							//石头个数

	private float expCa;							//角色等级的加成

	private float expCo;							//金币加成
	#endregion


	/// <summary>
	/// Ladder score snapshot from Open; getLadderScore subtracts it to show this run's gain.
	/// </summary>
	private int _tempLadderScore;					//记录一开始的天梯分

	

	public override void Open()
	{
		// These snapshots are taken before ExitGame and GameOut below, which may update the
		// leaderboard and user records.
		_tempLadderScore = KLeaderboard.Instance.myScore;
		_tempHighScore = KUser.highScore;
		expCa = KGameManager.Instance.ExtraExpCaculate();
		expCo = KGameManager.Instance.ExtraCoinCaculate();

		int coins = (int)KGameManager.Instance.GameCoinCaculate();

		int score = (int)KGameManager.Instance.GameScoreCaculate();

		(KNGUIController.Instance as KTestLevelUIController).bg.SetActive(true);

		// Run counter; the ad check below uses it.
		KNGUIConfigs.PlayTime++;
		KIGameMode.Instance.ExitGame();

		// The bottom widget's start and return buttons stay hidden until ActiveOrder finishes and
		// shows the return button.
		_bottomWidget = KNGUIController.Instance.CreateWidget("KBottomWidget") as KBottomWidget;
		if(_bottomWidget!=null){
			_bottomWidget.startButton.gameObject.SetActive(false);
			_bottomWidget.returnButton.gameObject.SetActive(false);
		}
		base.Open();

		// Starts the clock for stage one of ActiveOrder.
		_nowTime = Time.time;

		

		_scoreBg.SetActive(false);
		_highestLabel.SetActive(false);
		
		_scoreLabel.gameObject.SetActive(false);
		_coinLabel.gameObject.SetActive(false);
		if (KConfig.Instance.version == KConfig.versionEnum.ios || KConfig.Instance.version == KConfig.versionEnum.ios91
		    ||KConfig.Instance.version ==KConfig.versionEnum.android_wandoujia)
		{
			//判断是不是已经购买了去广告的道具,如果没购买就弹出
			KShopProduct product = KShop.Instance.GetProductByID(1004);
			if(product.canBuy)
			{
				// Shows an ad on every k-th run: with k = 3, runs 3, 6 and 9 show it; k = 0 never
				// shows it.
				int k = KUtils.ToInt(KConfig.Instance.GetOnlineConfig("youmi_plaque_rate"));
				if (k != 0 && KNGUIConfigs.PlayTime != 0 && KNGUIConfigs.PlayTime%k == 0)
				{
					KPlatform.Instance.MainPlaqueAD();
				}
			}
		}
		
		_levelProgressBar.gameObject.SetActive(false);
		_levelDisplayName.gameObject.SetActive(false);
		_levelProgressBar.gameObject.SetActive(false);
		_levelPercentLabel.gameObject.SetActive(false);
		_passLabel.gameObject.SetActive(false);
        _levelNum.gameObject.SetActive(false);

		_nowLevel = KGameManager.Instance.CaculateAndSetUserLevel();
		// With selectPlayerIsFull the coin label starts at half the coins, because the double-coin
		// count-up later runs from half to the full amount; with 101 coins it shows 50.
		if(KUser.selectPlayerIsFull)
		{
			_coinLabel.text=(KGameManager.Instance.gameCoin/2).ToString();
		}else
		{
			_coinLabel.text = KGameManager.Instance.gameCoin.ToString();
		}
		
		// With tempLevel 3.4 and _nowLevel 5.2: tempL = 3, _progress ≈ 0.4 and _levelReached = 5.
		_levelReached = Mathf.FloorToInt(_nowLevel);
		tempL = Mathf.FloorToInt(tempLevel);
		_levelNum.text = tempL.ToString();
		_progress = tempLevel - tempL;
		_levelProgressBar.value = 0;
		_levelPercentLabel.text = "";

        // Callback removes itself on its first call, so it handles only one network response.
        KUINetwork.Callback += Callback;
        UIEventListener.Get(_endButton).onClick += clickEnd;
        KUINetwork.GameOut();

        if (KNGUIUtils.GetAchID() == 1)
        {
            _characterButton.SetActive(false);
            _characterLabel.gameObject.SetActive(false);
        }
        if (KUtils.IsNullOrEmpty(KUser.selectPet))
        {
            _petButton.SetActive(false);
            _petLabel.gameObject.SetActive(false);
        }

        KSoundManager.PlayAudio(KNGUIUtils.UISoundPath + "voice/Girl_playAgain");
        KSoundManager.PlayMusic(KNGUIUtils.UISoundPath+"gameEnd",false);


    }

    public override void OpenCompleted()
    {
        base.OpenCompleted();
        // Update does nothing until this flag is set, so the sequence starts only after the open
        // finishes.
        _alreadyGameOut = true;
    }


    void Callback(bool result)
	{
		KUINetwork.Callback -= Callback;
		if(result)
		{
		}
	}

    private void ClickCharacter(GameObject button)
    {
        Close();
        KNGUIUtils.Instance.JumpToMain(KNGUIWidgetName.KCharacterDetailWidget.ToString());
    }

    private void ClickPet(GameObject button)
    {
        Close();
        KNGUIUtils.Instance.JumpToMain(KNGUIWidgetName.KPetDetailWidget.ToString());
    }

    public override void ClickReturn(GameObject button)
    {
        Close();
        KNGUIUtils.Instance.JumpToMain("KMainWidget");
    }
	
	/// <summary>
	/// Counts the score up linearly over _updateScoreTime: a score of 1000 shows 250 after 0.25 s
	/// of a 1 s duration. When the time is up it sets the final score, plays the end sound and sets
	/// _scoreUpdateflag, which stops Update from calling it and lets stage three begin.
	/// </summary>
	private void ScoreUpdate()
	{
		if(Time.time - _scoreStartTime < _updateScoreTime )
		{
			float temp = Time.time - _scoreStartTime;
			tempScore = (int)((temp/_updateScoreTime)*KGameManager.Instance.gameScore);
		}else
		{
			tempScore = KGameManager.Instance.gameScore;
			
			KSoundManager.PlayAudio(Resources.Load(KNGUIUtils.UISoundPath + "finalAccount_End") as AudioClip);
			_scoreUpdateflag = true;
		}

        _scoreLabel.text = tempScore.ToString();

        // gameScore mirrors the shown value for the share panel.
        gameScore = tempScore;
	}

	/// <summary>
	/// Counts coins from half to the full amount: with default durations of 1 and 100 coins, it
	/// shows 0.5 × 50 + 50 = 75 after 0.5 s. It sets _coinUpdateFlag when done.
	/// </summary>
	private void CoinUpdate()
	{
		if(Time.time - _doubleCoinStartTime < _updateCoinTime )
		{
			float temp = Time.time - _doubleCoinStartTime;
			_tempCoin = (int)((temp/_updateScoreTime)*(KGameManager.Instance.gameCoin/2)+KGameManager.Instance.gameCoin/2);
		}else
		{
			_tempCoin = KGameManager.Instance.gameCoin;
			
			KSoundManager.PlayAudio(Resources.Load(KNGUIUtils.UISoundPath + "finalAccount_End") as AudioClip);
			_coinUpdateFlag = true;
		}
		_coinLabel.text = _tempCoin.ToString();
	}

	/// <summary>
	/// Animates the level bar in segments. While tempL is below _levelReached, each segment fills
	/// the bar to 1 over _updateLevelTime, then raises tempL and restarts the clock. The first
	/// segment starts from _progress and later ones from 0. Once they are equal, the last segment
	/// fills to _nowProgress. For 3.4 to 5.2 the segments are 0.4→1, 0→1, then 0→0.2.
	/// </summary>
	private void GetLevelData()
	{
		if(_levelReached< tempL)
		{
			return;
		}else if(_levelReached > tempL)
		{
			// Clearing _expUpdate makes Update replay the exp sound at the start of each level
			// segment.
			if(!_expF)
			{
				_expUpdate = false;
				_expF = true;
			}

			_isUpdateLevel = true;
			
			if (Time.time - _lastTime < _updateLevelTime)
			{
				float temp = Time.time - _lastTime;
				if(!_firstFlag)
				{
					_levelProgressBar.value = (temp/_updateLevelTime)*(1-_progress)+_progress;
					_levelPercentLabel.text = (int)(_levelProgressBar.value*100)+"%";
				}else
				{
					_levelProgressBar.value = (temp/_updateLevelTime)*1;
					_levelPercentLabel.text = (int)(_levelProgressBar.value*100)+"%";
				}
			}
			else
			{
				_levelProgressBar.value=1;
				if(!_firstFlag)
				{
					_firstFlag = true;
				}
				_levelPercentLabel.text = _levelProgressBar.value*100+"%";
			}
			
			// Exactly 1 is reached only in the time-up branch above, so each level step happens
			// once per segment.
			if(_levelProgressBar.value == 1)
			{
				
				tempL++;

				KSoundManager.PlayAudio(Resources.Load(KNGUIUtils.UISoundPath + "finalAccount_End") as AudioClip);
				_expF = false;
				_lastTime = Time.time;
				
				//实现升级的特效
                if (!_isShowLevelUPFx)
                {
                    showLevelUpFx();
                }
				
				//升级回满血
				KLife.Life = Mathf.Max(KLife.Life, KLife.MaxLife);
			}
			_levelNum.text = tempL.ToString();
		}else
		{
			
			// Same for the final segment: the exp sound replays once.
			if(!_expFinal)
			{
				_expUpdate = false;
				_expFinal = true;
			}

			_nowProgress = _nowLevel - tempL;
			
			if(Time.time - _lastTime < _updateLevelTime)
			{
				float temp = Time.time - _lastTime;
				// If any level was gained, the last segment starts from an empty bar; otherwise it
				// continues from the starting fill.
				if(_isUpdateLevel)
				{
					_levelProgressBar.value = (temp/_updateLevelTime)*_nowProgress;
				}else
				{
					_levelProgressBar.value = (temp/_updateLevelTime)*(_nowProgress-_progress)+_progress;
				}
				_levelPercentLabel.text = (int)(_levelProgressBar.value*100)+"%";
				
			}else
			{
				_levelProgressBar.value = _nowProgress;
				_levelPercentLabel.text = (int)(_nowProgress*100)+"%";
				_levelNum.text = tempL.ToString();
				// Marks the bar as done, which stops Update's calls and lets the final block of
				// ActiveOrder run.
				_finishLevelProBar = true;

			}
		}
	}
	
	/// <summary>
	/// Called each frame until _activeFlag is set. The stages fire in order because each one needs
	/// the previous stage's flag or visible object and waits on _nowTime, which the previous stage
	/// reset.
	/// </summary>
	private void ActiveOrder()
	{
		
		// Stage one uses its own 0.35 s wait, which clickEnd does not shorten.
		if( !_scoreBgShown && Time.time - _nowTime > _scoreBgActiveDurationTime)
		{
			_scoreBg.SetActive(true);
			_endLabel.gameObject.SetActive(false);
			_nowTime = Time.time;
			_scoreBgShown = true;
		}
		
		// Stage two shows the score label, which makes Update start ScoreUpdate, and the
		// player-level bonus rounded to 2 decimals with negatives clamped to 0: 0.25 shows "+25%".
		if(!_playerAwardShown && Time.time - _nowTime > activeDurationTime && _scoreBg.activeSelf)
		{
			_scoreLabel.gameObject.SetActive(true);
			_awardBg.SetActive (true);
			_expPlayerLevelTitle.text = "角色奖励";
			float temp = KGameManager.Instance.scoreAdditionForPlayerLevel;
			if(temp < 0)
			{
				temp = 0;
			}
			_expPlayerLevelLabel.text = "+" +  (System.Math.Round(temp,2)*100).ToString()+"%";
			_scoreStartTime = Time.time;
			_nowTime = Time.time;
			_playerAwardShown = true;
		}
		
		// Stage three waits for the score count-up. It shows the record label if the high score
		// rose, otherwise the end label. The effect is made once under that label but kept hidden.
		// Entry animations are skipped after clickEnd.
		if(!_scoreLabelShown && Time.time - _nowTime > activeDurationTime && _scoreUpdateflag)
		{
			if(_tempHighScore < KUser.highScore)
			{
                _highestLabel.SetActive(true);
                if (!_gameOverFx)
                {
                    _gameOverFx = true;

                    _propFx1 = TransformUtils.Instantiate(_fx1, _highestLabel.transform);

                    KNGUIUtils.RefreshRQByWidget(_highestLabel.GetComponent<UIWidget>(), RenderQueueModifier.RenderType.FRONT, _propFx1);
                    _propFx1.gameObject.SetActive(false);
                }
                if (!_isEnd)
                {
                    KAnimationEffectConfig.Instance.StartAnimationByName("rightToptoCenterHit", _highestLabel.transform);
                }
                
                _endLabel.SetActive(false);
			}else
			{
				_endLabel.SetActive(true);
                if (!_gameOverFx)
                {
                    _gameOverFx = true;

                    _propFx1 = TransformUtils.Instantiate(_fx1, _endLabel.transform);

                    KNGUIUtils.RefreshRQByWidget(_endLabel.GetComponent<UIWidget>(), RenderQueueModifier.RenderType.FRONT, _propFx1);
                    _propFx1.gameObject.SetActive(false);
                }
				if(!_isEnd)
				{
                    KAnimationEffectConfig.Instance.StartAnimationByName("rightToptoCenterHit", _endLabel.transform);
				}
			}
			int temp = (int)(tempScore / 1248957f * 100 * 4896);
			_passLabel.text = "已超过全国"+temp+"的玩家";
			_passLabel.gameObject.SetActive(true);
			
            if (!_isEnd)
            {
                KAnimationEffectConfig.Instance.StartAnimationByName("rightToptoCenterHit", _passLabel.transform);
            }
			_nowTime = Time.time;
			_scoreLabelShown = true;
		}
		
		// 0.2 s after stage three, the hidden effect is revealed once.
		if(_scoreLabelShown && Time.time - _nowTime > 0.2f && !_isShowGameOverFx)
		{
			showGameOverFx();
		}
		
		// Stage four shows the level and coin section and the truncated user-level bonus. It also
		// shows the double-coin badge when selectPlayerIsFull and builds the hidden level-up
		// effect. It sets _lastTime, so the level bar starts filling now.
		if(!_userAwardShown && Time.time - _nowTime > activeDurationTime && _scoreLabelShown)
		{
			
			_labelBg.SetActive(true);
			_labelBg2.SetActive(true);
			_awardScoreSprite.SetActive(true);

			float temp = KGameManager.Instance.scoreAdditionForUserLevel;
			if(temp < 0)
			{
				temp = 0;
			}
			_awardContent.text = "+" + ((int)(temp*100)).ToString()+"%";
			_levelProgressBar.gameObject.SetActive(true);
			_levelDisplayName.gameObject.SetActive(true);
			_levelProgressBar.gameObject.SetActive(true);
			_levelPercentLabel.gameObject.SetActive(true);
            _levelNum.gameObject.SetActive(true);

            _coinLabel.gameObject.SetActive(true);
			if(KUser.selectPlayerIsFull)
			{
				_doubleCoin.gameObject.SetActive(true);
				KAnimationEffectConfig.Instance.StartAnimationByName("coinHit",_doubleCoin.transform);
				_showDoubleCoinTime = Time.time;
			}
			
			//用户升级时的特效
			if(!_levelUpFx)
			{
				_levelUpFx = true;

				_propFx2 = TransformUtils.Instantiate(_fx2, _levelProgressBar.transform);
				KNGUIUtils.RefreshRQByWidget(_levelNum.GetComponent<UIWidget>(), RenderQueueModifier.RenderType.FRONT, _propFx2);
				_propFx2.gameObject.SetActive(false);
			}

			KSoundManager.PlayAudio(Resources.Load(KNGUIUtils.UISoundPath + "finalAccount_End") as AudioClip);

			// A badge appears only if the truncated percent is at least 1: 0.004 gives 0 and stays
			// hidden.
			if(expCa>0&&(int)(expCa*100)>0)
			{
				_awardLevelSprite.SetActive(true);
				_expLevelLabel.text = "+" + ((int)(expCa*100)).ToString() + "%";
			}
			
			if(expCo >0 && (int)(expCo*100) >0)
			{
				_awardCoinSprite.SetActive(true);
				_expCoinLabel.text = "+" + ((int)(expCo*100)).ToString() + "%";
			}

			getLadderScore();
			_nowTime = Time.time;
			_lastTime = Time.time;
			_buttonClickFlag = true;
			_userAwardShown = true;
		}
		
		// 0.5 s after the double-coin badge appears, the coin count-up starts once.
		if(_userAwardShown && KUser.selectPlayerIsFull && Time.time -_showDoubleCoinTime > 0.5f && !_isSetCoinStartTime)
		{
			_doubleCoinStartTime = Time.time;
			_isSetCoinStartTime = true;
			_isShowDoubleCoin = true;
		}

        // Runs once, after stage four and the level bar are both done.
        if (_buttonClickFlag && _finishLevelProBar)
        {

            int temp = KLeaderboard.Instance.GetMyIndex();
            // _rankingW keeps the ranking widget from being created a second time.
            if (temp < tempRanking&&_rankingW==null)
            {
                _rankingW = KNGUIController.Instance.CreateWidget("KUpdateRankingWidget");
            }
            _bottomWidget.ShowShare(KShareWidget.shareType.score);
            _bottomWidget.returnButton.gameObject.SetActive(true);
            // _isSet keeps the click handlers from being added twice.
            if (!_isSet)
            {
                setClickEvent();
            }
            _activeFlag = true;
            _buttonClickFlag = false;
            
        }
    }

    /// <summary>
    /// 获得天梯积分
    /// </summary>
    private void getLadderScore()
    {
		// Gain is the current ladder score minus the snapshot from Open: 1200 − 1150 shows 50.
		int gainedScore = KLeaderboard.Instance.myScore - _tempLadderScore;

		string path = KLeaderboard.GetLevelIcon(KLeaderboard.Instance.myLevel);
		KNGUIUtils.SetSprite(ref _ladderSprite,path,true,KNGUIUtils.Instance.globalAtlas);
		_ladderSprite.gameObject.SetActive(true);
		_ladderLabel.text = "获得天梯积分："+gainedScore;
    }

    private void setClickEvent()
    {
        UIEventListener.Get(_characterButton).onClick += ClickCharacter;
        UIEventListener.Get(_petButton).onClick += ClickPet;
        UIEventListener.Get(_bottomWidget.returnButton).onClick += ClickReturn;
        _isSet = true;
    }

    /// <summary>
    /// Zeroing the durations makes every elapsed-time-below-duration check fail. Each count-up then
    /// jumps to its final value and the remaining stages fire on successive frames. Stage one's
    /// wait is unchanged, and _isEnd skips the label entry animations.
    /// </summary>
    private void clickEnd(GameObject button)
    {
        activeDurationTime = 0;
        _updateLevelTime = 0;
        _updateScoreTime = 0;
        _updateCoinTime = 0;

        _isEnd = true;
    }

	private void showGameOverFx()
	{
		// Uses the effect instance built in stage three.
		_propFx1.gameObject.SetActive(true);
		_isShowGameOverFx = true;
	}

	private void showLevelUpFx()
	{
		_propFx2.gameObject.SetActive(true);
		_isShowLevelUPFx = true;
	}

    public override void Close()
    {
        // Closes the bottom widget too, since Open created it.
        _bottomWidget.Close();
        base.Close();
    }
    public override void OnEnable()
    {
        base.OnEnable();
        _scoreLabel = GetGOById("scoreLabel").GetComponent<UILabel>();
        _coinLabel = GetGOById("coinLabel").GetComponent<UILabel>();
        _starLabel = GetGOById("starLabel").GetComponent<UILabel>();
        _awardTitle = GetGOById("awardTitle").GetComponent<UILabel>();
        _awardContent = GetGOById("awardContent").GetComponent<UILabel>();

        _characterLabel = GetGOById("characterLabel").GetComponent<UILabel>();
        _petLabel = GetGOById("petLabel").GetComponent<UILabel>();

        _characterButton = GetGOById("characterButton");
        _petButton = GetGOById("petButton");

		// These paths assume a fixed child hierarchy; transform.Find returns null if a child is
		// missing, and .gameObject then throws.
		_endLabel = transform.Find ("center/scoreBg/endLabel").gameObject;
		_highestLabel = transform.Find ("center/scoreBg/highestLabel").gameObject;
		_awardBg = transform.Find ("center/scoreBg/awardBg").gameObject;
		_scoreBg = transform.Find ("center/scoreBg").gameObject;
		_labelBg = transform.Find ("center/labelBg").gameObject;
		_labelBg2 = transform.Find ("center/labelBg2").gameObject;

		_levelNum = GetGOById("levelNumLabel").GetComponent<UILabel>();

        _levelDisplayName = GetGOById("expTile").GetComponent<UILabel>();
        _levelPercentLabel = GetGOById("expLabel").GetComponent<UILabel>();

		_levelProgressBar = transform.Find ("center/ProgressBar").GetComponent<UISlider>();
     	
		_expLevelLabel = GetGOById("expLevelLabel").GetComponent<UILabel>();
		_expCoinLabel = GetGOById("expCoinLabel").GetComponent<UILabel>();

		_awardLevelSprite = transform.Find("center/labelBg2/awardSprite").gameObject;
		_awardCoinSprite = transform.Find("center/labelBg/awardSprite").gameObject;
		
		_endButton = transform.Find("endButton").gameObject;
		
		_passLabel = GetGOById("passLabel").GetComponent<UILabel>();

		_doubleCoin = transform.Find("center/doubleCoin").GetComponent<UITexture>();

		_expPlayerLevelTitle = GetGOById("awardChaTitle").GetComponent<UILabel>();
		_expPlayerLevelLabel = GetGOById("awardChaContent").GetComponent<UILabel>();

		_ladderLabel = GetGOById("ladderLabel").GetComponent<UILabel>();

		_ladderSprite = transform.Find("center/LadderClassSprite").GetComponent<UISprite>();

		_awardScoreSprite = transform.Find ("center/scoreExpTex").gameObject;
    }

    void Update()
    {

		// Within a frame, the score count-up runs before the stages, and the level bar and coin
		// count-ups run after them.
		if(_alreadyGameOut)
		{
			if(_scoreLabel.gameObject.activeSelf && !_scoreUpdateflag)
			{
				if(!_scoreUpdate)
				{
					KSoundManager.PlayAudio(Resources.Load(KNGUIUtils.UISoundPath + "finalAccount_Score") as AudioClip);
					_scoreUpdate = true;
				}
				ScoreUpdate();
			}
			
			if(!_activeFlag)
			{
				ActiveOrder();
			}
			// The level bar animates only after stage four has revealed it, and stops when
			// _finishLevelProBar is set.
			if(_userAwardShown && _levelProgressBar.gameObject.activeSelf && !_finishLevelProBar)
			{
				if(!_expUpdate)
				{
					KSoundManager.PlayAudio(Resources.Load(KNGUIUtils.UISoundPath + "finalAccount_Exp") as AudioClip);
					_expUpdate = true;
				}
				GetLevelData();
			}
			
			if(_isShowDoubleCoin && !_coinUpdateFlag)
			{
				CoinUpdate();
			}
		}
    }



	void Start()
	{
		_fx1 = Resources.Load(KNGUIUtils.FXPath+"gameOver_showFX") as GameObject;
		_fx2 = Resources.Load(KNGUIUtils.FXPath+"gameOver_levelUpFX") as GameObject;

		// Instance is set here in Start, not in OnEnable.
		Instance = this;
	}
}
