/*
 * Shows a cooldown icon for the player's skill and lets the player fire it when ready. Skill
 * records a skill's remaining and total cooldown, reusing the entry for a type already listed. New
 * entries all share the widget's one template slider and get an icon by type. Update fills the
 * slider as the remaining time falls. At zero, Update moves from idle to enable and shows the
 * button and a spinning light, plus a hand hint while KNGUIConfigs.skillGuide is below 5.
 * ClickIcon fires the first entry's skill only in the enable state and moves to disable. Update
 * turns disable back to idle once the remaining time is above zero again.
 */
using UnityEngine;
using System.Collections.Generic;

public class KGameRWidget : KNGUIWidget {
	public static KGameRWidget Instance;
	
	private GameObject _button;
	private GameObject _light;
	private KNGUISlider360 _itemDurationBar;
	private UILabel _label;
	private List<SkillDurationBar> barArr = new List<SkillDurationBar>();
	private GameObject _hand;
	/// <summary>
	/// Starts at idle, the enum default. Idle becomes enable when the cooldown reaches zero, enable
	/// becomes disable on a click, and disable becomes idle when a new cooldown is running.
	/// </summary>
	private _state _currState;
	
	public override void Open ()
	{
		base.Open ();
		Instance = this;
	}
	
	public void Skill(KSkillItem.playerSkillType type,float duration,float totalDuration)
	{
		// A type already listed only has its cooldown times replaced, so each type keeps one
		// entry.
		if (barArr.Count == 0) {
			AddBar(type,duration,totalDuration);
		}else{
			for(int i=0;i<barArr.Count;i++){
				if(barArr[i].type == type){
					barArr[i].duration = duration;
					barArr[i].totalDuration = totalDuration;
					return;
				}
			}
			AddBar (type, duration, totalDuration);
		}
	}
	
	private void AddBar(KSkillItem.playerSkillType type,float duration,float totalDuration)
	{
		SkillDurationBar itemDrBar = new SkillDurationBar();
		itemDrBar.type = type;
		itemDrBar.duration = duration;
		itemDrBar.totalDuration = totalDuration;
		// Each entry uses this same template slider rather than a clone, and the click handler is
		// added again for each new entry.
		UIEventListener.Get(_itemDurationBar.gameObject).onClick += ClickIcon;
		_itemDurationBar.gameObject.SetActive(true);
		itemDrBar.slider = _itemDurationBar;
		switch(type)
		{
			case KSkillItem.playerSkillType.ReleaseBlackDog:
			KNGUIUtils.SetIcon(ref itemDrBar.slider.background,"releaseDog",true);
			break;
			case KSkillItem.playerSkillType.Skateboard:
			KNGUIUtils.SetIcon(ref itemDrBar.slider.background,"skateboard",true);
			break;
			case KSkillItem.playerSkillType.SummonCar:
			KNGUIUtils.SetIcon(ref itemDrBar.slider.background,"summonCar",true);
			break;
			case KSkillItem.playerSkillType.AddCoin:
			KNGUIUtils.SetIcon(ref itemDrBar.slider.background,"addCoin",true);
			break;
			case KSkillItem.playerSkillType.GuardianBasketBall:
			KNGUIUtils.SetIcon(ref itemDrBar.slider.background,"basketBall",true);
			break;
			case KSkillItem.playerSkillType.MagenetWhenRecover:
			KNGUIUtils.SetIcon(ref itemDrBar.slider.background,"magnet",true);
			break;			
			case KSkillItem.playerSkillType.DevilRocket:
			KNGUIUtils.SetIcon(ref itemDrBar.slider.background,"devilRocket",true);
			break;
			case KSkillItem.playerSkillType.SpeedupAndSpring:
			KNGUIUtils.SetIcon(ref itemDrBar.slider.background,"speedupAndSpring",true);
			break;
			case KSkillItem.playerSkillType.SpeedupPackage:
			KNGUIUtils.SetIcon(ref itemDrBar.slider.background,"DoubleJump",true);
			break;
			case KSkillItem.playerSkillType.CrazyShoot:
			KNGUIUtils.SetIcon(ref itemDrBar.slider.background,"CrazyShoot",true);
			break;
			case KSkillItem.playerSkillType.FreezeObstacle:
			KNGUIUtils.SetIcon(ref itemDrBar.slider.background,"FreezeObstacle",true);
			break;
			case KSkillItem.playerSkillType.Telesport:
			KNGUIUtils.SetIcon(ref itemDrBar.slider.background,"Telesport",true);
			break;
		}
		barArr.Add (itemDrBar);
	}
	
	private void RefreshBar()
	{
		for(int i=0;i<barArr.Count;i++){
			barArr[i].slider.transform.localPosition = (KNGUIController.Instance as KTestLevelUIController).skillDurationBarPosArr[i];
		}
	}
	
	public void ClickIcon(GameObject button)
	{
		// Only entry 0 is fired. The ready check needs both a finished cooldown and the enable
		// state, so a repeated click before a new cooldown starts does nothing.
		if(barArr[0].duration <= 0 && _currState == _state.enable)
		{
			KNGUIUtils.ShowFX(barArr[0].slider.transform,"playerSkillFX",null,true);
			// Emptying the fill shows the skill as spent at once rather than waiting for Update.
			barArr[0].slider.value = 0;
			_currState = _state.disable;
			KIGameMode.Instance.ReleasePlayerSkill(barArr[0].type);
			if(_hand != null)
			{
				Destroy(_hand);
				// Clicking while the hand hint shows counts one guided use; once the count reaches
				// 5, Update stops adding the hint.
				KNGUIConfigs.skillGuide ++;
			}
		}
	}
	
	/// <summary>
	/// Hides or shows every skill icon. Hiding also removes the button, light and hand; showing
	/// brings them back only in the enable state, and this path adds the hand without the
	/// skillGuide check that Update applies.
	/// </summary>
	public void IconsDisplay(bool flag)
	{
		if(barArr.Count > 0)
		{
			foreach(SkillDurationBar barValue in barArr)
			{
				barValue.slider.gameObject.SetActive(flag);
			}
			if(flag == false)
			{
				_button.SetActive(false);
				_light.SetActive(false);
				if(_hand != null)
				{
					Destroy(_hand);
				}
			}
			else if(_currState == _state.enable)
			{
				_button.SetActive(true);
				_light.SetActive(true);
				if(_hand == null)
				{
					_hand = KNGUIUtils.AddHand(barArr[0].slider.gameObject,30,-35,90,113,0);
				}
			}
		}
	}
	
	public override void OnEnable ()
	{
		base.OnEnable ();
		// Takes the first KNGUISlider360 among the children as the template and hides it until
		// AddBar shows it.
		_itemDurationBar = GetComponentInChildren<KNGUISlider360>();
		_itemDurationBar.gameObject.SetActive(false);
		_label = GetGOById("itemCountLabel").GetComponent<UILabel>();
		_button = GetGOById("button");
		_light = GetGOById("light");
	}

	
	
	private void Update(){
		if(barArr.Count > 0){
			for(int i=0;i<barArr.Count;i++){
				// Fill is the elapsed fraction: with 3 s left of a 12 s cooldown the slider shows
				// 0.75, and it reaches 1 at zero.
				barArr[i].slider.value = 1 - barArr[i].duration / barArr[i].totalDuration;
				barArr[i].slider.Refresh();

				if(barArr[i].duration <= 0){
					if(_currState == _state.idle)
					{
						// Runs once per ready phase because the state leaves idle; only the light
						// rotation below repeats each frame.
						KNGUIUtils.ShowFX(_button.transform,"playerSkillFX",null,false);
						_button.SetActive(true);
						_light.SetActive(true);
						_currState = _state.enable;
						if(KNGUIConfigs.skillGuide < 5 && _hand == null)
						{
							_hand = KNGUIUtils.AddHand(barArr[i].slider.gameObject,30,-35,90,113,0);
						}
					}
					// Spins the light one degree per frame while any cooldown is at zero, so the
					// speed depends on frame rate.
					_light.transform.Rotate(Vector3.back,1);
				}else if(_currState == _state.disable){
					_currState = _state.idle;
				}
			}
		}
	}

	/// <summary>
	/// duration is the number of cooldown seconds left, and totalDuration is the full cooldown used
	/// as the divisor.
	/// </summary>
	public class SkillDurationBar
	{
		public KSkillItem.playerSkillType type;
		public float duration;
		public KNGUISlider360 slider;
		public float totalDuration;
		public UILabel label;
	}
	
	private enum _state{
		idle,
		enable,
		disable
	}
	
}
