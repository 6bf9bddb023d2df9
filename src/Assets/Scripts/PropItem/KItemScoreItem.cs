/*
 * Score pickup. Collected adds score, runs the shared collection, adds life when hpAdding is
 * positive, then applies extras by typeOfScoreItem. Fruit and soccer types raise their own object
 * counters, the two star types play camera effects, and the remaining types give score only.
 */
using UnityEngine;

public class KItemScoreItem : KItemCollectable {
	public enum ScoreItemType{
		ScoreItem_Normal,
		ScoreItem_BigStar,
		ScoreItem_Apple,
		ScoreItem_Orange,
		ScoreItem_MiniGameCollection1,
		ScoreItem_MiniGameCollection2,
		ScoreItem_MiniGameCollection3,
		ScoreItem_MiniGameCollection4,
		ScoreItem_Soccer,
		ScoreItem_Kiwi,
		ScoreItem_loquat,
		ScoreItem_waxberry,
		ScoreItem_SmallStar,
	}

	public float score = 10;
	public float hpAdding = 0;
	public ScoreItemType typeOfScoreItem = ScoreItemType.ScoreItem_Normal;
	/// <summary>
	/// Static, so subscribers hear soccer pickups from any instance. It is raised after the soccer
	/// counter is updated.
	/// </summary>
	public static event System.Action SoccerCollectEvent;

	public override void Collected()
	{
		
		// Score goes in before base.Collected despawns the item.
		KGameManager.Instance.AddScore(score,1f);

		base.Collected();
		if(hpAdding>0){
			KGameManager.Instance.kIGameMode.AddLife(hpAdding,true);
		}
		switch(typeOfScoreItem){
			case ScoreItemType.ScoreItem_BigStar:
				(KNGUIController.Instance as KTestLevelUIController).PlayCameraFx("getColorStarFx");

				break;
			case ScoreItemType.ScoreItem_Apple:
				KGameManager.Instance.AddObjectNum(KGameManager.appleKey,1);
				break;
			case ScoreItemType.ScoreItem_Soccer:
				KGameManager.Instance.AddObjectNum(KGameManager.soccerKey,1);
				if (SoccerCollectEvent != null) {
					SoccerCollectEvent();
				}
				break;
			case ScoreItemType.ScoreItem_Orange:
				KGameManager.Instance.AddObjectNum(KGameManager.orangeKey,1);
				break;
			case ScoreItemType.ScoreItem_Kiwi:
				KGameManager.Instance.AddObjectNum(KGameManager.kiwiKey,1);
				break;
			case ScoreItemType.ScoreItem_loquat:
				KGameManager.Instance.AddObjectNum(KGameManager.loquatKey,1);
				break;
			case ScoreItemType.ScoreItem_waxberry:
				KGameManager.Instance.AddObjectNum(KGameManager.waxberryKey,1);
				break;
			case ScoreItemType.ScoreItem_SmallStar:
				(KNGUIController.Instance as KTestLevelUIController).PlayCameraFx("getSmallColorStarFx_50");
				break;
			
			// Normal and the MiniGameCollection types reach here with nothing extra.
			default:
				break;
		}
	}
}
