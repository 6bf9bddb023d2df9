/*
 * Turns raw Unity input into static events each frame: Update polls the accelerometer, then the
 * first touch, then the left mouse button. A press stores its start in the shared _currentSwipe
 * state, and each later frame reports horizontal movement through OnTouchMoveEvent. A mouse
 * release is classified by AnalyzeSwipe as a swipe, a double tap or a tap. Accelerometer readings
 * are smoothed into the static acceleration field only while currInputType is acceleration.
 */
using UnityEngine;
using System;

public class TouchEventArgs
{
    public float distance;
    public Vector2 position;
    /// <summary>
    /// One shared instance: SetTouchEventArgs overwrites and returns it, so a caller holding an
    /// earlier result sees the new values.
    /// </summary>
    public static readonly TouchEventArgs Current = new TouchEventArgs();

    public static TouchEventArgs SetTouchEventArgs(float d, Vector2 p)
    {
        Current.distance = d;
        Current.position = p;
        return Current;
    }
}

public enum SwipeDir
{
    No,
    Lt,
    Rt,
    Up,
    Dn,
}

public class KInputManager : MonoBehaviour
{
    public static inputType currInputType;
    public static Vector3 acceleration;
    public float accelerationDamping;
    public SwipeParams swipeParams;

    public enum touchType
    {
        tap,
        doubleTap,
        longPress,
        swipeUp,
        swipeLeft,
        swipeRight,
        spipeDown,
    }

    public enum inputType
    {
        touch,
        acceleration,
    }

    public static event Action<float> OnTouchMoveEvent;
    public static event Action<touchType> OnTouchEvent;
    public static event Action<Vector2> OnTouchTapEvent;

    private void HandleAccelerometer()
    {
        if (currInputType== inputType.acceleration)
        {
            Vector3 rawAcceleration = Input.acceleration;
            rawAcceleration.Normalize();
            // Each axis moves the fraction accelerationDamping of the way toward the normalized
            // reading; with damping 0.5, old x 0 and raw x 1, the new x is 0.5, while damping 0
            // freezes the value and 1 takes the reading unsmoothed.
            acceleration = new Vector3(
                    Mathf.Lerp(acceleration.x, rawAcceleration.x, accelerationDamping),
                    Mathf.Lerp(acceleration.y, rawAcceleration.y, accelerationDamping),
                    Mathf.Lerp(acceleration.z, rawAcceleration.z, accelerationDamping));
        }
        
    }

    /// <summary>
    /// Value type: AnalyzeSwipe works on a copy, and all updates go through the _currentSwipe
    /// field.
    /// </summary>
    private struct Swipe
    {
        public bool started;
        public bool touched;
        public float beginTime;
        public float endTime;
        public Vector2 beginPoint;
        public Vector2 endPoint;
        public Vector2 lastPoint;
    }



    private void HandleMouse()
    {
        if (Input.GetMouseButtonDown(0))
        {
            _currentSwipe.started = true;
            _currentSwipe.beginTime = Time.time;
            _currentSwipe.beginPoint = Input.mousePosition;
            _currentSwipe.lastPoint = Input.mousePosition;
        }
       
        // Swipe, double tap and tap are decided only here, on mouse release; HandleTouch only
        // reports movement.
        if (Input.GetMouseButtonUp(0))
        {
            _currentSwipe.endTime = Time.time;
            _currentSwipe.endPoint = Input.mousePosition;
            var result = AnalyzeSwipe(_currentSwipe);
            if (result != SwipeDir.No)
            { //上下左右
                OnSwipe(result);
                _currentSwipe.started = false;
            }
            else
            {
                //双击
                if ((Time.time - _lastTapTime) < swipeParams.maxDoubleTap)
                {
                    OnDoubleTap();
                }
                else
                {
                    //点击 
                    OnTap(_currentSwipe.endPoint);
                }
                // _lastTapTime moves only on non-swipe releases, so with maxDoubleTap 0.3, a
                // release at 1.0 then one at 1.2 gives a tap then a double tap, and a swipe in
                // between does not reset the timer.
                _lastTapTime = Time.time;
                _currentSwipe.started = false;
            }
            if (OnTouchMoveEvent != null)
            {
                // A zero move tells listeners the drag ended.
                OnTouchMoveEvent(0);
            }
        }
       
        //move
        if (_currentSwipe.started && Input.touchCount == 0)
        {
            if (OnTouchMoveEvent != null)
            {
                // Horizontal movement in screen pixels since the previous frame; the touchCount
                // check leaves movement to HandleTouch while a finger is down.
                float dis = Input.mousePosition.x - _currentSwipe.lastPoint.x;
                OnTouchMoveEvent(dis);
                _currentSwipe.lastPoint = Input.mousePosition;
            }
        }
    }
    private void HandleTouch()
    {
        if (Input.touchCount > 0)
        { //一个手指
            // Only the first finger is tracked.
            Touch touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Began)
            {
                _currentSwipe.started = true;
                _currentSwipe.touched = true;
                _currentSwipe.beginPoint = touch.position;
                _currentSwipe.lastPoint = touch.position;
                _currentSwipe.beginTime = Time.time;
            }
            if (OnTouchMoveEvent != null)
            {
                if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                {
                    OnTouchMoveEvent(0);
                }
                else
                {
                    Vector3 curPos = Camera.main.ScreenToWorldPoint(new Vector3(touch.position.x, touch.position.y, 2));
                    Vector3 lastPos = Camera.main.ScreenToWorldPoint(new Vector3(_currentSwipe.lastPoint.x, _currentSwipe.lastPoint.y, 2));
                    Vector3 deltaPos = curPos - lastPos;
                    // The dot with right is the world-space x change between frames, measured on a
                    // plane 2 units in front of Camera.main.
                    float dotValue = Vector3.Dot(deltaPos, Vector3.right);
                    OnTouchMoveEvent(dotValue);
                    _currentSwipe.lastPoint = touch.position;
                }
            }
        }
    }

    private SwipeDir AnalyzeSwipe(Swipe swipe)
    {
        Vector3 startPoint = Camera.main.ScreenToWorldPoint(new Vector3(swipe.beginPoint.x, swipe.beginPoint.y, 2));
        Vector3 endPoint = Camera.main.ScreenToWorldPoint(new Vector3(swipe.endPoint.x, swipe.endPoint.y, 2));
        // The length test uses world units at depth 2, while the direction below uses the raw
        // screen-pixel delta.
        var dis = Vector3.Distance(endPoint, startPoint);
        if (dis < swipeParams.minDistance)
        {
            return SwipeDir.No;
        }
        Vector3 delta = swipe.endPoint - swipe.beginPoint;
        SwipeDir dir = SwipeDir.No;
        float largestDot = 0;
        var dot = Vector3.Dot(delta, Vector3.up);
        // Up must exceed upAddition, the others only the best so far; since opposite directions
        // can't both be positive, the larger axis wins and ties keep the earlier check. Example:
        // delta (30, 40) picks Up with 40 and right's 30 can't beat it; delta (40, 40) also stays
        // Up.
        if (dot > largestDot + upAddition)
        {
            largestDot = dot;
            dir = SwipeDir.Up;
        }
        dot = Vector3.Dot(delta, Vector3.down);
        if (dot > largestDot)
        {
            largestDot = dot;
            dir = SwipeDir.Dn;
        }
        dot = Vector3.Dot(delta, Vector3.left);
        if (dot > largestDot)
        {
            largestDot = dot;
            dir = SwipeDir.Lt;
        }
        dot = Vector3.Dot(delta, Vector3.right);
        if (dot > largestDot)
        {
            dir = SwipeDir.Rt;
        }
        return dir;
    }

    private void OnTap(Vector2 point)
    {
        if (OnTouchTapEvent != null)
        {
            OnTouchTapEvent(point);
        }
    }

    private void OnDoubleTap()
    {
        if (OnTouchEvent != null)
        {
            OnTouchEvent(touchType.doubleTap);
        }
    }

    private void OnSwipe(SwipeDir swipeDir)
    {
        if (OnTouchEvent != null)
        {
            // SwipeDir.No matches no case, so nothing is sent.
            switch (swipeDir)
            {
                case SwipeDir.Lt:
                    OnTouchEvent(touchType.swipeLeft);
                    break;
                case SwipeDir.Rt:
                    OnTouchEvent(touchType.swipeRight);
                    break;
                case SwipeDir.Up:
                    OnTouchEvent(touchType.swipeUp);
                    break;
                case SwipeDir.Dn:
                    OnTouchEvent(touchType.spipeDown);
                    break;
            }
        }
    }

    [System.Serializable]
    public class SwipeParams
    {
        /// <summary>
        /// World units, compared with the distance computed in AnalyzeSwipe.
        /// </summary>
        public float minDistance = 0.1f;
        /// <summary>
        /// Seconds allowed between releases for a double tap.
        /// </summary>
        public float maxDoubleTap = 0.3f;
    }

    public static KInputManager Instance = null;
    private float upAddition = 0.2f;
    float _lastTapTime;
    Swipe _currentSwipe;
    void Awake()
    {
        Instance = this;
        
    }
    // Update is called once per frame
    void Update()
    {
        HandleAccelerometer();
        HandleTouch();
        HandleMouse();
    }
}
