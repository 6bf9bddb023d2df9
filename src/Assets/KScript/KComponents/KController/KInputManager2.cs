/*
 * Turns the base input manager's swipe events into SwipeDir events while the static inputType is
 * swipe. It listens only while this component is enabled, and touch types other than the four
 * swipes are dropped.
 */
using UnityEngine;
using System;

/// <summary>
/// KInputManager as the movers use it: its swipes passed on as a SwipeDir while the input type is swipe.
/// </summary>
public class KInputManager2 : KInputManager
{
    public enum SwipeDir
    {
        Left,
        Right,
        Up,
        Down,
    }

    public enum InputType
    {
        swipe,
        acceleration,
    }

    public static InputType inputType;
    /// <summary>
    /// Declared new, so it hides the base class's OnTouchEvent; code that subscribes through
    /// KInputManager2 gets SwipeDir values, not touchType.
    /// </summary>
    public static new event Action<SwipeDir> OnTouchEvent;

    void OnEnable()
    {
        KInputManager.OnTouchEvent += OnInput;
    }

    void OnDisable()
    {
        KInputManager.OnTouchEvent -= OnInput;
    }

    void OnInput(touchType type)
    {
        // Drops every touch when the mode is acceleration or nobody listens; the null check keeps
        // the invoke from throwing.
        if (inputType != InputType.swipe || OnTouchEvent == null)
        {
            return;
        }
        switch (type)
        {
            case touchType.swipeLeft:
                OnTouchEvent(SwipeDir.Left);
                break;
            case touchType.swipeRight:
                OnTouchEvent(SwipeDir.Right);
                break;
            case touchType.swipeUp:
                OnTouchEvent(SwipeDir.Up);
                break;
            case touchType.spipeDown:
                OnTouchEvent(SwipeDir.Down);
                break;
        }
    }
}
