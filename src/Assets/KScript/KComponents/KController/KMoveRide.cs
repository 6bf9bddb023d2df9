/*
 * Riding mode driven by swipes. SetEnable(true) subscribes to touch input, snaps to the current
 * lane and starts the mount model and run loop. Ctrl turns swipes into lane changes or jumps.
 * FixedUpdate runs ground checks, jump arcs with a hover at the apex, landing and animation, then
 * writes transformHelper and the ray origins. Update lerps the visible transform toward the
 * helper.
 */
using UnityEngine;

public class KMoveRide : KIMove
{
    /// <summary>
    /// Set by the constructor to the most recently built instance. KIMove.Instance is set only on
    /// enable.
    /// </summary>
    public static KMoveRide I;

    private float _rollTime;
    private bool _fastGround;
    /// <summary>
    /// Holds the height from the previous fixed step, or the height at jump start. A drop below it
    /// starts the hover.
    /// </summary>
    float lasyY;

    private bool enable;

    private bool isAirTimeAble;//是否可浮空
    private bool isAirTimeStart;//是否开始浮空
    private float airTime;//浮空时间

    Animation animation;

    private bool isPlaySound;

    float lastUpdateTime;
    Vector3 lastUpdatePosition;

    /// <summary>
    /// Set on every airborne step and cleared on the first grounded one, so landing effects run
    /// once per landing.
    /// </summary>
    private bool isFirstOnGround;//是否第一帧落地

    Vector3 v3 = new Vector3();
    float nextRandomTime = 10;

    public KMoveRide(KPlayerController kPlayerController)
    {
        KPC = kPlayerController;
        I = this;
    }

    public override void SetEnable(bool enable)
    {
        this.enable = enable;
        if (enable)
        {
            Instance = this;

            ySpeed = 0;
            CalculateWay();
            CalculateRealPos();

            KInputManager2.inputType = KInputManager2.InputType.swipe;
            // Removing first keeps a repeat enable from subscribing the handler twice.
            KInputManager2.OnTouchEvent -= OnInputEvent;
            KInputManager2.OnTouchEvent += OnInputEvent;

            KPlayer.Instance.PlayAnimation(KPlayerModel.AnimatorState.RideMode, true);
            
            // The mount may have no Animation component, so every use checks for null.
            animation = KPC.kPlayer.SetModule("pig", true).GetComponentInChildren<Animation>();
            runSound(true);
        }
        else
        {
            KInputManager2.OnTouchEvent -= OnInputEvent;
            KPC.kPlayer.SetModule("pig", false);
            runSound( false);
        }
    }

    /// <summary>
    /// isPlaySound keeps the loop from starting twice. StopLoopSound runs only when this mode
    /// started the loop.
    /// </summary>
    private void runSound(bool b)
    {

        if (b)
        {
            if (isPlaySound)
                return;
            isPlaySound = true;
            KGameSource.Instance.PlaySound("pigRun", true);
        }
        else
        {
            if (!isPlaySound)
                return;
            KGameSource.Instance.StopLoopSound();
            isPlaySound = false;
        }
    }

    public void SetRide(GameObject go)
    {
    }

    /// <summary>
    /// Sets the flag, then snaps realPos to the current lane, or to the center while lane changes
    /// are off.
    /// </summary>
    public override void SetChangeWayAble(bool value)
    {
        changeWayAble = value;
        if (changeWayAble)
        {
            switch (KPC.way)
            {
                case -1:
                    realPos = -KMoveRide.offset;
                    break;
                case 0:
                    realPos = 0;
                    break;
                case 1:
                    realPos = KMoveRide.offset;
                    break;
            }
        }
        else
        {
            realPos = 0;
        }
    }

    /// <summary>
    /// The lane number is stored even while changing lanes is off, and realPos is forced to 0 then.
    /// </summary>
    public override void ChangeWayTo(int way)
    {
        KPC.way = way;
        if (changeWayAble)
        {
            switch (KPC.way)
            {
                case -1:
                    realPos = -KMoveRide.offset;
                    break;
                case 0:
                    realPos = 0;
                    break;
                case 1:
                    realPos = KMoveRide.offset;
                    break;
            }
        }
        else
        {
            realPos = 0;
        }
    }

    private void OnInputEvent(KInputManager2.SwipeDir dir)
    {
        if (pauseCtrl)
            return;
        if (KPC.pauseAll)
            return;
        Ctrl(dir);
    }

    public override void Ctrl(KInputManager2.SwipeDir dir)
    {
        if (this.KPC.active)
        {
            switch (dir)
            {
                case KInputManager2.SwipeDir.Left:
                    if (changeWayAble)
                    {
                        // Lanes stop at -1 and 1. A true result from CheckSide blocks the move.
                        if (KPC.way > -1)
                        {
                            if (KPC.CheckSide(-1))
                                return;
                            ChangeWayTo(KPC.way - 1);
                        }
                    }
                    break;
                case KInputManager2.SwipeDir.Right:
                    if (changeWayAble)
                    {
                        if (KPC.way < 1)
                        {
                            if (KPC.CheckSide(1))
                                return;
                            ChangeWayTo(KPC.way + 1);
                        }
                    }
                    break;
                case KInputManager2.SwipeDir.Up:
                    // jumpCount resets on landing, so multipleJump 2 allows a ground jump plus one
                    // air jump.
                    if (jumpCount >= KPC.kPlayer.playerPro.multipleJump)
                    {
                        return;
                    }
                    isAirTimeAble = true;
                    isAirTimeStart = false;
                    // Stores the starting height so the hover logic can tell when the jump stops
                    // rising.
                    lasyY = KPC.movePosition.y;

                    // The jump speed is passed as a negative number, because FixedUpdate subtracts
                    // ySpeed from height, so a negative value moves the rider up.
                    if (KPC.bigJumpSpeed > 0)
                        Jump(-KPC.bigJumpSpeed);
                    else
                        Jump(-KPC.jumpStartSpeed);
                    jumpCount++;
                    break;
            }
        }
    }

    /// <summary>
    /// 跳起
    /// </summary>
    /// <param name="jumpStartSpeed"></param>
    public void Jump(float jumpStartSpeed)
    {
        // Both branches play RideJump. Only a jump made in the air adds the doubleJump effect.
        if (KPC.isOnGround)
        {
            KPC.kPlayer.PlayAnimation(KPlayerModel.AnimatorState.RideJump, false);
        }
        else
        {
            KPC.kPlayer.PlayAnimation(KPlayerModel.AnimatorState.RideJump, false);
            KPC.kPlayer.PlayFX("doubleJump");
        }

        if (animation != null)
        {
            animation.Play("jump");
        }
        runSound(false);
        KGameSource.Instance.PlaySound("pigJump", false);
        KPC.isRolling = false;
        _fastGround = false;
        // Only sets the speed. FixedUpdate applies it to movePosition.
        ySpeed = jumpStartSpeed;
        KPC.kPlayer.isRooling = false;
        KPC.isRolling = false;
    }

    /// <summary>
    /// 滚压
    /// </summary>
    private void Roll()
    {
    }

    public override void Update()
    {
        if (KPC.pauseMove)//计算上下移动
        {
            // While movement is paused, only the height follows movePosition; x and z stay where
            // the transform is.
            KPC._transform.position = Vector3.Lerp(KPC._transform.position, movePositionY, KPC.changeWaySpeed * Time.deltaTime);
        }
        else
        {
            KPC._transform.forward = Vector3.Lerp(KPC._transform.forward, KPC.transformHelper.forward, KPC.roatSpeed * Time.deltaTime);
            KPC._transform.position = Vector3.Lerp(KPC._transform.position, KPC.transformHelper.position + KPC.transformHelper.right * realPos,
                KPC.changeWaySpeed * Time.deltaTime);
        }
    }

    Vector3 movePositionY = new Vector3();
    public override void FixedUpdate()
    {
        KPC.CheckGround(KPC.kPlayer.isIgnoreHole || KPC.kPlayer.isBigger || KPC.kPlayer.isSpeedUp);

        if (!KPC.isOnGround)
        {
            KPC.gradient = 0;
        }

        if (!KPC.pauseMove)
        {
            KPC.Move();//计算x，y
            //累计地图距离
            KIGameMode.Instance.AddDis(KPC._deltaMove.sqrMagnitude);
        }

        if (_fastGround)
        {
            // Each step closes a fastGroundSpeed fraction of the gap to 0.5 below yMin, so the
            // rider passes yMin and the landing check below catches it.
            KPC.movePosition.y += (KPC.yMin - 0.5f - KPC.movePosition.y) * KPC.fastGroundSpeed;
        }
        else
        {
            if (ySpeed < 0)
            {
                KPC.CheckTop();
                // Zeroing ySpeed near the ceiling ends the rise, and gravity then turns it into a
                // fall.
                if (KPC.movePosition.y > KPC.jumpHighMax - 4)
                {
                    ySpeed = 0;
                }
            }

            // After a jump, normal gravity runs until the first step where height drops below the
            // previous step. That starts a hover of jumpAirTime seconds, during which height and
            // ySpeed are frozen. When the hover ends, gravity resumes from the held speed.
            if (isAirTimeAble)
            {
                if (isAirTimeStart)
                {
                    airTime -= Time.fixedDeltaTime;
                    if (airTime <= 0)
                    {
                        isAirTimeStart = false;
                        isAirTimeAble = false;
                    }
                }
                else
                {
                    // A rise is scaled by upSpeedAddition and capped at maxJumpSpeed per step. For
                    // example, ySpeed -2 with a factor of 1.5 gives -3, capped to -2.5 with
                    // maxJumpSpeed 2.5. A fall uses ySpeed as is, capped at maxFallSpeed.
                    KPC.movePosition.y -= ySpeed < 0 ? Mathf.Max(-KPC.maxJumpSpeed, ySpeed * KPC.upSpeedAddition) : ySpeed;
                    ySpeed += KPC.gravity * Time.deltaTime;
                    ySpeed = Mathf.Min(KPC.maxFallSpeed, ySpeed);
                    isAirTimeStart = lasyY > KPC.movePosition.y;
                    airTime = KPC.jumpAirTime;
                }
            }
            else
            {
                KPC.movePosition.y -= ySpeed < 0 ? Mathf.Max(-KPC.maxJumpSpeed, ySpeed * KPC.upSpeedAddition) : ySpeed;
                ySpeed += KPC.gravity * Time.deltaTime;
                ySpeed = Mathf.Min(KPC.maxFallSpeed, ySpeed);
            }
        }
        movePositionY.Set(KPC._transform.position.x, KPC._transform.position.y, KPC._transform.position.z);
        movePositionY.y = KPC.movePosition.y;

        // Grounded means at or below yMin, and the height is then clamped back to yMin.
        KPC.isOnGround = KPC.movePosition.y <= KPC.yMin;
        if (KPC.isOnGround)
        {
            if (isFirstOnGround)
            {
                runSound(true);
                KIGameMode.Instance.jumpSpeedAddOnce = 0;
                isFirstOnGround = false;
                // On landing, a camera still in the Spring state is moved to P_Normal.
                if (KGameCamera.Instance.curCameraConfig.stateName == "Spring")
                {
                    KGameCamera.Instance.ChangeLastState("P_Normal", "Spring");
                }
            }
            jumpCount = 0;
            _fastGround = false;
            KPC.movePosition.y = KPC.yMin;
            KPC.kPlayer.PlayAnimation(KPlayerModel.AnimatorState.RideRun, false);
            if (animation != null)
            {
                animation.Play("run");
            }
            ySpeed = 0;
        }
        else
        {
            isFirstOnGround = true;

            // Within 2 units above ground the run animation keeps playing, so small bumps do not
            // flicker into the jump pose.
            if (KPC.movePosition.y > KPC.yMin + 2)
            {
                KPC.kPlayer.PlayAnimation(KPlayerModel.AnimatorState.RideJump, false);
                if (animation != null)
                {
                    animation.Play("jump");
                }
            }
            else
            {
                KPC.kPlayer.PlayAnimation(KPlayerModel.AnimatorState.RideRun, false);
                if (animation != null)
                {
                    animation.Play("run");
                }
            }
        }

        // Must run after all height changes so the next step's hover check compares against this
        // step.
        lasyY = KPC.movePosition.y;

        KPC.transformHelper.position = KPC.movePosition;
        KPC.transformHelper.forward = KPC.moveDir;
        // The ground ray starts 2 units above the lane position of the helper. The side ray starts
        // 1 unit above the visible transform, shifted by realPos.
        v3 = KPC.transformHelper.position + KPC.transformHelper.right * realPos;
        v3.y += 2.0f;
        KPC.rayStart = v3;
        v3 = KPC._transform.position + KPC.transformHelper.right * realPos;
        v3.y += 1.0f;
        KPC.sideRayStart = v3;
        lastUpdateTime = Time.time;
        lastUpdatePosition = KPC.transformHelper.position + KPC.transformHelper.right * realPos;
    }
}
