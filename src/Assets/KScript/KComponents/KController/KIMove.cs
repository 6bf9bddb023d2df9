/*
 * Base for the movement modes. The virtual hooks do nothing here, and the lane logic is shared
 * through static fields, so realPos, changeWayAble and pauseCtrl are common to every instance.
 * Lanes -1, 0 and 1 sit at -offset, 0 and offset along the helper's right axis.
 */
using UnityEngine;

public class KIMove
{
    public static KIMove Instance;

    public KPlayerController KPC;
    public float ySpeed;
    public int jumpCount;
    public static float offset = 3.9f;

    /// <summary>
    /// Static, so switching modes keeps the current side offset.
    /// </summary>
    public static float realPos;
    public static bool changeWayAble = true;
    public static bool pauseCtrl;
    public static bool exchangeCtrlLR;

    public virtual void SetEnable(bool enable)
    {
    }

    public virtual void SetChangeWayAble(bool value)
    {
        changeWayAble = value;
    }

    public virtual void ChangeWay(bool dir)
    {
    }

    public virtual void ChangeWayTo(int way)
    {
    }

    public virtual void Ctrl(KInputManager2.SwipeDir dir)
    {
    }

    public virtual void CalculateWay()
    {
        if (changeWayAble)
        {
            // The split is at half the lane spacing. With offset 3.9, realPos 2.0 gives way 1 and
            // realPos 1.9 gives way 0.
            if (realPos > offset * 0.5f)
                KPC.way = 1;
            else if (realPos < -offset * 0.5f)
                KPC.way = -1;
            else
                KPC.way = 0;
        }
    }

    public virtual void CalculateRealPos()
    {
        if (changeWayAble)
        {
            // A way outside -1..1 leaves realPos unchanged.
            switch (KPC.way)
            {
                case -1:
                    realPos = -offset;
                    break;
                case 0:
                    realPos = 0;
                    break;
                case 1:
                    realPos = offset;
                    break;
            }
        }
        else
        {
            realPos = 0;
        }
    }

    public virtual void FixedUpdate()
    {
    }

    public virtual void Update()
    {
    }
}
