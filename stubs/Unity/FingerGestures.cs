// Stand-in for FingerGestures: a swipe reaches the scripts that handle "OnSwipe" as a message, as its recognizers send it; the host raises swipes.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class FingerGestures
{
	public enum SwipeDirection { None = 0, Right = 1, Left = 2, Up = 4, Down = 8 }

	public static void RaiseSwipe(SwipeDirection direction)
	{
		SwipeGesture gesture = new SwipeGesture { Direction = direction };
		List<GameObject> sent = new List<GameObject>();
		foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>())
		{
			if (!b || !b.enabled || !b.gameObject.activeInHierarchy || sent.Contains(b.gameObject) || !HandlesSwipe(b.GetType())) continue;
			sent.Add(b.gameObject);
			b.gameObject.SendMessage("OnSwipe", gesture, SendMessageOptions.DontRequireReceiver);
		}
	}

	static bool HandlesSwipe(System.Type type)
	{
		for (System.Type t = type; t != null; t = t.BaseType)
			if (t.GetMethod("OnSwipe", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, new[] { typeof(SwipeGesture) }, null) != null) return true;
		return false;
	}
}

public class SwipeGesture
{
	public FingerGestures.SwipeDirection Direction { get; set; }
}
