// Stand-in for Unity's player loop: frames, time, coroutines, Invoke, deferred Destroy and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Scene
	{
		internal static readonly List<GameObject> roots = new List<GameObject>();
		public static GameObject[] rootObjects { get { return roots.ToArray(); } }
	}

	public class YieldInstruction { }
	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitFor;
		internal float until;
		internal bool done;

		// Runs the routine until its next yield; returns false when it has finished.
		internal bool Step()
		{
			while (stack.Count > 0 && !done)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); done = true; break; }
				if (!more) { stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { stack.Push(nested); continue; }
				waitFor = y;
				if (y is WaitForSeconds w) until = Time.time + w.seconds;
				return true;
			}
			done = true;
			return false;
		}

		internal bool Ready()
		{
			switch (waitFor)
			{
				case WaitForSeconds _: return Time.time >= until - 1e-4f;
				case Coroutine c: return c.done;
				case WWW w: return w.isDone;
				case CustomYieldInstruction c: return !c.keepWaiting;
				default: return true;
			}
		}
	}

	public static class PlayerLoop
	{
		internal class Invocation { public MonoBehaviour owner; public string method; public float at; }

		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, Action> _builders = new Dictionary<string, Action>();
		static string _pendingLevel;
		static float _fixedTime;

		/// <summary>Tween libraries step here once a frame, after Update and coroutines.</summary>
		public static event Action tweens;
		public static float frameTime = 0.02f;

		/// <summary>The host registers a builder that creates the root objects of a scene.</summary>
		public static void RegisterScene(string name, Action builder) { _builders[name] = builder; }

		internal static void RequestLevel(string name) { _pendingLevel = name; }

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine { owner = owner };
			if (routine == null) { c.done = true; return c; }
			c.stack.Push(routine);
			if (c.Step()) coroutines.Add(c);
			return c;
		}

		internal static void StopCoroutines(GameObject go)
		{
			foreach (Coroutine c in coroutines) if (c.owner.go == go) c.done = true;
		}

		static IEnumerable<Behaviour> Active()
		{
			return Scene.roots.ToArray().SelectMany(r => r.Tree()).Where(g => g.activeState)
				.SelectMany(g => g.components.ToArray()).OfType<Behaviour>().ToList();
		}

		static void Call(string message)
		{
			foreach (Behaviour b in Active())
			{
				if (!b.enabledState || b.destroyed || !b.go.activeState) continue;
				if (!b.started) { b.started = true; b.Send("Start"); }
				b.Send(message);
			}
		}

		/// <summary>Runs one frame of the game: Start, FixedUpdate, Update, Invoke, coroutines, tweens, LateUpdate, Destroy, level load.</summary>
		public static void RunFrame() { RunFrame(frameTime); }
		public static void RunFrame(float dt)
		{
			Time.Advance(dt);
			foreach (Behaviour b in Active())
				if (!b.started && b.enabledState && !b.destroyed) { b.started = true; b.Send("Start"); }
			_fixedTime += Time.deltaTime;
			float frameDelta = Time.deltaTime;
			while (Time.fixedDeltaTime > 0 && _fixedTime >= Time.fixedDeltaTime - 1e-6f)
			{
				_fixedTime -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				Call("FixedUpdate");
			}
			Time.deltaTime = frameDelta;
			Call("Update");
			foreach (Invocation i in invokes.ToArray())
			{
				if (Time.time < i.at || !invokes.Contains(i)) continue;
				invokes.Remove(i);
				if (i.owner) i.owner.Send(i.method);
			}
			foreach (Coroutine c in coroutines.ToArray())
				if (!c.done && c.owner && c.Ready()) c.Step();
			coroutines.RemoveAll(c => c.done || !c.owner);
			tweens?.Invoke();
			Call("LateUpdate");
			foreach (var d in destroyQueue.ToArray())
				if (d.Value <= Time.time) { destroyQueue.Remove(d); Object.DestroyImmediate(d.Key); }
			Input.EndFrame();
			if (_pendingLevel != null) LoadPending();
		}

		static void LoadPending()
		{
			string level = _pendingLevel;
			_pendingLevel = null;
			foreach (GameObject g in Scene.roots.ToArray()) if (!g.keep) Object.DestroyImmediate(g);
			Application.loadedLevelName = level;
			Action build;
			if (_builders.TryGetValue(level, out build)) build();
			else Debug.LogError("Scene '" + level + "' couldn't be loaded: no builder is registered.");
		}

		/// <summary>Loads a scene at once (the host's start and tests).</summary>
		public static void LoadLevelNow(string name) { _pendingLevel = name; LoadPending(); }

		/// <summary>Clears the whole scene and the clock (tests).</summary>
		public static void Reset()
		{
			foreach (GameObject g in Scene.roots.ToArray()) Object.DestroyImmediate(g);
			coroutines.Clear(); invokes.Clear(); destroyQueue.Clear();
			_pendingLevel = null; _fixedTime = 0;
			Time.timeScale = 1f;
		}
	}

	public static class Time
	{
		public static float time, deltaTime, unscaledDeltaTime, realtimeSinceStartup;
		public static float timeScale = 1f, fixedDeltaTime = 0.02f;
		internal static void Advance(float dt)
		{
			unscaledDeltaTime = dt;
			// realtimeSinceStartup moves only here, by the dt given to RunFrame, and stands still
			// within a frame, unlike Unity, where it reads the real clock at every call and keeps
			// running while a frame is processed.
			realtimeSinceStartup += dt;
			// deltaTime is dt scaled with no upper limit, unlike Unity, which caps it at
			// Time.maximumDeltaTime after a long frame.
			deltaTime = dt * timeScale;
			time += deltaTime;
		}
	}
}
