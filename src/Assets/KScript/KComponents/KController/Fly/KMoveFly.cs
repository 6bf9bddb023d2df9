/*
 * Falls toward a floor flyHeight above yMin along the controller's path. _ySpeed grows with
 * gravity while above the floor and is zeroed on reaching it. The lane offset eases toward a
 * target and feeds back into the lane choice. Update smooths the visible transform toward the
 * helper.
 */
using UnityEngine;

public class KMoveFly : KIMove
{
    private float _ySpeed;
    private float _flipX;
    private float _flyHeight = 3;
    Vector3 v3 = new Vector3();

    public KMoveFly(KPlayerController kPlayerController)
    {
        KPC = kPlayerController;
    }

    public override void SetEnable(bool enable)
    {
        if (enable)
        {
            // Picks the lane from the current offset, then snaps realPos to that lane's center.
            CalculateWay();
            CalculateRealPos();
            KPC.kPlayer.PlayAnimation(KPlayerModel.AnimatorState.Fall, false);
        }
    }

    public override void FixedUpdate()
    {
        KPC.CheckGround(false);

        KPC.Move();
        KPC.movePosition.y -= _ySpeed;
        // Clamps to the floor and zeroes the fall speed, so the controller hovers there instead of
        // bouncing.
        if (KPC.movePosition.y <= KPC.yMin + _flyHeight)
        {
            KPC.movePosition.y = KPC.yMin + _flyHeight;
            _ySpeed = 0;
        }
        else
        {
            _ySpeed += KPC.gravity * Time.deltaTime;
        }

        KPC.transformHelper.position = KPC.movePosition;
        KPC.transformHelper.forward = KPC.moveDir;

        if (changeWayAble)
        {
            _flipX = Mathf.Max(-0.3f, _flipX);
            _flipX = Mathf.Min(0.3f, _flipX);

            // Closes 8% of the gap to the target each fixed step. _flipX, clamped to ±0.3, maps to
            // ±offset.
            realPos += ((_flipX / 0.3f) * offset - realPos) * 0.08f;
            CalculateWay();
        }
        else
        {
            realPos = 0;
        }
    }

    public override void Update()
    {
        // Uses a fixed 0.8 factor per frame, not scaled by deltaTime.
        KPC._transform.forward = Vector3.Lerp(KPC._transform.forward, KPC.transformHelper.forward, 0.8f);
        KPC._transform.position = Vector3.Lerp(KPC._transform.position, KPC.transformHelper.position + KPC.transformHelper.right * realPos, KPC.sliderHorizontalSpeed * Time.deltaTime);
    }
}
