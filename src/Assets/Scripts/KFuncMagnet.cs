/*
 * Pulls collectable items to the player and collects each one when it arrives. Attract records an
 * item's start position. FixedUpdate moves each recorded item along a line towards the player's
 * current position and counts down the magnet's time. ResetMagnetFunc clears the radius, the time
 * and the infinite flag.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The magnet: while attractDuration lasts (or forever with enableInfinityTime) items within attractRadius are pulled
/// to the player and collected when they reach it.
/// </summary>
public class KFuncMagnet : MonoBehaviour
{
	#region Fields
	public static KFuncMagnet Instance;

	public float attractTime = 0.2f;
	[HideInInspector]
	public float attractRadius;
	[HideInInspector]
	public float attractDuration;
	[HideInInspector]
	public bool enableInfinityTime;

	class Attracted
	{
		public KItemCollectable item;
		public Vector3 from;
		public float t;
	}
	List<Attracted> _attracted = new List<Attracted>();
	#endregion

	void Awake()
	{
		Instance = this;
	}

	void FixedUpdate()
	{
		// The countdown stops and the radius drops to 0 once time runs out; items already pulled
		// keep flying.
		if (!enableInfinityTime && (attractDuration -= Time.deltaTime) <= 0)
		{
			attractDuration = 0;
			attractRadius = 0;
		}
		// Walks backwards so RemoveAt(i) does not skip the next entry.
		for (int i = _attracted.Count - 1; i >= 0; i--)
		{
			Attracted a = _attracted[i];
			// With attractTime 0.2 and a 0.02 s fixed step, t grows by 0.1 per step, so an item
			// arrives after 10 steps.
			a.t += Time.deltaTime / attractTime;
			// Lerps towards the player's position at this step, so the item follows a moving
			// player.
			a.item.transform.position = Vector3.Lerp(a.from, KPlayer.Instance.PlayerPosition, a.t);
			if (a.t >= 1)
			{
				_attracted.RemoveAt(i);
				a.item.Collected();
			}
		}
	}

	public void Attract(KItemCollectable item)
	{
		Attracted a = new Attracted();
		a.item = item;
		a.from = item.transform.position;
		_attracted.Add(a);
	}

	public void ResetMagnetFunc()
	{
		attractDuration = 0;
		attractRadius = 0;
		enableInfinityTime = false;
	}
}
