/*
 * Springboard that stays in place and loops its animation until touched. It then widens the
 * magnet, launches the player and plays its bounce animation.
 */
using UnityEngine;

public class KItemSpringBoard : KItemCollectable
{
	public bool needPullUp = false;
	public float jumpStartSpeed;
	public float movieSpeedAdd;
	public float availableTime;
	public float attractRadius = 30.0f;
	public float attractDuration = 8.0f;

	public override void OnEnable()
	{
		base.OnEnable();
		onCollectBehaviour = handleBehaviour.None;
		collectItemType = KItemCollectable.CollectType.SuperJump;
		
		Animation theAnim = GetComponentInChildren<Animation>();
		if(theAnim!=null){
			theAnim.Play("loop");
		}
	}

	public override void Collected()
	{
		if(KFuncMagnet.Instance){
			// Added, not set, so each board lengthens the current magnet duration: 3 left plus 8
			// gives 11.
			KFuncMagnet.Instance.attractDuration += attractDuration;
			KFuncMagnet.Instance.attractRadius = attractRadius;
			KFuncMagnet.Instance.enableInfinityTime = false;
		}
		base.Collected();
		// needPullUp selects SuperJump, which also takes availableTime, over SpringJump.
		if(needPullUp)
			KGameManager.Instance.kIGameMode.SuperJump(availableTime,jumpStartSpeed,movieSpeedAdd);
		else
			KGameManager.Instance.kIGameMode.SpringJump(jumpStartSpeed,movieSpeedAdd);
		// The object stays active because handling is None, so the bounce animation plays on the
		// same board.
		Animation theAnim = GetComponentInChildren<Animation>();
		if(theAnim!=null){
			theAnim.Play("bounce");
		}
	}
}
