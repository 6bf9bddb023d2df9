/*
 * Skateboard mode is running with each animation state replaced by its skid variant. After the run
 * setup, enabling or disabling it also shows or hides the skid module.
 */
using UnityEngine;

/// <summary>滑板：脚踩滑板奔跑，操作同奔跑</summary>
public class KMoveSkid : KMoveRun
{
	public KMoveSkid(KPlayerController kPlayerController)
		: base(kPlayerController)
	{
		modeState = KPlayerModel.AnimatorState.SkidMode;
		runState = KPlayerModel.AnimatorState.SkidRun;
		fallState = KPlayerModel.AnimatorState.SkidJump;
		rollState = KPlayerModel.AnimatorState.SkidRoll;
		leftState = KPlayerModel.AnimatorState.SkidLeft;
		rightState = KPlayerModel.AnimatorState.SkidRight;
	}

	public override void SetEnable(bool enable)
	{
		base.SetEnable(enable);
		KPC.kPlayer.SetModule("skid", enable);
	}
}
