/*
 * Stair-slide mode. Each physics step moves along the path, lets the height fall under gravity
 * down to yMin, and sets the lane offset from device tilt instead of swipes. Update eases the
 * transform toward that target. Disabling the mode does nothing here.
 */
using UnityEngine;

/// <summary>滑下楼梯：贴着楼梯下滑，倾斜手机左右移动</summary>
public class KMoveSlider : KIMove
{
	private float _flipX;

	private Vector3 v3 = new Vector3();

	public KMoveSlider(KPlayerController kPlayerController)
	{
		KPC = kPlayerController;
	}

	public override void SetEnable(bool enable)
	{
		if (enable)
		{
			Instance = this;
			ySpeed = 0f;
			CalculateRealPos();
			KInputManager2.inputType = KInputManager2.InputType.acceleration;
			KPC.kPlayer.PlayAnimation(KPlayerModel.AnimatorState.SliderMode, true);
		}
	}

	public override void FixedUpdate()
	{
		KPC.CheckGround(false);
		if (!KPC.pauseMove)
		{
			KPC.Move();
			KIGameMode.Instance.AddDis(KPC._deltaMove.magnitude);
		}
		KPC.movePosition.y -= ySpeed;
		if (KPC.movePosition.y <= KPC.yMin)
		{
			KPC.movePosition.y = KPC.yMin;
			ySpeed = 0f;
		}
		else
		{
			ySpeed += KPC.gravity * Time.deltaTime;
		}
		KPC.transformHelper.position = KPC.movePosition;
		KPC.transformHelper.forward = KPC.moveDir;
		// Once another mode is active, the lateral offset and rayStart are left alone.
		if (KPC.kIMove != this)
		{
			return;
		}
		if (changeWayAble)
		{
			// While control is paused, the last tilt reading is kept.
			if (!pauseCtrl)
			{
				// Tilt is clamped to ±0.3, so a tilt of 0.3 or more already gives the full side
				// offset.
				_flipX = Mathf.Max(-0.3f, Mathf.Min(0.3f, Input.acceleration.x));
			}
			// realPos moves 8% of the way to the tilt target each step. For example, with tilt
			// 0.15, offset 2 and realPos 0, the target is 1 and the new realPos is 0.08.
			realPos += (_flipX / 0.3f * offset - realPos) * 0.08f;
		}
		else
		{
			realPos = 0f;
		}
		v3 = KPC.transformHelper.position + KPC.transformHelper.right * realPos;
		v3.y += 2f;
		KPC.rayStart = v3;
	}

	public override void Update()
	{
		// A fixed lerp of 0.8 per frame, independent of frame time.
		KPC._transform.forward = Vector3.Lerp(KPC._transform.forward, KPC.transformHelper.forward, 0.8f);
		KPC._transform.position = Vector3.Lerp(KPC._transform.position, KPC.transformHelper.position + KPC.transformHelper.right * realPos, KPC.sliderHorizontalSpeed * Time.deltaTime);
	}
}
