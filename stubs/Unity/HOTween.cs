// Stand-in for HOTween (Holoville): tweens that move a target's field or property over time, stepped by the player loop.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Holoville.HOTween.Core;
using Holoville.HOTween.Easing;
using Holoville.HOTween.Plugins;

namespace Holoville.HOTween
{
	public enum EaseType
	{
		Linear,
		EaseInSine, EaseOutSine, EaseInOutSine,
		EaseInQuad, EaseOutQuad, EaseInOutQuad,
		EaseInCubic, EaseOutCubic, EaseInOutCubic,
		EaseInQuart, EaseOutQuart, EaseInOutQuart,
		EaseInQuint, EaseOutQuint, EaseInOutQuint,
		EaseInExpo, EaseOutExpo, EaseInOutExpo,
		EaseInCirc, EaseOutCirc, EaseInOutCirc,
		EaseInElastic, EaseOutElastic, EaseInOutElastic,
		EaseInBack, EaseOutBack, EaseInOutBack
	}

	public enum LoopType { Restart, Yoyo }
	public enum UpdateType { Update, LateUpdate, FixedUpdate, TimeScaleIndependentUpdate }
	public enum PathType { Linear, Curved }

	public static class HOTween
	{
		static readonly List<Tweener> _tweens = new List<Tweener>();

		static HOTween()
		{
			PlayerLoop.tweens += Update;
		}

		public static Tweener To(object target, float duration, TweenParms parms)
		{
			Tweener t = new Tweener(target, duration, parms);
			_tweens.Add(t);
			return t;
		}

		public static int Kill(object target)
		{
			int count = 0;
			foreach (Tweener t in _tweens)
				if (!t.dead && t.target == target) { t.Kill(); count++; }
			_tweens.RemoveAll(t => t.dead);
			return count;
		}

		public static int Complete()
		{
			Tweener[] all = _tweens.ToArray();
			foreach (Tweener t in all) t.Complete();
			return all.Length;
		}

		static void Update()
		{
			foreach (Tweener t in _tweens.ToArray())
			{
				// Every update type except TimeScaleIndependentUpdate is stepped in this one pass
				// with Time.deltaTime here, whereas HOTween steps LateUpdate and FixedUpdate
				// tweens in those Unity phases.
				try { t.Update(t._parms.updateType == UpdateType.TimeScaleIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime); }
				catch (System.Exception e) { t.dead = true; Debug.LogException(e); }
			}
			_tweens.RemoveAll(t => t.dead);
		}
	}

	public class TweenParms
	{
		internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
		internal EaseType ease = EaseType.EaseOutExpo;
		internal float delay;
		internal int loops = 1;
		internal LoopType loopType;
		internal TweenDelegate.TweenCallback onComplete, onUpdate;
		internal TweenDelegate.TweenCallbackWParms onCompleteWParms;
		internal object[] completeParms;
		internal UpdateType updateType;

		public TweenParms Prop(string name, object endValue) { props.Add(new KeyValuePair<string, object>(name, endValue)); return this; }
		public TweenParms Ease(EaseType easeType) { ease = easeType; return this; }
		public TweenParms Delay(float seconds) { delay = seconds; return this; }
		public TweenParms UpdateType(UpdateType type) { updateType = type; return this; }
		public TweenParms Loops(int count, LoopType type) { loops = count == 0 ? 1 : count; loopType = type; return this; }
		public TweenParms OnUpdate(TweenDelegate.TweenCallback callback) { onUpdate = callback; return this; }
		public TweenParms OnComplete(TweenDelegate.TweenCallback callback) { onComplete = callback; return this; }
		public TweenParms OnComplete(TweenDelegate.TweenCallbackWParms callback, params object[] parms)
		{
			onCompleteWParms = callback;
			completeParms = parms;
			return this;
		}
	}

	public class TweenEvent
	{
		public readonly object[] parms;

		internal TweenEvent(object[] parms) { this.parms = parms; }
	}

	/// <summary>
	/// An empty class in this stub; HOTween's Sequence chains tweens through Append, Insert and
	/// Prepend, and none of these exist here.
	/// </summary>
	public class Sequence { }

	public class Tweener
	{
		internal readonly object target;
		internal bool dead;
		readonly float _duration;
		internal readonly TweenParms _parms;
		readonly List<TweenProp> _props = new List<TweenProp>();
		float _elapsed;
		bool _started, _paused;

		internal Tweener(object target, float duration, TweenParms parms)
		{
			this.target = target;
			_duration = duration;
			_parms = parms;
			foreach (KeyValuePair<string, object> kv in parms.props) _props.Add(new TweenProp(kv.Key, kv.Value));
		}

		public void Pause() { _paused = true; }
		public void Play() { _paused = false; }
		public void Kill() { dead = true; }

		public void Complete()
		{
			if (!dead && _parms.loops > 0) Goto(_duration * _parms.loops);
		}

		internal void Update(float dt)
		{
			if (dead || _paused) return;
			if (target is UnityEngine.Object o && o == null) { dead = true; return; }
			_elapsed += dt;
			if (_elapsed >= _parms.delay) Goto(_elapsed - _parms.delay);
		}

		void Goto(float t)
		{
			if (!_started)
			{
				_started = true;
				foreach (TweenProp prop in _props) prop.Startup(target);
			}
			bool end = _duration <= 0f || (_parms.loops > 0 && t >= _duration * _parms.loops);
			float pos;
			if (end) pos = _parms.loopType == LoopType.Yoyo && _parms.loops % 2 == 0 ? 0f : 1f;
			else
			{
				int loop = (int)(t / _duration);
				pos = t / _duration - loop;
				if (_parms.loopType == LoopType.Yoyo && loop % 2 == 1) pos = 1f - pos;
			}
			float e = EaseCurve.Evaluate(_parms.ease, pos);
			foreach (TweenProp prop in _props) prop.Apply(target, e);
			if (_parms.onUpdate != null) _parms.onUpdate();
			if (!end) return;
			dead = true;
			if (_parms.onComplete != null) _parms.onComplete();
			if (_parms.onCompleteWParms != null) _parms.onCompleteWParms(new TweenEvent(_parms.completeParms));
		}
	}

	class TweenProp
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		readonly string _name;
		readonly object _end;
		object _start;
		FieldInfo _field;
		PropertyInfo _property;
		Vector3[] _points;
		float[] _lengths;

		internal TweenProp(string name, object end) { _name = name; _end = end; }

		internal void Startup(object target)
		{
			for (System.Type t = target.GetType(); t != null && _field == null && _property == null; t = t.BaseType)
			{
				_field = t.GetField(_name, Flags);
				if (_field == null) _property = t.GetProperty(_name, Flags);
			}
			if (_field == null && _property == null)
			{
				Debug.LogWarning("HOTween: " + target.GetType().Name + " has no field or property " + _name);
				return;
			}
			_start = _field != null ? _field.GetValue(target) : _property.GetValue(target, null);
			PlugVector3Path path = _end as PlugVector3Path;
			if (path == null) return;
			List<Vector3> points = new List<Vector3>(path.path);
			if (points.Count == 0 || points[0] != (Vector3)_start) points.Insert(0, (Vector3)_start);
			_points = points.ToArray();
			_lengths = new float[_points.Length];
			for (int i = 1; i < _points.Length; i++) _lengths[i] = _lengths[i - 1] + Vector3.Distance(_points[i - 1], _points[i]);
		}

		internal void Apply(object target, float e)
		{
			if (_field == null && _property == null) return;
			object v;
			if (_points != null) v = PathPoint(Mathf.Clamp01(e));
			else if (_start is float) v = Lerp((float)_start, System.Convert.ToSingle(_end), e);
			else if (_start is int) v = (int)System.Math.Round(Lerp((int)_start, System.Convert.ToSingle(_end), e));
			else if (_start is Vector3) v = Vector3.LerpUnclamped((Vector3)_start, (Vector3)_end, e);
			else if (_start is Vector2) v = (Vector2)_start + ((Vector2)_end - (Vector2)_start) * e;
			else if (_start is Color)
			{
				Color a = (Color)_start, b = (Color)_end;
				v = new Color(Lerp(a.r, b.r, e), Lerp(a.g, b.g, e), Lerp(a.b, b.b, e), Lerp(a.a, b.a, e));
			}
			else v = e >= 1f ? _end : _start;
			if (_field != null) _field.SetValue(target, v);
			else _property.SetValue(target, v, null);
		}

		static float Lerp(float a, float b, float t) { return a + (b - a) * t; }

		Vector3 PathPoint(float t)
		{
			int last = _points.Length - 1;
			float d = t * _lengths[last];
			for (int i = 1; i <= last; i++)
			{
				if (d > _lengths[i] && i < last) continue;
				float seg = _lengths[i] - _lengths[i - 1];
				return Vector3.LerpUnclamped(_points[i - 1], _points[i], seg > 0f ? (d - _lengths[i - 1]) / seg : 1f);
			}
			return _points[last];
		}
	}
}

namespace Holoville.HOTween.Core
{
	public class TweenDelegate
	{
		public delegate void TweenCallback();
		public delegate void TweenCallbackWParms(TweenEvent callbackData);
	}
}

namespace Holoville.HOTween.Plugins
{
	public class PlugVector3Path
	{
		internal readonly Vector3[] path;

		/// <summary>
		/// pathType is ignored: this stub always joins the points with straight segments, whereas a
		/// Curved path in HOTween runs along a curve through them.
		/// </summary>
		public PlugVector3Path(Vector3[] path, PathType pathType)
		{
			this.path = path;
		}
	}
}

namespace Holoville.HOTween.Easing
{
	public static class EaseCurve
	{
		public static float Evaluate(EaseType ease, float t)
		{
			if (ease == EaseType.Linear || t <= 0f || t >= 1f) return Mathf.Clamp01(t);
			int kind = ((int)ease - 1) / 3, mode = ((int)ease - 1) % 3;
			if (mode == 0) return In(kind, t);
			if (mode == 1) return 1f - In(kind, 1f - t);
			return t < 0.5f ? In(kind, 2f * t) / 2f : 1f - In(kind, 2f - 2f * t) / 2f;
		}

		static float In(int kind, float t)
		{
			switch (kind)
			{
				case 0: return 1f - System.MathF.Cos(t * Mathf.PI / 2f);
				case 5: return System.MathF.Pow(2f, 10f * (t - 1f));
				case 6: return 1f - System.MathF.Sqrt(1f - t * t);
				case 7: return -System.MathF.Pow(2f, 10f * (t - 1f)) * System.MathF.Sin((t - 1.075f) * 2f * Mathf.PI / 0.3f);
				case 8: return t * t * (2.70158f * t - 1.70158f);
				default: return System.MathF.Pow(t, kind + 1);
			}
		}
	}
}
