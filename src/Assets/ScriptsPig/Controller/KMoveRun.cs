/*
 * Running mode. Swipes drive lane changes, jumps and rolls through Ctrl. Each physics step moves
 * the player along the path, integrates vertical speed and writes the target into transformHelper;
 * Update then eases the visible transform toward that target every frame. ySpeed is negative while
 * rising, because movePosition.y is lowered by ySpeed and gravity is added to ySpeed. Subclasses
 * reuse all of this, swapping the animation states or overriding Ctrl and FixedUpdate.
 */
using UnityEngine;

/// <summary>奔跑：滑动换道、跳起、滚压</summary>
public class KMoveRun : KIMove
{
	protected KPlayerModel.AnimatorState modeState = KPlayerModel.AnimatorState.RunMode;

	protected KPlayerModel.AnimatorState runState = KPlayerModel.AnimatorState.Walk;

	protected KPlayerModel.AnimatorState fallState = KPlayerModel.AnimatorState.Fall;

	protected KPlayerModel.AnimatorState rollState = KPlayerModel.AnimatorState.Roll;

	protected KPlayerModel.AnimatorState leftState = KPlayerModel.AnimatorState.Left;

	protected KPlayerModel.AnimatorState rightState = KPlayerModel.AnimatorState.Right;

	/// <summary>
	/// Seconds of roll left. It is set from KPC.rollTime and counted down in FixedUpdate.
	/// </summary>
	private float _rollTime;

	/// <summary>
	/// Set when a roll starts in the air. The player is then pulled toward the ground instead of
	/// following the jump curve.
	/// </summary>
	private bool _fastGround;

	/// <summary>
	/// Height on the previous physics step. After a jump it is compared with the current height to
	/// detect the apex, where the hover begins.
	/// </summary>
	private float lasyY;

	private bool isAirTimeAble;//是否可浮空

	private bool isAirTimeStart;//是否开始浮空

	private float airTime;//浮空时间

	private bool isFirstOnGround;//是否第一帧落地

	private Vector3 v3 = new Vector3();

	private Vector3 movePositionY = new Vector3();

	public KMoveRun(KPlayerController kPlayerController)
	{
		KPC = kPlayerController;
	}

	public override void SetEnable(bool enable)
	{
		if (enable)
		{
			Instance = this;
			ySpeed = 0f;
			_fastGround = false;
			isAirTimeAble = false;
			CalculateRealPos();
			KInputManager2.inputType = KInputManager2.InputType.swipe;
			// Removing the handler before adding it keeps a single subscription even if enabling
			// happens twice.
			KInputManager2.OnTouchEvent -= OnInputEvent;
			KInputManager2.OnTouchEvent += OnInputEvent;
			KPC.kPlayer.PlayAnimation(modeState, true);
		}
		else
		{
			KInputManager2.OnTouchEvent -= OnInputEvent;
			StopRoll();
		}
	}

	public override void SetChangeWayAble(bool value)
	{
		changeWayAble = value;
		CalculateRealPos();
	}

	public override void ChangeWayTo(int way)
	{
		KPC.way = way;
		CalculateRealPos();
	}

	private void OnInputEvent(KInputManager2.SwipeDir dir)
	{
		if (pauseCtrl || KPC.pauseAll)
		{
			return;
		}
		Ctrl(dir);
	}

	public override void Ctrl(KInputManager2.SwipeDir dir)
	{
		switch (dir)
		{
		case KInputManager2.SwipeDir.Left:
			// Lanes run from -1 to 1. A left swipe from lane -1, or toward a blocked side, is
			// ignored.
			if (changeWayAble && KPC.way > -1 && !KPC.CheckSide(-1))
			{
				ChangeWayTo(KPC.way - 1);
				KPC.kPlayer.PlayAnimation(leftState, false);
			}
			break;
		case KInputManager2.SwipeDir.Right:
			if (changeWayAble && KPC.way < 1 && !KPC.CheckSide(1))
			{
				ChangeWayTo(KPC.way + 1);
				KPC.kPlayer.PlayAnimation(rightState, false);
			}
			break;
		case KInputManager2.SwipeDir.Up:
			// jumpCount resets only on landing, so multipleJump counts jumps per time in the air.
			// With a value of 2, a third up swipe before landing is ignored.
			if (jumpCount >= KPC.kPlayer.playerPro.multipleJump)
			{
				return;
			}
			isAirTimeAble = true;
			isAirTimeStart = false;
			lasyY = KPC.movePosition.y;
			// A big jump speed above zero replaces the normal one. The negation makes the player
			// rise.
			Jump(-(KPC.bigJumpSpeed > 0f ? KPC.bigJumpSpeed : KPC.jumpStartSpeed));
			jumpCount++;
			break;
		case KInputManager2.SwipeDir.Down:
			Roll();
			break;
		}
	}

	public void Jump(float jumpStartSpeed)
	{
		if (KPC.isOnGround)
		{
			KPC.kPlayer.PlayAnimation(KPlayerModel.AnimatorState.Jump, false);
		}
		else
		{
			// A jump made in the air is a double jump: the animation is played with an extra
			// argument and the doubleJump effect plays.
			KPC.kPlayer.PlayAnimation(KPlayerModel.AnimatorState.Jump, false, 1f);
			KPC.kPlayer.PlayFX("doubleJump");
		}
		_fastGround = false;
		ySpeed = jumpStartSpeed;
		StopRoll();
	}

	private void Roll()
	{
		// Rolling in the air sets fast ground, so the player drops quickly to roll.
		_fastGround = !KPC.isOnGround;
		isAirTimeAble = false;
		_rollTime = KPC.rollTime;
		KPC.isRolling = true;
		KPC.kPlayer.isRooling = true;
		KPC.kPlayer.PlayAnimation(rollState, false);
		KPC.kPlayer.PlayFX("rolling");
	}

	private void StopRoll()
	{
		if (KPC.isRolling)
		{
			KPC.isRolling = false;
			KPC.kPlayer.isRooling = false;
		}
	}

	protected void MoveForward()
	{
		if (!KPC.pauseMove)
		{
			KPC.Move();
			KIGameMode.Instance.AddDis(KPC._deltaMove.magnitude);
		}
	}

	protected void UpdateHelper()
	{
		KPC.transformHelper.position = KPC.movePosition;
		KPC.transformHelper.forward = KPC.moveDir;
		// rayStart is the lane point 2 units above the path, offset sideways by realPos.
		// movePositionY keeps the current x and z at the path height for the paused case in
		// Update.
		v3 = KPC.transformHelper.position + KPC.transformHelper.right * realPos;
		v3.y += 2f;
		KPC.rayStart = v3;
		movePositionY.Set(KPC._transform.position.x, KPC.movePosition.y, KPC._transform.position.z);
	}

	public override void Update()
	{
		if (KPC.pauseMove)
		{
			// While movement is paused, only the height is eased; x and z stay put.
			KPC._transform.position = Vector3.Lerp(KPC._transform.position, movePositionY, KPC.changeWaySpeed * Time.deltaTime);
		}
		else
		{
			KPC._transform.forward = Vector3.Lerp(KPC._transform.forward, KPC.transformHelper.forward, KPC.roatSpeed * Time.deltaTime);
			KPC._transform.position = Vector3.Lerp(KPC._transform.position, KPC.transformHelper.position + KPC.transformHelper.right * realPos, KPC.changeWaySpeed * Time.deltaTime);
		}
	}

	public override void FixedUpdate()
	{
		KPC.CheckGround(KPC.kPlayer.isIgnoreHole || KPC.kPlayer.isBigger || KPC.kPlayer.isSpeedUp);
		if (!KPC.isOnGround)
		{
			KPC.gradient = 0f;
		}
		MoveForward();
		// If another mode took over during Move, only the helper is refreshed and the rest of this
		// step is skipped.
		if (KPC.kIMove != this)
		{
			UpdateHelper();
			return;
		}
		if (KPC.isRolling)
		{
			_rollTime -= Time.deltaTime;
			if (_rollTime <= 0f)
			{
				StopRoll();
				KPC.kPlayer.PlayAnimation(runState, true);
			}
		}
		if (_fastGround)
		{
			// Each step closes a fixed fraction of the gap to half a unit below yMin. Because the
			// target is below yMin, landing is reached. For example, with fastGroundSpeed 0.3 from
			// 5 above yMin, the gap is 5.5 and the first step lowers the player by 1.65.
			KPC.movePosition.y += (KPC.yMin - 0.5f - KPC.movePosition.y) * KPC.fastGroundSpeed;
		}
		else
		{
			if (ySpeed < 0f)
			{
				KPC.CheckTop();
				// Within 4 units of jumpHighMax the rising speed is cut to zero, so gravity starts
				// the fall.
				if (KPC.movePosition.y > KPC.jumpHighMax - 4f)
				{
					ySpeed = 0f;
				}
			}
			if (isAirTimeAble && isAirTimeStart)
			{
				airTime -= Time.fixedDeltaTime;
				if (airTime <= 0f)
				{
					isAirTimeStart = false;
					isAirTimeAble = false;
				}
			}
			else
			{
				// Rising moves are scaled by upSpeedAddition and capped at maxJumpSpeed; falling
				// moves use ySpeed as is, and fall speed is capped at maxFallSpeed. For example,
				// with ySpeed −0.5, an addition of 1.2 and a cap of 0.4, y rises by 0.4, not 0.6.
				KPC.movePosition.y -= ySpeed < 0f ? Mathf.Max(-KPC.maxJumpSpeed, ySpeed * KPC.upSpeedAddition) : ySpeed;
				ySpeed += KPC.gravity * Time.deltaTime;
				ySpeed = Mathf.Min(KPC.maxFallSpeed, ySpeed);
				if (isAirTimeAble)
				{
					// The hover starts on the first step where the height is below the previous
					// step's, just past the apex. The vertical update is then skipped for
					// jumpAirTime seconds.
					isAirTimeStart = lasyY > KPC.movePosition.y;
					airTime = KPC.jumpAirTime;
				}
			}
		}
		// Any height at or below yMin counts as grounded, and the position is then snapped to
		// yMin.
		KPC.isOnGround = KPC.movePosition.y <= KPC.yMin;
		if (KPC.isOnGround)
		{
			// Runs only on the first grounded step after being in the air.
			if (isFirstOnGround)
			{
				isFirstOnGround = false;
				KIGameMode.Instance.jumpSpeedAddOnce = 0f;
				if (!KPC.kPlayer.isSpeedUp)
				{
					KPC.kPlayer.PlayFX("running");
				}
				if (KGameCamera.Instance.curCameraConfig.stateName == "Spring")
				{
					KGameCamera.Instance.ChangeLastState("P_Normal", "Spring");
				}
			}
			jumpCount = 0;
			_fastGround = false;
			KPC.movePosition.y = KPC.yMin;
			ySpeed = 0f;
			if (!KPC.isRolling)
			{
				KPC.kPlayer.PlayAnimation(runState, false);
			}
		}
		else
		{
			isFirstOnGround = true;
			if (KPC.movePosition.y > KPC.yMin + 2f)
			{
				// Small drops within 2 units of yMin don't switch to the fall animation.
				KPC.kPlayer.PlayAnimation(fallState, false);
			}
		}
		lasyY = KPC.movePosition.y;
		UpdateHelper();
	}
}
