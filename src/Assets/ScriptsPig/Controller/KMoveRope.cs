/*
 * Rope mode reuses the run movement with rope animations. Enabling it marks the player as on the
 * rope and shows the pulley module. Sideways swipes change lane as in running, an up swipe kicks,
 * and down swipes do nothing.
 */
using UnityEngine;

/// <summary>滑索：挂着滑轮沿索道滑行，左右换索，上划踢腿</summary>
public class KMoveRope : KMoveRun
{
	public KMoveRope(KPlayerController kPlayerController)
		: base(kPlayerController)
	{
		modeState = KPlayerModel.AnimatorState.RopeMode;
		leftState = KPlayerModel.AnimatorState.RopeLeft;
		rightState = KPlayerModel.AnimatorState.RopeRight;
	}

	public override void SetEnable(bool enable)
	{
		base.SetEnable(enable);
		KPC.kPlayer.isOnRope = enable;
		KPC.kPlayer.SetModule("pulley", enable);
	}

	public override void Ctrl(KInputManager2.SwipeDir dir)
	{
		switch (dir)
		{
		case KInputManager2.SwipeDir.Left:
		case KInputManager2.SwipeDir.Right:
			base.Ctrl(dir);
			break;
		case KInputManager2.SwipeDir.Up:
			KPC.kPlayer.PlayAnimation(KPlayerModel.AnimatorState.Kick, false);
			break;
		}
	}

	public override void FixedUpdate()
	{
		KPC.CheckGround(false);
		MoveForward();
		// The height stays on the line from _pFrom along moveDir instead of using gravity. For
		// example, 10 units along a direction with y 0.2 gives a rise of 2.
		KPC.movePosition.y = KPC._pFrom.y + KPC.moveDir.y * Vector3.Dot(KPC.movePosition - KPC._pFrom, KPC.moveDir);
		UpdateHelper();
	}
}
