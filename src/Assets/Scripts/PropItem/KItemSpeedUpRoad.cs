/*
 * Speed-up strip that stays in place after collection. When touched, it sets the player's speed to
 * speedValue for durationOfSpeedUp and sends a Down swipe to KIMove.
 */
using UnityEngine;

public class KItemSpeedUpRoad : KItemCollectable {

	public float speedValue = 60f;

	public float durationOfSpeedUp = 0;
	public override void OnEnable()
	{
		base.OnEnable();
		onCollectBehaviour = handleBehaviour.None;
		collectItemType = KItemCollectable.CollectType.SpeedUp;
		// Copied at enable time, so later changes to durationOfSpeedUp apply from the next enable.
		durationOfParticle = durationOfSpeedUp;
	}
	

	public override void Collected()
	{
		
		base.Collected();
		KGameManager.Instance.kIGameMode.SpeedTo(durationOfSpeedUp,speedValue);
		KIMove.Instance.Ctrl(KInputManager2.SwipeDir.Down);
	}
	
	void OnDrawGizmos()
	{
		Gizmos.color = Color.cyan;
		Gizmos.DrawWireSphere(transform.position, radius);
	}
}
