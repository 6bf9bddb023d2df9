/*
 * Mini-game pickup tagged as miniGame2. After the shared collection, it starts Flight2 with the
 * PurchasingMiniGame2 level value and logs it, or grants 15 of bonus time when that item is
 * missing.
 */
using UnityEngine;

public class KItemMiniGame3 : KItemCollectable {
	
	


	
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
			// An empty prop list passes 0.
			float val = (allBuffAdding.Length>0)?allBuffAdding[0].propValue:0;
			Debug.Log(val);
			KGameManager.Instance.kIGameMode.Flight2(val);
		}
		else{
			KGameManager.Instance.kIGameMode.BonusTime(15);
		}
		
		
	}

}
