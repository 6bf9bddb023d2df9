/*
 * Moves the player through free gliding by setting the controller's transform directly each frame.
 * Device tilt nudges two clamped acceleration values, which are eased into side and height offsets
 * from the position captured on enable, while z keeps advancing with speed. The change of those
 * offsets from one call to the next becomes roll and pitch targets, smoothed into the body
 * rotation and scaled onto a helper object the camera follows. SetEnable(true) must run before
 * Update, because it creates that helper and records the base position; SetEnable(false) gives the
 * camera back the player transform and destroys the helper.
 */
using UnityEngine;

/// <summary>
/// 空中自由滑翔
/// </summary>
public class KMoveFlight : KIMove
{
    Vector3 targetPos;
    Vector3 roat = new Vector3();
    float baseX;
    float baseY;
    float roatZ;
    float roatX;
    float realPosX;
    float realPosY;
    float lastRealPosX;
    float lastRealPosY;

    float offsetX = 20;
    float offsetY = 20;
    Transform roatHelper;

    float accelerationX;
    float accelerationY;
    /// <summary>
    /// 0.5 / 1.05 times the 2.1 factor in UpdateWay is exactly 1, so full acceleration maps to the
    /// whole flyXLength or flyYLength.
    /// </summary>
    float accMax = 0.5f / 1.05f;

    public KMoveFlight(KPlayerController kPlayerController)
    {
        KPC = kPlayerController;
    }

    public override void SetEnable(bool enable)
    {
        if (enable)
        {
            roatHelper = new GameObject("roatHelper").transform;
            roatHelper.parent = KPC._transform;
            roatHelper.localPosition = Vector3.zero;
            KGameCamera.Instance.target = roatHelper;
            // x is left at zero here because Update rebuilds it from baseX every frame.
            targetPos = new Vector3();
            baseX = KPC._transform.position.x;
            baseY = KPC._transform.position.y;
            targetPos.y = KPC._transform.position.y;
            targetPos.z = KPC._transform.position.z;
            KPC.kPlayer.kPlayerModel.SetSkillType(10);
            KPC.kPlayer.PlayAnimation(KPlayerModel.AnimatorState.RunMode, false);
            KPC.kPlayer.PlayAnimation(KPlayerModel.AnimatorState.Skill, false);
            KPC.kPlayer.SetModule("airPlane", true);
            KGameSource.Instance.PlaySound("plane", true);
            (KNGUIController.Instance as KTestLevelUIController).PlayCameraFx("airLineFx");
            if (KPC.kPlayer.kPet != null)
                KPC.kPlayer.kPet.posType = KPet.PosType.InPlane;
            KPC.kPlayer.isFlight = true;
        }
        else
        {
            KPC.kPlayer.isFlight = false;
            KPC.kPlayer.SetModule("airPlane", false);
            KPC.kPlayer.StopFX("blower");
            (KNGUIController.Instance as KTestLevelUIController).StopCameraFx("airLineFx");
            KGameSource.Instance.StopLoopSound();
            if (KPC.kPlayer.kPet != null)
                KPC.kPlayer.kPet.posType = KPet.PosType.Right;
            KPC.kPlayer.PlayAnimation(KPlayerModel.AnimatorState.Jump, true);
            KGameCamera.Instance.target = KPC._transform;
            Object.Destroy(roatHelper.gameObject);
        }
    }

    public void UpdateWay()
    {
        if (pauseCtrl)
            return;
        // Tilt inside the ±0.1 dead zone leaves accelerationX unchanged, so the glider keeps
        // drifting the way it was already going.
        if (Input.acceleration.x > 0.1f)
        {
            accelerationX += KPC.flySpeedSide;
            accelerationX = Mathf.Min(accMax, accelerationX);
        }
        else if (Input.acceleration.x < -0.1f)
        {
            accelerationX -= KPC.flySpeedSide;
            accelerationX = Mathf.Max(-accMax, accelerationX);
        }

        // Holding y between -0.4 and -0.2 changes nothing. Above -0.2 it steers down, below -0.4
        // it steers up.
        if (Input.acceleration.y > -0.2f)
        {
            accelerationY -= KPC.flySpeedSide;
            accelerationY = Mathf.Max(-accMax, accelerationY);
        }
        else
        {
            if (Input.acceleration.y < -0.4f)
            {
                accelerationY += KPC.flySpeedSide;
                accelerationY = Mathf.Min(accMax, accelerationY);
            }
        }

        // Moves 1/16 of the remaining distance per call toward the tilt target. With flyXLength 10
        // and accelerationX at accMax, the target is 10, so from 0 the first step is 0.625. The
        // step is per call, not scaled by time.
        realPosX += ((KPC.flyXLength * Mathf.Max(-1, Mathf.Min(1, accelerationX * 2.1f))) - realPosX) / 16;
        realPosY += ((KPC.flyYLength * Mathf.Max(-1, Mathf.Min(1, accelerationY * 2.1f))) - realPosY) / 16;

        // Roll comes from the movement in this frame, so it falls back to zero once the offset
        // settles. Moving right, realPosX grows and roatZ turns negative.
        roatZ = (lastRealPosX - realPosX) * KPC.flyRoatX;
        lastRealPosX = realPosX;
        roatX = (lastRealPosY - realPosY) * KPC.flyRoatY;
        lastRealPosY = realPosY;
    }

    public override void FixedUpdate()
    {
    }

    public override void Update()
    {
        if (KPC.pauseAll)
            return;
        if (Time.timeScale == 0)
            return;
        UpdateWay();
        // Forward travel is scaled by deltaTime, unlike the per-call side easing above.
        targetPos.z += KPC.speed * KPC.flySpeedForward * Time.deltaTime;
        targetPos.x = baseX + realPosX;
        targetPos.y = baseY + realPosY;

        // Position is assigned with no smoothing. Only the rotation below is lerped.
        KPC._transform.position = targetPos;
        roat.z = Mathf.Lerp(roat.z, roatZ, KPC.changeWaySpeed * Time.deltaTime);
        roat.x = Mathf.Lerp(roat.x, roatX, KPC.changeWaySpeed * Time.deltaTime);
        KPC._transform.eulerAngles = roat;
        // The camera helper tilts by flyRoatSky times the body rotation, so the view leans by a
        // different amount than the model.
        roatHelper.eulerAngles = roat * KPC.flyRoatSky;
    }
}
