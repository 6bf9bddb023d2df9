using System;
using Holoville.HOTween;
using UnityEngine;

/// <summary>
/// One named UI animation: tweens a transform's scale or a widget's alpha, independent of the game's time scale, and announces its end.
/// </summary>
[Serializable]
public class KAnimationEffect
{
    public static event Action<string> OnAnimationCompleted;

    public string name;
    public float duration;
    public int loops = 1;
    public Vector3 fromScale = Vector3.one;
    public Vector3 toScale = Vector3.one;
    public float fromAlpha = 1f;
    public float toAlpha = 1f;

    public void Play(Transform target)
    {
        target.localScale = fromScale;
        HOTween.To(target, duration, Parms("localScale", toScale));
    }

    public void Play(UIWidget target)
    {
        target.alpha = fromAlpha;
        HOTween.To(target, duration, Parms("alpha", toAlpha));
    }

    private TweenParms Parms(string property, object endValue)
    {
        return new TweenParms().Prop(property, endValue).Loops(loops, LoopType.Yoyo).UpdateType(UpdateType.TimeScaleIndependentUpdate).OnComplete(Completed);
    }

    private void Completed()
    {
        if (OnAnimationCompleted != null)
        {
            OnAnimationCompleted(name);
        }
    }
}
