/*
 * Magnet pickup. If KFuncMagnet exists, it starts a magnet for attractDuration or the
 * PurchasingMagnet level value and sets the infinity flag. It then runs the shared collection,
 * plays a voice line and a camera effect chosen by the player's name, and counts the pickup only
 * while KGameLWidget exists.
 */
using UnityEngine;

public class KItemMagnet : KItemCollectable {

	public float attractRadius = 5.0f;
	public float attractDuration = 8.0f;
	public bool infinityTime;

	private float _duration;

	public override void Collected()
	{

		if(KFuncMagnet.Instance){
			_duration = attractDuration;
			KPurchasingItem theItem = KPurchasingItemManager.Instance.GetPurchasingItemByName("PurchasingMagnet");
			if(theItem!=null){	
				KPurchasingItem.ItemPropInfo[] allBuffAdding = theItem.GetCurrentPropInfo();
				// An empty prop list keeps attractDuration rather than 0.
				_duration = (allBuffAdding.Length>0)?allBuffAdding[0].propValue:attractDuration;
			}
			
			// Mirrors the magnet time so the particle duration matches it.
			durationOfParticle = _duration;
			KIGameMode.Instance.Magnet(_duration, attractRadius,true);
			KFuncMagnet.Instance.enableInfinityTime = infinityTime;

		}
		base.Collected();

		KBGMPlayManager.Instance.PlayVoiceByString("eatMagnet");
		// Players not named in the switch keep this default effect name.
		string fxName = "getMagnetFx";
		
		switch(KPlayer.Instance.playerName){
			case "Player_01":
			case "Player_03":
			case "Player_05":
			case "Player_07":
			case "Player_09":
			case "Player_10":
			case "Player_11":
				fxName = "getMagnetFx_Dad";
				break;
			case "Player_02":
			case "Player_04":
			case "Player_06":
			case "Player_08":
			case "Player_12":
			case "Player_13":
				fxName = "getMagnetFx_Kid";
				break;
		}
		(KNGUIController.Instance as KTestLevelUIController).PlayCameraFx(fxName);
		if(KGameLWidget.Instance)
			KGameManager.Instance.AddObjectNum(KGameManager.magnetKey,1);
	}
}
