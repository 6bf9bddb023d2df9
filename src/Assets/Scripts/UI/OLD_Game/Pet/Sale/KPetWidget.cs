/*
 * Pet page. Open adds top and bottom bars, builds a KPetItem for each unlocked pet keyed by pet id
 * and preselects the pet whose item name equals KUser.selectPet. Select highlights one item and
 * writes its item name back to KUser.selectPet, and ClickReturn sends the chosen id through
 * KUINetwork before leaving. OpenCompleted advances the beginner guide through
 * KNGUIConfigs.MainQuestStep and GetAchID, then wires the buttons. The stake, handbook and upgrade
 * buttons close this page and open another widget.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

/// <summary>
/// 宠物页面
/// </summary>
public class KPetWidget : KNGUIWidget
{
	GameObject _stakeButton;
	GameObject _stakeTitle;
	GameObject _handbookButton;

	[HideInInspector]
	UISprite _icon;
	UISprite _eggIcon;
	UnityEngine.Transform _grid;

	KTopWidget _topWidget;
	KBottomWidget _bottomWidget;

	KShopPet[] _petArr;

	[HideInInspector]
	int _guidePet;

	/// <summary>
	/// Keyed by pet id; Dictionary.Add throws if the same id is added twice.
	/// </summary>
	Dictionary<int, KPetItem> _pets = new Dictionary<int, KPetItem>();
	/// <summary>
	/// -1 means nothing is selected, and ClickReturn then sends nothing.
	/// </summary>
	int _currSelected = -1;
	
	public override void Open ()
	{
		_topWidget = KNGUIController.Instance.CreateWidget("KTopWidget", false, true) as KTopWidget;
		_bottomWidget = KNGUIController.Instance.CreateWidget("KBottomWidget", false, true) as KBottomWidget;
		if (_bottomWidget) {
			_bottomWidget.startButton.SetActive(false);
		}
		_petArr = KShop.Instance.GetPets();
		if (_petArr != null && _petArr.Length > 0) {
			string petName = KUser.selectPet;
			// If no unlocked pet matches, key stays -1, so Select(-1) equals _currSelected and no
			// item is highlighted.
			int key = -1;
			for (int i = 0; i < _petArr.Length; i ++) {
				if (!_petArr[i].itemLocked) {
					KPetItem item = KNGUIController.Instance.CreateWidget("KPetItem", false, true) as KPetItem;
					item.transform.parent = _grid;
					_pets.Add(_petArr[i].id, item);

					KNGUIUtils.SetRarity(ref item.levelIcon, _petArr[i].rarityDescription);
					KNGUIUtils.SetIcon(ref item.icon, _petArr[i].iconName, true);
					item.nameLabel.text = _petArr[i].itemDisplayName;
					item.levelLabel.text = _petArr[i].currLevelString;
					item.maxLevelLabel.text = _petArr[i].maxLevelString;
					item.abiLabel.text = _petArr[i].abilityDescription;
					// The pet id is stored in the button names so click handlers can recover it
					// with ToInt.
					item.unselectedButton.name = _petArr[i].id.ToString();
					item.upgradeButton.name = _petArr[i].id.ToString();

					// 根据当前选择情况，显示特定的宠物
					if (!petName.Equals(string.Empty) && _petArr[i].itemName.Equals(petName)) {
						key = _petArr[i].id;
					}
				}
			}
			Select(key);

			_grid.GetComponent<UIGrid>().Reposition();
		}
		base.Open ();

		PlayOpenPetSound();
	}

	void PlayOpenPetSound ()
	{
		KGameSource.Instance.PlayVoice(KUser.selectPlayer, "wantPet", true);
	}

	public override void Close ()
	{
		_topWidget.Close();
		_bottomWidget.Close();
		
		base.Close ();
	}
	
	public override void OpenCompleted ()
	{
		base.OpenCompleted ();

		// At guide step 2 with achievement 7, the stake button is force-guided and the step moves
		// to 3; any other achievement ends the guide.
		if (KNGUIConfigs.MainQuestStep == 2) {
			int achID = KNGUIUtils.GetAchID();
			if (achID == 7) {
				KNGUIUtils.AddForceGuide(_stakeTitle, _stakeButton, 80f, 40f, ClickStake);
				KNGUIConfigs.MainQuestStep = 3;
			} else {
				// 结束新手引导
				KNGUIConfigs.MainQuestStep = 0;
			}
		}

		if (_pets != null && _pets.Count > 0) {
			Dictionary<int, KPetItem>.ValueCollection vals = _pets.Values;
			foreach (KPetItem item in vals) {
				// At step 5 with achievement 7, a single pet gets a forced guide on its select
				// button and its id is kept in _guidePet; with more pets, the guide ends.
				if (KNGUIConfigs.MainQuestStep == 5 && KNGUIUtils.GetAchID() == 7) {
					if (_pets.Count == 1) {
						KNGUIUtils.AddForceGuide(item.unselectedTitle, item.unselectedButton, 50f, 35f, ClickSelect);
						_guidePet = item.unselectedButton.name.ToInt();
					} else {
						KNGUIConfigs.MainQuestStep = 0;
					}
				}
				UIEventListener.Get(item.unselectedButton).onClick += ClickSelect;
				UIEventListener.Get(item.upgradeButton).onClick += ClickUpgrade;
			}
		}
		UIEventListener.Get(_stakeButton).onClick += ClickStake;
		UIEventListener.Get(_handbookButton).onClick += ClickHandbook;
		UIEventListener.Get(_bottomWidget.returnButton).onClick += ClickReturn;
	}

	public void ClickUpgrade (GameObject button)
	{
		// The upgrade button's name holds the pet id, which is used to fetch the pet for the
		// detail page.
		int key = button.name.ToInt();
		Close();
		KPetDetailWidget.currPet = KShop.Instance.GetPet(key);
		KNGUIController.Instance.CreateWidget("KPetDetailWidget", false, true);
	}

	// 选择宠物
	public void ClickSelect (GameObject button)
	{
		int key = button.name.ToInt();
		// A key of 0 falls back to the pet remembered by the guide.
		if (key == 0)
			key = _guidePet;

		// Finishing the guided selection with one pet ends the guide.
		if (KNGUIConfigs.MainQuestStep == 5 && KNGUIUtils.GetAchID() == 7 && _pets.Count == 1) {
			KNGUIConfigs.MainQuestStep = 0;
		}
		Select(key);
	}

	// 选中宠物
	void Select (int select)
	{
		// Selecting the already selected id does nothing.
		if (select != _currSelected) {
			if (_pets != null && _pets.Count > 0) {
				Dictionary<int, KPetItem>.ValueCollection vals = _pets.Values;
				foreach (KPetItem item in vals) {
					int key = item.unselectedButton.name.ToInt();
					if (key == select) {
						item.Select(true);
					} else {
						item.Select(false);
					}
				}
				_currSelected = select;

				// KUser.selectPet changes only when the shop knows this id.
				KShopPet pet = KShop.Instance.GetPet(_currSelected);
				if (pet != null)
					KUser.selectPet = pet.itemName;
			}
		}
	}

	// 返回，保存数据
	public override void ClickReturn (GameObject button)
	{
		if (_currSelected != -1) {
			// The selection is sent before base.ClickReturn leaves the page.
			KUINetwork.Select(KPacketSelect.SelectType.Pet, _currSelected);
		}

		base.ClickReturn (button);
	}

	void ClickStake (GameObject button)
	{
		Close();
		KNGUIController.Instance.CreateWidget("KEggWidget", false, true);
	}

	void ClickHandbook (GameObject button)
	{
		Close();
		KNGUIController.Instance.CreateWidget("KPetHandbookWidget", false, true);
	}

	public override void OnEnable ()
	{
		base.OnEnable ();
		_stakeButton = GetGOById("stakeButton");
		_stakeTitle = GetGOById("stakeTitle");
		_handbookButton = GetGOById("handbookButton");
		_icon = transform.Find("T/border/icon").GetComponent<UISprite>();
		_eggIcon = transform.Find("T/icon").GetComponent<UISprite>();
		// The grid is the first UIGrid found among the children.
		_grid = GetComponentInChildren<UIGrid>().transform;
	}
}
