/*
 * Flying mode: the height follows the path line from _pFrom plus 100 units, and only sideways
 * swipes act. After a lane change, the SuperMan animation resumes once the player is within 0.5 of
 * the new lane offset.
 */
using UnityEngine;

/// <summary>超人：在空中沿轨道飞行，左右换道</summary>
public class KMoveSuperMan : KMoveRun
{
	private bool turning;

	public KMoveSuperMan(KPlayerController kPlayerController)
		: base(kPlayerController)
	{
		modeState = KPlayerModel.AnimatorState.SuperManMode;
		leftState = KPlayerModel.AnimatorState.SuperManLeft;
		rightState = KPlayerModel.AnimatorState.SuperManRight;
	}

	public override void Ctrl(KInputManager2.SwipeDir dir)
	{
		switch (dir)
		{
		case KInputManager2.SwipeDir.Left:
		case KInputManager2.SwipeDir.Right:
			base.Ctrl(dir);
			turning = true;
			break;
		}
	}

	public override void FixedUpdate()
	{
		KPC.CheckGround(false);
		KPC.transformHelper.position -= Vector3.up * 100f;
		MoveForward();
		KPC.movePosition.y = KPC._pFrom.y + KPC.moveDir.y * Vector3.Dot(KPC.movePosition - KPC._pFrom, KPC.moveDir) + 100f;
		UpdateHelper();
		// Projects the player's offset from the helper onto the helper's right axis and compares
		// it with the lane offset realPos.
		if (turning && Mathf.Abs(Vector3.Dot(KPC._transform.position - KPC.transformHelper.position, KPC.transformHelper.right) - realPos) < 0.5f)
		{
			turning = false;
			KPC.kPlayer.PlayAnimation(KPlayerModel.AnimatorState.SuperMan, false);
		}
	}
}
