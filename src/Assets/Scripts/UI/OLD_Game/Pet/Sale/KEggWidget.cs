/*
 * Opens over a top bar and a bottom bar, and the bottom bar's buy button draws a random pet the
 * player still has locked. The draw goes through KUINetwork with product 301 and is free once
 * egg1Interval seconds have passed since freeTime.
 */
using System;
using UnityEngine;

/// <summary>
/// 盲猜：抽一次得到一只还没有的宠物，离上次免费抽过了 egg1Interval 秒时免费，否则花宝石
/// </summary>
public class KEggWidget : KNGUIWidget
{
	KTopWidget _topWidget;
	KBottomWidget _bottomWidget;

	KShopProduct _egg;
	KShopPet _pet;

	// 上次免费抽的时间
	public static DateTime freeTime {
		get { return KGameState.GetDateTime("egg_free_time"); }
		set { KGameState.SetDateTime("egg_free_time", value); }
	}

	bool free {
		// KUtils.ToInt gives 0 when egg1Interval is missing or unreadable, so every draw is free.
		// With 3600 and a free draw 1800 seconds ago, the product's price shows.
		get { return (DateTime.Now - freeTime).TotalSeconds >= KUtils.ToInt(KConfig.Instance.GetOnlineConfig("egg1Interval")); }
	}

	public override void Open ()
	{
		_topWidget = KNGUIController.Instance.CreateWidget("KTopWidget", false, true) as KTopWidget;
		_bottomWidget = KNGUIController.Instance.CreateWidget("KBottomWidget", false, true) as KBottomWidget;
		_bottomWidget.startButton.SetActive(false);
		_egg = KShop.Instance.GetProductByID(301);
		Refresh();
		base.Open ();
	}

	void Refresh ()
	{
		_bottomWidget.ShowBuy(_egg.currMoneyType, free ? "免费" : _egg.currentPrice.ToString());
	}

	public override void OpenCompleted ()
	{
		base.OpenCompleted ();
		UIEventListener.Get(_bottomWidget.buyButton).onClick += ClickDraw;
		UIEventListener.Get(_bottomWidget.returnButton).onClick += ClickReturn;
	}

	public override void Close ()
	{
		_topWidget.Close();
		_bottomWidget.Close();

		base.Close ();
	}

	// 抽一只还没有的宠物
	void ClickDraw (GameObject button)
	{
		// Only pets still itemLocked can be drawn, so a pet already owned never comes again; with
		// none left, a dialog shows and nothing is sent.
		KShopPet[] pets = Array.FindAll(KShop.Instance.GetPets(), p => p.itemLocked);
		if (pets.Length == 0) {
			KNGUIController.Instance.OpenDialog("你已经拥有全部宠物", null, "知道了");
			return;
		}
		_pet = pets[UnityEngine.Random.Range(0, pets.Length)];
		KUINetwork.Callback += DrawCallback;
		KUINetwork.Egg(_egg, _pet, free);
	}

	void DrawCallback (bool result)
	{
		// The handler removes itself on its first answer, success or not; Refresh reads free
		// again, so the label follows freeTime.
		KUINetwork.Callback -= DrawCallback;
		if (result) {
			Refresh();
			KNGUIController.Instance.OpenItemDialog(null, 1, _pet.iconName, _pet.itemDisplayName);
		}
	}
}
