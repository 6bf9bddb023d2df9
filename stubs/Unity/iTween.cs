// Stand-in for iTween (Pixelplacement): the scale tween this game calls, as a component stepped each frame.
using System.Collections;
using UnityEngine;
using Holoville.HOTween.Easing;

/// <summary>
/// Runs a scale tween as a component stepped in Update, reading only the scale, time, delay and
/// easetype keys, so iTween callbacks such as oncomplete are ignored.
/// </summary>
public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic,
		easeInQuart, easeOutQuart, easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint,
		easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo,
		easeInCirc, easeOutCirc, easeInOutCirc, linear,
		easeInBack, easeOutBack, easeInOutBack, easeInElastic, easeOutElastic, easeInOutElastic
	}

	Vector3 mFrom, mTo;
	float mTime, mDelay, mElapsed;
	Holoville.HOTween.EaseType mEase;
	bool mStarted, mStopped;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
		return hash;
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Stop(target);
		iTween tween = target.AddComponent<iTween>();
		tween.mTo = (Vector3)args["scale"];
		tween.mTime = args.Contains("time") ? System.Convert.ToSingle(args["time"]) : 1f;
		tween.mDelay = args.Contains("delay") ? System.Convert.ToSingle(args["delay"]) : 0f;
		object ease = args.Contains("easetype") ? args["easetype"] : EaseType.easeOutExpo;
		tween.mEase = (Holoville.HOTween.EaseType)System.Enum.Parse(typeof(Holoville.HOTween.EaseType), ease.ToString(), true);
	}

	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			tween.mStopped = true;
			Destroy(tween);
		}
	}

	void Update()
	{
		if (mStopped) return;
		mElapsed += Time.deltaTime;
		if (mElapsed < mDelay) return;
		if (!mStarted) { mStarted = true; mFrom = transform.localScale; }
		float p = mTime > 0f ? Mathf.Clamp01((mElapsed - mDelay) / mTime) : 1f;
		transform.localScale = Vector3.LerpUnclamped(mFrom, mTo, EaseCurve.Evaluate(mEase, p));
		if (p < 1f) return;
		mStopped = true;
		Destroy(this);
	}
}
