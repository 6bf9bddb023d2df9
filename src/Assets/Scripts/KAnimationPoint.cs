using UnityEngine;
using System;

/// <summary>
/// Sits on a player's suit and passes its animation events on: a foot down, or a named point such as "hideBun".
/// </summary>
public class KAnimationPoint : MonoBehaviour
{
	public static event Action<KAnimationPoint> AnimationPointEvent;
	public static event Action<string> AnimationPointTypeEvent;

	void OnFootDown()
	{
		if (AnimationPointEvent != null)
		{
			AnimationPointEvent(this);
		}
	}

	void OnAnimationPoint(string type)
	{
		if (AnimationPointTypeEvent != null)
		{
			AnimationPointTypeEvent(type);
		}
	}
}
