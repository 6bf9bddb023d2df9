/*
 * Drives the top-left in-game panel: the HP bar and label, floating numbers for HP changes, the
 * bonus-time letters, a soccer-ball counter and a tutorial hand. OnEnable fetches the child
 * objects and subscribes to the game mode's HP change event. While KNGUIConfigs.SockersGot is
 * false, it also subscribes to the soccer collect event; OnDisable removes the same subscriptions.
 * Open publishes the static Instance and sets up the life and football displays, and Update then
 * refreshes the HP text and bar every frame from the current player. Collected bonus characters
 * fly into the bonus-time label and turn its letters upper case; an all upper-case label starts
 * bonus time.
 */
using UnityEngine;
using System;
using Holoville.HOTween;
using System.Collections.Generic;

public class KGameTLWidget : KNGUIWidget
{
	public static KGameTLWidget Instance;
	
	private Transform _bonusTimeBg;
	private UILabel _bonusTimeLabel;
	private UISprite _lifeSprite;
	private GameObject _propFx;
	private GameObject _hpLowFx;
	private GameObject _hand;
	private GameObject _footballBg;
	private Transform _football;
	private UILabel _footballLabel;
	private int _footballNum;
	private KShopPlayer _player;
	private int _initLifeSpriteWidth;
	private int _initLife0SpriteWidth;
	private int _initLife1SpriteWidth;
	private List<UISprite> _list = new List<UISprite>();
	private UISprite _footballSprite;
	private UILabel _addLifeLabel;
	private UILabel _minusLifeLabel;
	private UISprite[] lifeSprite;
	private float _hpLife;
	private float _currLife;
	private float _maxLife;
	private int _count;
	private KPlayer _currPlayer;
	private UISlider _hpBar;
	private UILabel _hpLabel;
	private string _hpMaxString;
	private GameObject _loseBloodFx;
		
	public override void Open ()
	{
		base.Open ();
		Instance = this;
		// Parenting the label to the background makes it slide along when ShowBonusTime and
		// HideBonusTime tween the background.
		_bonusTimeLabel.transform.parent = _bonusTimeBg;
		GameObject loseBloodF1xObject=Resources.Load(KNGUIUtils.FXPath + "getHPFx")as GameObject;
		LifeInit();
		FootballInit();
	}
	
	//Life Init Function
	private void LifeInit()
	{
		_player = KShop.Instance.GetPlayer(KUser.selectPlayer);
		_currPlayer = KPlayer.Instance;
		// Max HP is the player's level value scaled by the hpUpper prop bonus and the pet bonus,
		// then rounded up; e.g. 100 with a 0.25 prop bonus becomes 125.
		float maxHp=KPurchasingItemManager.Instance.MaxHPDescriptionOfPlayerWithLevel(_player.itemName,_player.currLevel);
		float addHp = KPurchasingItemManager.Instance.CheckEffectiveOfProp("hpUpper");
		if(addHp > 0)
		{
			maxHp = maxHp * (1 + addHp);
		}
		if(KFuncSkillDataHandler.Instance != null)
		{
			maxHp = maxHp * (1 + KFuncSkillDataHandler.Instance.maxHpIncreaseWithPet);
		}
		// Rounds a fractional value up to the next whole number for display, e.g. 37.2 becomes 38;
		// whole numbers stay as they are.
		if((_currLife - (int)_currLife) > 0)
		{
			_currLife = (int)_currLife + 1;
		}
		if((maxHp - (int)maxHp) > 0)
		{
			maxHp = (int)maxHp + 1;
		}
		// Starts full; Update replaces the bar and label with live player values once a game mode
		// exists.
		_hpBar.value = 1;
		_hpMaxString = KNGUIUtils.RGB2RichText(maxHp.ToString(),255,144,0);
		_hpLabel.text = _currLife.ToString() + "/" + _hpMaxString;
	}
	
	//Bonous Time Function
	public void CollectCharacter(KFuncBonusTime.BonusCharacter character)
	{
		UISprite _tempSprite;
		GameObject fxObject = Resources.Load(KNGUIUtils.FXPath + "bonusTimeCharacterFx") as GameObject;
		_tempSprite = KNGUIUtils.CreateSpriteFromPlayer(UIAnchor.Side.TopLeft,transform);
		// _list works first in, first out: bonusTimeFly always removes the oldest sprite, and
		// since every fly tween lasts one second, tweens finish in the order they started.
		_list.Add(_tempSprite);
		TransformUtils.Instantiate(fxObject,_bonusTimeLabel.transform);
		KNGUIUtils.SetSprite(ref _tempSprite,character.ToString(),true,KNGUIUtils.Instance.bonusTimeAtlas);
		_tempSprite.transform.localScale = new Vector3(2, 2, 2);
		ShowBonusTime();
		// The sprite shrinks and flies to the bonus-time label over one second, passing its
		// upper-case name on to bonusTimeFly.
		HOTween.To(_tempSprite.transform,1.0f,new TweenParms().Prop("localPosition",new Vector3(150, -150, 0)).Prop("localScale",new Vector3(0.5f, 0.5f, 0.5f)).OnComplete(bonusTimeFly,character.ToString().ToUpper()));
	}
	
	private void ShowBonusTime()
	{
		// Killing the background's tweens first stops a pending delayed HideBonusTime from pulling
		// it away after it slides in.
		HOTween.Kill(_bonusTimeBg);
		HOTween.To(_bonusTimeBg,0.2f,new TweenParms().Prop("localPosition",new Vector3(150, -150, 0)));
	}
	
	private void HideBonusTime()
	{
		// Waits two seconds before sliding out, so the new letter stays in view.
		HOTween.To(_bonusTimeBg,0.5f,new TweenParms().Prop("localPosition",new Vector3(-150, -150, 0)).Delay(2));
	}
	
	private void bonusTimeFly(TweenEvent data){
		string _temp = data.parms[0].ToString();
		string originString = _bonusTimeLabel.text;
		// Every lower-case occurrence of the character's name in the label is turned upper case,
		// so letters collected in any order build up toward all capitals.
		originString = originString.Replace(_temp.ToLower(),_temp);
		_bonusTimeLabel.text = originString;
		_list[0].gameObject.SetActive(false);
		_list.Remove(_list[0]);
		HideBonusTime();
		// Only when every letter is upper case does the label equal "BONUSTIME" and bonus time
		// begin; EnterBonusTime then resets the label to lower case for the next round.
		if(originString.Equals("BONUSTIME"))
		{
			EnterBonusTime();
		}
	}
	
	public void EnterBonusTime()
	{
		KIGameMode.Instance.BonusTime(15);
		_bonusTimeLabel.text = "bonustime";
	}
	
	public void DestroyHPLowFx()
	{
	}
	
	private void addLifePlayFx(KIGameMode mode)
	{
	}
	
	private void LifeLow(bool flag)
	{		
	}
	
	public void AddHand()
	{
		// The hand hint points at the life sprite; CheckHand removes it, and both guide widgets
		// call CheckHand when their trigger is clicked.
		_hand = KNGUIUtils.AddHand(_lifeSprite.gameObject,50,-35,90,113,0);
	}
	
	public void CheckHand()
	{
		if(_hand != null)
		{
			Destroy(_hand);
		}
	}
	
	//Football Function
	private void FootballInit()
	{
		// The counter appears only while SockersGot is false, starting from the count the mission
		// manager already holds.
		if(KNGUIConfigs.SockersGot == false)
		{
			_footballBg.SetActive(true);
			_footballLabel.gameObject.SetActive(true);
			_footballNum = KMissionManager.Instance.soccerAcquiredNum;
		}
	}
	
	private void CollectFootball()
	{
		_footballSprite = KNGUIUtils.CreateSpriteFromPlayer(UIAnchor.Side.TopLeft,transform);
		
		KNGUIUtils.SetSprite(ref _footballSprite,"137",true,KNGUIUtils.Instance.globalAtlas);
		_footballSprite.gameObject.transform.localScale = new Vector3(2,2,2);
		// The sprite flies to the counter's background over one second; the count goes up only
		// when the tween completes, in CollectFootballComplete.
		HOTween.To(_footballSprite.transform,1.0f,new TweenParms().Prop("localPosition",_footballBg.transform.localPosition).Prop("localScale",new Vector3(0.5f,0.5f,0.5f)).OnComplete(CollectFootballComplete,_footballSprite));
		return;
	}
	
	//AddLife FadeOut Function
	private void AddLife(float life)
	{
		_addLifeLabel = KNGUIUtils.CreateGameObjectFromPlayer(UIAnchor.Side.TopLeft,transform,"addLife",KGameTLWidgetCfg.Instance.addFont).GetComponent<UILabel>();
		// Shown as a truncated whole number, e.g. 12.7 reads "+12"; MinusLife prints the negative
		// value with its own minus sign.
		_addLifeLabel.text = "+" + ((int)life).ToString();
		Vector3 _tempVector3 = _addLifeLabel.transform.localPosition;
		_tempVector3.y += 150;
		// Two 1.5 s tweens move the label up 150 and fade it out; both complete on the same label,
		// so AddLifeComplete checks for null before destroying it.
		HOTween.To(_addLifeLabel.transform,1.5f,new TweenParms().Prop("localPosition",_tempVector3).Ease(EaseType.EaseOutQuart).OnComplete(AddLifeComplete,_addLifeLabel));
		HOTween.To(_addLifeLabel,1.5f,new TweenParms().Prop("alpha",0f).Ease(EaseType.EaseInOutQuart).OnComplete(AddLifeComplete,_addLifeLabel));
	}
	//MinusLife FadeOut Function
	private void MinusLife(float life)
	{
		_minusLifeLabel = KNGUIUtils.CreateGameObjectFromPlayer(UIAnchor.Side.TopLeft,transform,"minusLife",KGameTLWidgetCfg.Instance.minusFont).GetComponent<UILabel>();
		_minusLifeLabel.text = ((int)life).ToString();
		Vector3 _tempVector3 = _minusLifeLabel.transform.localPosition;
		_tempVector3.y += 150;
		HOTween.To(_minusLifeLabel.transform,1.5f,new TweenParms().Prop("localPosition",_tempVector3).Ease(EaseType.EaseOutQuart).OnComplete(MinusLifeComplete,_minusLifeLabel));
		HOTween.To(_minusLifeLabel,1.5f,new TweenParms().Prop("alpha",0f).Ease(EaseType.EaseInOutQuart).OnComplete(MinusLifeComplete,_minusLifeLabel));
	}
	
	private void HPChangeEvent(float life)
	{
		// A zero change shows nothing; positive values go to AddLife and negative values to
		// MinusLife.
		if(life == 0f){return;}
		if(life > 0f){
			AddLife(life);
		}else{
			MinusLife(life);
		}
	}
	
	private void AddLifeComplete(TweenEvent data)
	{
		UILabel label = (UILabel)data.parms[0];
		if(label != null)
		{
			Destroy(label.gameObject);
		}
	}
	
	private void MinusLifeComplete(TweenEvent data)
	{
		UILabel label = (UILabel)data.parms[0];
		if(label != null)
		{
			Destroy(label.gameObject);
		}
	}
	
	//Football CallBack Function
	private void CollectFootballComplete(TweenEvent data)
	{
		_footballNum += 1;
		Destroy(((UISprite)data.parms[0]).gameObject);
	}
	
	public override void OnEnable ()
	{
		base.OnEnable ();
		_bonusTimeLabel = GetGOById("bonusTimeLabel").GetComponent<UILabel>();
		_footballLabel = GetGOById("footballLabel").GetComponent<UILabel>();
		_lifeSprite = transform.Find("LifeSprite").GetComponent<UISprite>();
		_footballBg = transform.Find("footballBg").gameObject;
		_football = transform.Find("footballBg/football");
		_bonusTimeBg = transform.Find("bonesTimeBg");
		_hpLabel = GetGOById("hpLabel").GetComponent<UILabel>();
		_hpBar = transform.Find("hpBarInGame").GetComponent<UISlider>();
		// The soccer subscription is made only while SockersGot is false, and OnDisable checks the
		// same flag before removing it.
		if(KNGUIConfigs.SockersGot == false)
		{
			KItemScoreItem.SoccerCollectEvent += CollectFootball;
		}
		KIGameMode.HPChangeEvent += HPChangeEvent;
	}
	
	//HP Display Update Function
	private void Update(){
		if(KIGameMode.Instance != null)
		{
			// KPlayer.Instance may not exist yet when Open runs, so it is looked up again each
			// frame until found.
			if(_currPlayer == null)
			{
				_currPlayer = KPlayer.Instance;
			}
			if(_currPlayer!=null){
				_currLife = _currPlayer.hpCur;
				// Current HP is capped at the maximum so the bar never goes past full.
				if(_currLife > _currPlayer.hpMax)
				{
					_currLife = _currPlayer.hpMax;
				}
				_maxLife = _currPlayer.hpMax;
			}
			if((_currLife - (int)_currLife) > 0)
			{
				_currLife = (int)_currLife + 1;
			}
			if((_maxLife - (int)_maxLife) > 0)
			{
				_maxLife = (int)_maxLife + 1;
			}
			_hpMaxString = KNGUIUtils.RGB2RichText(_maxLife.ToString(),255,144,0);
			_hpLabel.text = _currLife.ToString() + "/" + _hpMaxString; 
			// Fill is current over max after rounding up; e.g. 37.2 of 120 shows 38/120 and a fill
			// of about 0.317.
			_hpBar.value = _currLife/_maxLife;
		}
		if(KNGUIConfigs.SockersGot == false)
		{
			// The counter text is refreshed every frame from _footballNum, which
			// CollectFootballComplete increments.
			_footballLabel.text = _footballNum.ToString();
		}
	}
	
	public override void OnDisable()
	{
		base.OnDisable();
		if(KNGUIConfigs.SockersGot == false)
		{
			KItemScoreItem.SoccerCollectEvent -= CollectFootball;
		}
		KIGameMode.HPChangeEvent -= HPChangeEvent;
	}
}
