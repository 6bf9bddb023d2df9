// Stand-in for NGUI (Tasharen): the widget, event and tween members this game calls.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Imitates NGUI components as plain value holders; only the grid layout, toggle callbacks, click
/// listener, delegate list and alpha tween do work.
/// </summary>
public class UIWidget : MonoBehaviour
{
	public int depth, width = 100, height = 100;
	public Color color = Color.white;

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}

	/// <summary>
	/// Does nothing here, where NGUI resizes the widget to its sprite or texture's native size.
	/// </summary>
	public virtual void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
	public string text = "";
	public UIFont bitmapFont;
}

public class UIFont : MonoBehaviour { }

public class UISprite : UIWidget
{
	public UIAtlas atlas;
	public string spriteName = "";
	public float fillAmount = 1f;
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UIAtlas : MonoBehaviour { }

public class UISlider : MonoBehaviour
{
	public float value = 1f;
}

public class UIInput : MonoBehaviour
{
	public string value = "";
}

public class UIToggle : MonoBehaviour
{
	public List<EventDelegate> onChange = new List<EventDelegate>();
	bool mValue;

	public bool value
	{
		get { return mValue; }
		set
		{
			// Only stores the value and runs onChange; toggle groups and the checkmark sprite are
			// not handled as in NGUI.
			if (mValue == value) return;
			mValue = value;
			EventDelegate.Execute(onChange);
		}
	}

	void OnClick()
	{
		if (enabled) value = !value;
	}
}

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement;
	public float cellWidth = 200f, cellHeight = 200f;
	public int maxPerLine;
	public bool sorted, hideInactive = true;

	void Start()
	{
		Reposition();
	}

	public void Reposition()
	{
		List<Transform> list = new List<Transform>();
		foreach (Transform t in transform)
			if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
		if (sorted) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		int x = 0, y = 0;
		foreach (Transform t in list)
		{
			float z = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal ? new Vector3(cellWidth * x, -cellHeight * y, z) : new Vector3(cellWidth * y, -cellHeight * x, z);
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
		}
	}
}

public class UIScrollView : MonoBehaviour { }

public class UIDragScrollView : MonoBehaviour { }

public class UIAnchor : MonoBehaviour
{
	public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);

	[System.NonSerialized] public VoidDelegate onClick;

	void OnClick()
	{
		if (onClick != null) onClick(gameObject);
	}

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}

public class EventDelegate
{
	public delegate void Callback();

	readonly Callback mCallback;

	public EventDelegate(Callback callback) { mCallback = callback; }

	public void Execute()
	{
		if (mCallback != null) mCallback();
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		foreach (EventDelegate d in list)
			if (d.mCallback == callback) return d;
		EventDelegate added = new EventDelegate(callback);
		list.Add(added);
		return added;
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate d in list.ToArray()) d.Execute();
	}
}

public class TweenAlpha : MonoBehaviour
{
	public float from = 1f, to = 1f, duration = 1f;
	UIWidget mWidget;
	float mFactor;

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha tween = go.GetComponent<TweenAlpha>();
		if (tween == null) tween = go.AddComponent<TweenAlpha>();
		tween.mWidget = go.GetComponent<UIWidget>();
		if (tween.mWidget == null) tween.mWidget = go.GetComponentInChildren<UIWidget>();
		tween.from = tween.mWidget != null ? tween.mWidget.alpha : 1f;
		tween.to = alpha;
		tween.duration = duration;
		tween.mFactor = 0f;
		tween.enabled = duration > 0f;
		if (duration <= 0f) tween.Sample(1f);
		return tween;
	}

	void Update()
	{
		mFactor += Time.unscaledDeltaTime;
		Sample(duration > 0f ? Mathf.Clamp01(mFactor / duration) : 1f);
		if (mFactor >= duration) enabled = false;
	}

	void Sample(float f)
	{
		if (mWidget != null) mWidget.alpha = Mathf.Lerp(from, to, f);
	}
}
