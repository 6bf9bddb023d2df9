/*
 * Speed-up pickup. After the shared collection it plays a voice line and a camera effect chosen by
 * the player's name. It then speeds the player up by the PurchasingSpeedUp level value and counts
 * the pickup.
 */
using UnityEngine;

public class KItemSpeedUpProp : KItemCollectable {

	
	public bool isMiniGameProp = false;
	public string cameraFxName = "getSpeedUpFx";
	public override void OnEnable()
	{
		base.OnEnable();
		
		collectItemType = KItemCollectable.CollectType.SpeedUp;
	}
	

	public override void Collected()
	{
		
		base.Collected();



		KBGMPlayManager.Instance.PlayVoiceByString("eatSpeedupProp");
		// Players not named in the switch keep this default effect name.
		string fxName = "getSpeedUpFx";
		
		switch(KPlayer.Instance.playerName){
			case "Player_01":
			case "Player_03":
			case "Player_05":
			case "Player_07":
			case "Player_09":
			case "Player_10":
			case "Player_11":
				fxName = "getSpeedUpFx_Dad";
				break;
			case "Player_02":
			case "Player_04":
			case "Player_06":
			case "Player_08":
			case "Player_12":
			case "Player_13":
				fxName = "getSpeedUpFx_Kid";
				break;
		}
		(KNGUIController.Instance as KTestLevelUIController).PlayCameraFx(fxName);
		
			KPurchasingItem theItem = KPurchasingItemManager.Instance.GetPurchasingItemByName("PurchasingSpeedUp");
			// Without the purchasing item there is no speed-up and the pickup is not counted.
			if(theItem!=null){	
				KPurchasingItem.ItemPropInfo[] allBuffAdding = theItem.GetCurrentPropInfo();
				// An empty prop list passes 0 to SpeedUp.
				float val = (allBuffAdding.Length>0)?allBuffAdding[0].propValue:0;
				KGameManager.Instance.kIGameMode.SpeedUp(val,true);
				
				KGameManager.Instance.AddObjectNum(KGameManager.speedupKey,1);
			}
	
	}
}
