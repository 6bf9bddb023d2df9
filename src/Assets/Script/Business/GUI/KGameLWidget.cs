/*
 * Shows a countdown bar for each active collectable item. CollectItem either refills the bar
 * already shown for that item type, or clones the hidden template bar and label into a new entry.
 * Each new bar gets an icon by type, and all bars are placed by list index at positions from the
 * level UI controller. Update drains each bar's remaining time every frame and shows a
 * whole-second countdown label in the last three seconds. When a bar runs out, Update destroys and
 * removes it and shifts the rest into the freed slots.
 */
using UnityEngine;
using System.Collections.Generic;

public class KGameLWidget : KNGUIWidget {
	public static KGameLWidget Instance;
	private KNGUISlider360 _itemDurationBar;
	private UILabel _label;
	/// <summary>
	/// Holds one entry per collect type; list order decides which layout slot each bar takes.
	/// </summary>
	private List<ItemDurationBar> barArr = new List<ItemDurationBar>();
	
	public override void Open ()
	{
		base.Open ();
		Instance = this;
		// The template bar stays hidden; only clones made in AddBar are shown.
		_itemDurationBar.gameObject.SetActive(false);
	}
	
	public void CollectItem(KItemCollectable.CollectType type,float duration)
	{
		// An empty list and an unseen type both lead to AddBar; a type already shown only has its
		// time reset, so each type has at most one bar.
		if (barArr.Count == 0) {
			AddBar(type,duration);
		}else{
			for(int i=0;i<barArr.Count;i++){
				if(barArr[i].type == type){
					// Setting both TS and duration refills the bar, since its fill is TS/duration;
					// e.g. collecting again with a duration of 10 resets it to 10 of 10 whatever
					// time was left.
					barArr[i].TS = duration;
					barArr[i].duration = duration;
					return;
				}
			}
			AddBar (type, duration);
		}
	}
	
	private void AddBar(KItemCollectable.CollectType type,float duration)
	{
		ItemDurationBar itemDrBar = new ItemDurationBar();
		itemDrBar.type = type;
		itemDrBar.duration = duration;
		itemDrBar.TS = duration;
		GameObject barObject = TransformUtils.Instantiate(_itemDurationBar.gameObject,transform);
		GameObject labelObject = TransformUtils.Instantiate(_label.gameObject,transform);
		barObject.SetActive(true);
		// The cloned label stays hidden until the last three seconds.
		labelObject.SetActive(false);
		itemDrBar.slider = barObject.GetComponent<KNGUISlider360>();
		// Types without a case keep the template's background icon.
		switch(type)
		{
			case KItemCollectable.CollectType.BonusStar:
			KNGUIUtils.SetIcon(ref itemDrBar.slider.background,"bounsStar",true);
			break;
			case KItemCollectable.CollectType.GiantLiquid:
			KNGUIUtils.SetIcon(ref itemDrBar.slider.background,"giantPotion",true);
			break;
			case KItemCollectable.CollectType.Magnet:
			KNGUIUtils.SetIcon(ref itemDrBar.slider.background,"magnet",true);	
			break;
			case KItemCollectable.CollectType.SpeedUp:
			KNGUIUtils.SetIcon(ref itemDrBar.slider.background,"speedUp",true);
			break;
			case KItemCollectable.CollectType.StartSprint:
			KNGUIUtils.SetIcon(ref itemDrBar.slider.background,"startSprint",true);
			break;
			case KItemCollectable.CollectType.Blower:
			KNGUIUtils.SetIcon(ref itemDrBar.slider.background,"PurchasingBlower",true);
			break;
			case KItemCollectable.CollectType.miniGame2:
			KNGUIUtils.SetIcon(ref itemDrBar.slider.background,"PlaneIcon",true);
			break;
			case KItemCollectable.CollectType.SpeedupPackage:
			KNGUIUtils.SetIcon(ref itemDrBar.slider.background,"DoubleJump",true);
			break;
			case KItemCollectable.CollectType.Carrot:
			KNGUIUtils.SetIcon(ref itemDrBar.slider.background,"carrot",true);
			break;

		}
		itemDrBar.label = labelObject.GetComponent<UILabel>();
		barArr.Add (itemDrBar);
		RefreshBar ();
	}
	
	private void RefreshBar()
	{
		for(int i=0;i<barArr.Count;i++){
			// Slot i takes the i-th position from the controller's array, so the bar count must
			// stay within that array's length and the controller must be a KTestLevelUIController.
			barArr[i].slider.transform.localPosition = (KNGUIController.Instance as KTestLevelUIController).itemDurationBarPosArr[i];
		}
	}
	
	public override void OnEnable ()
	{
		base.OnEnable ();
		_itemDurationBar = GetGOById("itemDurationBar").GetComponent<KNGUISlider360>();
		_label = GetGOById("itemCountLabel").GetComponent<UILabel>();
		_label.gameObject.SetActive(false);
	}
	
	
	private void Update(){
		if(barArr.Count > 0){
			for(int i=0;i<barArr.Count;i++){
				barArr[i].TS-=Time.deltaTime;
				// TS runs from duration down to zero, so the fill goes from 1 to 0; e.g. a 10 s
				// bar with 2.5 s left shows 0.25.
				barArr[i].slider.value = barArr[i].TS/barArr[i].duration;
				barArr[i].slider.Refresh();
				
				if(barArr[i].TS <= 3 && barArr[i].TS > 0){
					if(!barArr[i].label.gameObject.activeSelf)
					{
						barArr[i].label.gameObject.SetActive(true);
					}
					// The label follows the bar's world position because bars move to new slots
					// after a removal.
					if(barArr[i].label.gameObject.transform.position != barArr[i].slider.gameObject.transform.position)
					{
						barArr[i].label.gameObject.transform.position = barArr[i].slider.gameObject.transform.position;
					}
					// Truncating and adding one makes the label read 3, 2, 1: with 2.4 s left it
					// shows 3, and with 0.3 s it shows 1.
					barArr[i].label.text = ((int)barArr[i].TS + 1).ToString();
				}else if(barArr[i].TS > 3 && barArr[i].label.gameObject.activeSelf){
					barArr[i].label.gameObject.SetActive(false);
				}
				
				if(barArr[i].TS <= 0)
				{
					if(barArr[i].label.gameObject.activeSelf)
					{
						barArr[i].label.gameObject.SetActive(false);
					}
					Destroy(barArr[i].slider.gameObject);
					Destroy(barArr[i].label.gameObject);
					// The remaining bars are placed again to close the gap, and i is decremented
					// so the bar that moved into index i is not skipped.
					barArr.RemoveAt(i);
					if(barArr.Count == 0)
					{
						// No bars are left to place or update this frame.
						return;
					}
					RefreshBar();
					i--;
				}
			}
		}
	}

	/// <summary>
	/// Per-item state: TS is the number of seconds remaining, and duration is the full length used
	/// as the fill divisor.
	/// </summary>
	public class ItemDurationBar
	{
		public KItemCollectable.CollectType type;
		public float duration;
		public KNGUISlider360 slider;
		public float TS;
		public UILabel label;
	}

}
