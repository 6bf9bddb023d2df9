/*
 * A screen for choosing a family before play. KShop.GetFamilyPlayers returns players in pairs,
 * with the child at index 2k and the father at 2k+1, so _currIndex counts families, not array
 * slots. Left and Right slide the main camera sideways by KPickCharacterCfg.playerOffset with
 * HOTween. When the tween completes, ChangeCompleted reloads the pair for the new index, refreshes
 * the name label and hides whichever arrow points past an end. The select button opens a confirm
 * dialog whose callback buys both family members and stores the father's item name in
 * KUser.selectPlayer. Open relies on the objects that OnEnable looks up.
 */
using UnityEngine;
using System;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

public class KPickCharacherWidget : KNGUIWidget
{

    /// <summary>
    /// Set in OnEnable and cleared in Close.
    /// </summary>
    public static KPickCharacherWidget Instance;

	private GameObject _leftButton;
	private GameObject _rightButton;
	private KShopPlayer[] _playerArr;
	private Camera camera;

	private Transform[] _playerTrans;
	private Transform _playerAnchor;
	/// <summary>
	/// Family index, valid from 0 to _playerArr.Length / 2 - 1; for 8 players that is 0 to 3.
	/// </summary>
	private int _currIndex = 0;
	public int soundIndex = 0;
	private GameObject players;
	/// <summary>
	/// Becomes true once a family has been confirmed in selectPlayer; nothing in this class sets it
	/// back to false.
	/// </summary>
	public bool pickOver = false;
	/// <summary>
	/// True from the start of a camera tween until ChangeCompleted runs, so a second move cannot
	/// stack onto a running one.
	/// </summary>
	private bool _changing;
	

	
	private UILabel _nameLabel,_info1Skill;

	private GameObject _button;
	private UILabel _buttonLabel;
	private bool _guideOver;
    private string _buttonContent;

	private KShopPlayer _father;
	private KShopPlayer _child;
	
	public override void Open ()
	{
		base.Open ();

		UIEventListener.Get(_leftButton).onClick += ClickLeft;
		UIEventListener.Get(_rightButton).onClick += ClickRight;

		camera = Camera.main;
		// ChangeCompleted is called directly, with no tween, to fill in family 1 (child at array
		// index 2, father at 3), so at least four players are needed here.
		_currIndex = 1;
		ChangeCompleted();


		_guideOver = true;
		KNGUIController.Instance.OpenGameGuide("选择自己喜欢的家庭进入游戏吧。", true, false, null,false,false);


		KNGUIController.Instance.OpenGameGuide("在游戏里大家要努力奔跑，跑得越远就说明越厉害哦",true,false,null,false,false);

		KNGUIController.Instance.OpenGameGuide("大家好！欢迎来到在爸爸去哪儿2，在这里大家可以跟明星家庭一起快乐游戏。",true,false,null,false,false);

		KSoundManager.PlayAudio(Resources.Load(KNGUIUtils.UISoundPath + "pick1") as AudioClip);


	


		UIEventListener.Get(_button).onClick += cilckSelect;


	}

	public override void Close ()
	{
		base.Close ();

		Instance = null;
		
	}

    private void cilckSelect(GameObject button)
    {
        // selectPlayer is passed to the dialog as its callback, so nothing is bought until the
        // dialog invokes it.
        _buttonContent = "确定选择" + _father.itemDisplayName + "进行游戏？";
        KNGUIController.Instance.OpenSelectDialog(_buttonContent, selectPlayer);

    }

  
	
	void selectPlayer ()
	{
		pickOver = true;
		// Buys one of each family member; a father named "Player_11" also triggers a purchase of
		// product 13.
		KShop.Instance.BuyProductByID(_father.id,1);
		KShop.Instance.BuyProductByID(_child.id,1);
		if (_father.itemName.Equals("Player_11")) {
			KShop.Instance.BuyProductByID(13,1);
		}
		// Only the father's item name is stored; the ranking screen later resolves the player icon
		// from this value.
		KUser.selectPlayer = _father.itemName;

		KSoundManager.StopAudio(Resources.Load(KNGUIUtils.UISoundPath + "pick5") as AudioClip);
		KSoundManager.PlayAudio(Resources.Load(KNGUIUtils.UISoundPath + "pick6") as AudioClip);
		KNGUIController.Instance.OpenGameGuide("选好了心仪的家庭，就快去游戏里奔跑吧。加油！",true,false,null,false,false);

	}
	
	
	/// <summary>
	/// The left arrow calls Right, which lowers the index and moves the camera by minus
	/// playerOffset; the right arrow does the opposite.
	/// </summary>
	void ClickLeft (GameObject button)
	{
		Right();
	}
	
	void ClickRight (GameObject button)
	{
		Left();
	}
	
	/// <summary>
	/// A left swipe moves to the next family and a right swipe to the previous one, using the same
	/// bounds that Left and Right check again.
	/// </summary>
	void OnSwipe (SwipeGesture gesture)
	{
		if (gesture.Direction == FingerGestures.SwipeDirection.Left && _currIndex < (_playerArr.Length / 2 - 1)) {
			Left();
		} else if (gesture.Direction == FingerGestures.SwipeDirection.Right && _currIndex > 0) {
			Right();
		}
	}
	
	private void Left ()
	{		           
		_button.SetActive(false);
		_buttonLabel.gameObject.SetActive(false);

		// Upper bound example: 6 players give 3 families, so the index may rise only while it is
		// below 2.
		if (!_changing && _currIndex < (_playerArr.Length / 2 - 1)) {
			_currIndex ++;
			_changing = true;

			TweenParms _camPos = new TweenParms();


			// The target is relative to where the camera is now, which is why _changing must block
			// any move until this one lands.
			_camPos.Prop("localPosition", camera.transform.localPosition + new Vector3(KPickCharacterCfg.Instance.playerOffset, 0f, 0f));
			_camPos.OnComplete(ChangeCompleted);
			HOTween.To(camera.transform, KPickCharacterCfg.Instance.changeDuration, _camPos);

		}
	}
	
	private void Right ()
	{
		
		_button.SetActive(false);
		_buttonLabel.gameObject.SetActive(false);

		if (!_changing && _currIndex > 0) {
			_currIndex --;
			_changing = true;
			TweenParms _camPos = new TweenParms();
			_camPos.Prop("localPosition", camera.transform.localPosition - new Vector3(KPickCharacterCfg.Instance.playerOffset, 0f, 0f));
			_camPos.OnComplete(ChangeCompleted);
			HOTween.To(camera.transform, KPickCharacterCfg.Instance.changeDuration, _camPos);

		}
	}

	void ChangeCompleted ()
	{
		_playerArr = KShop.Instance.GetFamilyPlayers();
		_changing = false;
		_button.SetActive(true);
		_buttonLabel.gameObject.SetActive(true);
		// Example: _currIndex 2 gives father _playerArr[5] and child _playerArr[4].
		_father = _playerArr[(_currIndex * 2) + 1];
		_child = _playerArr[(_currIndex * 2)];
		_nameLabel.text = _father.itemDisplayName + "家";
		if (_playerArr != null && _playerArr.Length > 0) {
			_leftButton.SetActive(true);
			_rightButton.SetActive(true);
			// The left arrow hides on the first family and the right arrow on the last.
			if (_currIndex == 0) {
				_leftButton.SetActive(false);
			} else if (_currIndex == (_playerArr.Length / 2 - 1)) {
				_rightButton.SetActive(false);
			}
			
			// With a single entry, both arrows are hidden.
			if (_playerArr.Length == 1) {
				_leftButton.SetActive(false);
				_rightButton.SetActive(false);
			}
		}
		

	}

	public override void OnEnable ()
	{
		base.OnEnable ();

        Instance = this;
		_leftButton = GetGOById("leftButton");
		_rightButton = GetGOById("rightButton");
		_nameLabel = GetGOById("nameLabel").GetComponent<UILabel>();
		_info1Skill = GetGOById("info1Skill").GetComponent<UILabel>();
		_button = GetGOById("button");
		_buttonLabel = GetGOById("buttonLabel").GetComponent<UILabel>();

	}

}
