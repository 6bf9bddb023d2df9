/*
 * Giant potion pickup. On collection it makes the player bigger by the level value of the
 * PurchasingGiantPotion item and counts the pickup. It then runs the shared collection, plays a
 * voice line and restarts a camera effect chosen by the player's name.
 */
using UnityEngine;

public class KItemGiantLiquid : KItemCollectable {

	public override void OnEnable()
	{
		base.OnEnable();
		collectItemType = CollectType.GiantLiquid;
	}

	public override void Collected()
	{
		KPurchasingItem theItem = KPurchasingItemManager.Instance.GetPurchasingItemByName("PurchasingGiantPotion");
		if(theItem!=null){	
			print("theItem level = "+theItem.currentItemLevel);
			KPurchasingItem.ItemPropInfo[] allBuffAdding = theItem.GetCurrentPropInfo();
			// An empty prop list gives 0.
			float val = (allBuffAdding.Length>0)?allBuffAdding[0].propValue:0;
			KGameManager.Instance.kIGameMode.Bigger(val,true);
			KGameManager.Instance.AddObjectNum(KGameManager.giantKey,1);
		}
		
		base.Collected();

		KBGMPlayManager.Instance.PlayVoiceByString("eatGiantPotion");
		// Players not named in the switch keep this default effect name; the listed names pick the
		// _Dad or _Kid variant.
		string fxName = "becomeGiaintFx";

		switch(KPlayer.Instance.playerName){
			case "Player_01":
			case "Player_03":
			case "Player_05":
			case "Player_07":
			case "Player_09":
			case "Player_10":
			case "Player_11":
				fxName = "giaintFx_Dad";
				break;
			case "Player_02":
			case "Player_04":
			case "Player_06":
			case "Player_08":
			case "Player_12":
			case "Player_13":
				fxName = "giaintFx_Kid";
			break;
		}
			(KNGUIController.Instance as KTestLevelUIController).StopCameraFx(fxName);
			(KNGUIController.Instance as KTestLevelUIController).PlayCameraFx(fxName);
	}
}
