/*
 * Row widget for one pet on the pet page. OnEnable caches its buttons and labels, and Select
 * switches between the selected and unselected button-and-title pairs. KPetWidget writes the pet
 * id into the names of unselectedButton and upgradeButton and reads it back on clicks.
 */
using UnityEngine;

/// <summary>
/// 宠物 item 控件
/// </summary>
public class KPetItem : KNGUIWidget
{
	public GameObject unselectedButton; // 未选中点击按钮
	public GameObject selectedButton; // 选中点击按钮
	public GameObject unselectedTitle; // 未选中点击文字
	public GameObject selectedTitle; // 选中点击文字

	public UILabel nameLabel; // 名称
	public UILabel levelLabel; // 现有等级
	public UILabel maxLevelLabel; // 已达等级
	public UILabel abiLabel; // 能力描述

	public GameObject upgradeButton; // 进化按钮
	public UILabel	lineageLabel; // 进化血量
	public UISprite icon; // 宠物 icon
	public UISprite levelIcon; // 等级 icon

	public override void Open ()
	{
		base.Open ();
		// UIDragScrollView lets a drag that starts on these buttons scroll the surrounding list.
		unselectedButton.AddComponent<UIDragScrollView>();
		upgradeButton.AddComponent<UIDragScrollView>();
	}

	// 选中
	public void Select (bool flag) {
		// Exactly one of the two button-and-title pairs is visible after this call.
		unselectedButton.SetActive(!flag);
		unselectedTitle.SetActive(!flag);
		selectedButton.SetActive(flag);
		selectedTitle.SetActive(flag);
	}

	public override void OnEnable ()
	{
		base.OnEnable ();
		unselectedButton = GetGOById("unselectedButton");
		selectedButton = GetGOById("selectedButton");

		unselectedTitle = GetGOById("unselectedTitle");
		selectedTitle = GetGOById("selectedTitle");

		nameLabel = GetGOById("nameLabel").GetComponent<UILabel>();
		levelLabel = GetGOById("levelLabel").GetComponent<UILabel>();
		maxLevelLabel = GetGOById("maxLevelLabel").GetComponent<UILabel>();
		abiLabel = GetGOById("abiLabel").GetComponent<UILabel>();

		upgradeButton = GetGOById("upgradeButton");
		lineageLabel = GetGOById("lineageLabel").GetComponent<UILabel>();

		// The icons are found by path under "bg", not by id.
		icon = transform.Find("bg/icon").GetComponent<UISprite>();
		levelIcon = transform.Find("bg/levelIcon").GetComponent<UISprite>();
	}
}
