/*
 * Glides along the controller's path. FixedUpdate lets KPC.Move compute movePosition and moveDir
 * and writes them into transformHelper. It then adds roll and pitch driven by tilt, taken from the
 * change of two offsets that raw tilt integrates, each clamped to ±flyXLength or ±flyYLength.
 * Update lerps the visible transform toward the helper position, shifted right by realPosX and up
 * by realPosY plus flyHeight. SetEnable(true) resets those offsets and creates the rotation helper
 * the camera follows; SetEnable(false) undoes the setup and destroys the helper.
 */
using UnityEngine;

public class KMoveFlight2 : KIMove
{
    Vector3 roat = new Vector3();//计算屏幕晃动程度
    float roatZ;
    float roatX;
    float realPosX;
    float realPosY;
    float lastRealPosX;
    float lastRealPosY;
    Transform roatHelper;
    float accelerationX;
    float accelerationY;
    Vector3 startPos = Vector3.zero;

    float accMax = 0.5f / 1.05f;//速度限制

    public KMoveFlight2(KPlayerController kPlayerController)
    {
        KPC = kPlayerController;
    }

    public override void SetEnable(bool enable)
    {
        //开始滑翔
        if (enable)
        {
            roatHelper = new GameObject("roatHelper").transform;
            roatHelper.parent = KPC._transform;
            roatHelper.localPosition = Vector3.zero;
            KGameCamera.Instance.target = roatHelper;
            KPC.kPlayer.kPlayerModel.SetSkillType(10);
            KPC.kPlayer.PlayAnimation(KPlayerModel.AnimatorState.RunMode, false);
            KPC.kPlayer.PlayAnimation(KPlayerModel.AnimatorState.Skill, false);
            KPC.kPlayer.SetModule("airPlane", true);
            KGameSource.Instance.PlaySound("plane", true);

            realPosX = lastRealPosX = 0;
            realPosY = lastRealPosY = 0;
            roatZ = roatX = 0;
            accelerationX = 0;
            // The first unpaused UpdateWay call overwrites this from Input.acceleration.
            accelerationY = -0.45f;

            (KNGUIController.Instance as KTestLevelUIController).PlayCameraFx("airLineFx");
            if (KPC.kPlayer.kPet != null)
                KPC.kPlayer.kPet.posType = KPet.PosType.InPlane;
            KPC.kPlayer.isFlight = true;
        }
        //结束滑翔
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
        if (pauseCtrl)//已暂停操作
            return;
        accelerationX = Input.acceleration.x;
        accelerationY = Input.acceleration.y;

        // Each fixed step adds at most 0.5 × flySpeedSide sideways. A tilt of 0.2 adds 0.2 ×
        // flySpeedSide.
        realPosX += KPC.flySpeedSide * Mathf.Min(0.5f, Mathf.Max(-0.5f, accelerationX));
        realPosX = Mathf.Min(KPC.flyXLength, Mathf.Max(-KPC.flyXLength, realPosX));
        // Tilt y is clamped to [-1, 0] and shifted by 0.5. At -0.5 height holds, at 0 or above
        // realPosY drops by 0.5 × flySpeedSide, and at -1 it rises by the same amount.
        realPosY -= KPC.flySpeedSide * (Mathf.Min(0, Mathf.Max(-1, accelerationY)) + 0.5f);
        realPosY = Mathf.Min(KPC.flyYLength, Mathf.Max(-KPC.flyYLength, realPosY));

        //计算屏幕移动程度
        roatZ = (lastRealPosX - realPosX) * KPC.flyRoatX;
        lastRealPosX = realPosX;
        roatX = (lastRealPosY - realPosY) * KPC.flyRoatY;
        lastRealPosY = realPosY;
    }

    public override void FixedUpdate()
    {
        if (KPC.pauseAll)
            return;
        if (Time.timeScale == 0)
            return;
        UpdateWay();
        // Must run before the helper is written, since it fills movePosition and moveDir.
        KPC.Move();//计算移动位置
        KPC.transformHelper.position = KPC.movePosition;
        KPC.transformHelper.forward = KPC.moveDir;
        roat.z = Mathf.Lerp(roat.z, roatZ, KPC.changeWaySpeed * Time.deltaTime);
        roat.x = Mathf.Lerp(roat.x, roatX, KPC.changeWaySpeed * Time.deltaTime);
        // The path heading comes first and the smoothed roll and pitch are added on top of it.
        KPC._transform.rotation = Quaternion.Euler(KPC.transformHelper.eulerAngles + roat);//主模型旋转
        roatHelper.rotation = Quaternion.Euler(KPC.transformHelper.eulerAngles + roat * KPC.flyRoatSky);//屏幕相机主要(辅助)物体旋转
    }

    public override void Update()
    {
        // Only smooths toward the helper set in FixedUpdate. The offsets follow the helper's own
        // right and up axes, so they turn with the path.
        KPC._transform.position = Vector3.Lerp(KPC._transform.position, KPC.transformHelper.position + KPC.transformHelper.right * realPosX + KPC.transformHelper.up * (realPosY + KPC.flyHeight), KPC.changeWaySpeed * Time.deltaTime);
    }
}
