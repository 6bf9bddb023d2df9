/*
 * Mini-game pickup that, after the shared collection, starts Flight with the PurchasingMiniGame2
 * level value, or grants 15 of bonus time when that item is missing.
 */
using UnityEngine;

public class KItemMiniGame2 : KItemCollectable {
	
	


	
	public override void OnEnable()
	{
		base.OnEnable();
		collectItemType = KItemCollectable.CollectType.miniGame2;
	}



	public override void Collected()
	{
		
		base.Collected();
		
		
		KPurchasingItem theItem = KPurchasingItemManager.Instance.GetPurchasingItemByName("PurchasingMiniGame2");
		if(theItem!=null){	
			KPurchasingItem.ItemPropInfo[] allBuffAdding = theItem.GetCurrentPropInfo();
			// An empty prop list passes 0 to Flight.
			float val = (allBuffAdding.Length>0)?allBuffAdding[0].propValue:0;
			KGameManager.Instance.kIGameMode.Flight(val);
		}
		else{
			KGameManager.Instance.kIGameMode.BonusTime(15);
		}
		
		
	}

}
