/*
 * Water mode: running with the float animation mode. While enabled, the float module is shown and
 * the player is marked as on the wave. Only sideways swipes act, and the height is pinned to yMin
 * each step, so there is no jumping or falling.
 */
using UnityEngine;

/// <summary>水面：坐在悬浮板上贴着水面前进，左右换道</summary>
public class KMoveWave : KMoveRun
{
	public KMoveWave(KPlayerController kPlayerController)
		: base(kPlayerController)
	{
		modeState = KPlayerModel.AnimatorState.FloatMode;
	}

	public override void SetEnable(bool enable)
	{
		base.SetEnable(enable);
		KPC.kPlayer.isOnWave = enable;
		KPC.kPlayer.SetModule("float", enable);
	}

	public override void Ctrl(KInputManager2.SwipeDir dir)
	{
		switch (dir)
		{
		case KInputManager2.SwipeDir.Left:
		case KInputManager2.SwipeDir.Right:
			base.Ctrl(dir);
			break;
		}
	}

	public override void FixedUpdate()
	{
		KPC.CheckGround(false);
		MoveForward();
		KPC.movePosition.y = KPC.yMin;
		UpdateHelper();
	}
}
