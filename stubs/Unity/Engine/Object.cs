// Stand-in for Unity's engine core: Object, GameObject, Component, Behaviour, MonoBehaviour and their messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int _nextId;
		readonly int _id = ++_nextId;
		string _name;
		internal bool destroyed;

		public virtual string name { get { return _name; } set { _name = value; } }
		/// <summary>
		/// This gives "name (GameObject)" with the short type name, unlike Unity, which writes the
		/// full name, such as "name (UnityEngine.GameObject)".
		/// </summary>
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b) { return IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object u ? this == u : o == null && IsNull(this); }
		public override int GetHashCode() { return _id; }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (!IsNull(obj)) PlayerLoop.destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}
		public static void DestroyObject(Object obj) { Destroy(obj, 0f); }
		public static void DestroyImmediate(Object obj)
		{
			if (IsNull(obj)) return;
			if (obj is GameObject go) go.DestroyTree();
			else if (obj is Component c) c.DestroyComponent();
			else obj.destroyed = true;
		}
		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.keep = true;
		}

		public static Object Instantiate(Object original) { return Instantiate(original, null); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate(original, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object o = Instantiate(original, null);
			Transform t = o is GameObject g ? g.transform : (o as Component)?.transform;
			// Position and rotation are set only after the clone's Awake and OnEnable have run in
			// this stub, unlike Unity, where those messages already see them.
			if (t != null) { t.position = position; t.rotation = rotation; }
			return o;
		}
		internal static Object Instantiate(Object original, Transform parent)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				Object copy = (Object)original.MemberwiseClone();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			GameObject clone = Cloner.Clone(src, parent);
			clone.name = src.name + "(Clone)";
			clone.RefreshActive();
			if (original is Component comp) return clone.GetComponent(comp.GetType());
			return clone;
		}

		public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var list = new List<T>();
			foreach (GameObject root in Scene.roots.ToArray())
				foreach (GameObject go in root.Tree())
				{
					if (!go.activeInHierarchy) continue;
					if (go is T g) list.Add(g);
					list.AddRange(go.components.OfType<T>());
				}
			return list.ToArray();
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum Space { World, Self }

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool inScene = true, keep, activeState;
		bool _active = true;
		Transform _transform;

		public int layer;
		/// <summary>
		/// Any string is taken as a tag in this stub, unlike Unity, which throws when the tag is
		/// not defined.
		/// </summary>
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		public GameObject(string name, params Type[] comps) : this(name, true) { foreach (Type t in comps) AddComponent(t); }
		internal GameObject(string name, bool scene)
		{
			this.name = name;
			inScene = scene;
			_transform = new Transform();
			Attach(_transform);
			if (scene) { Scene.roots.Add(this); activeState = true; }
		}

		public Transform transform { get { return _transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return _active; } }
		public bool activeInHierarchy
		{
			get { return _active && !destroyed && (_transform.parent == null ? inScene : _transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (_active == value) return;
			_active = value;
			RefreshActive();
		}

		internal void Attach(Component c) { c.go = this; components.Add(c); }

		internal IEnumerable<GameObject> Tree()
		{
			yield return this;
			foreach (Transform c in _transform.children.ToArray())
				foreach (GameObject g in c.gameObject.Tree()) yield return g;
		}

		// Sends Awake/OnEnable/OnDisable to every object below this one whose active state changed.
		internal void RefreshActive()
		{
			bool now = activeInHierarchy;
			if (now != activeState)
			{
				activeState = now;
				foreach (Component c in components.ToArray())
				{
					if (!(c is Behaviour b) || c.destroyed) continue;
					if (now)
					{
						if (!b.awoken) { b.awoken = true; b.Send("Awake"); }
						if (b.enabled && !b.destroyed && activeState) { b.enabledState = true; b.Send("OnEnable"); }
					}
					else if (b.enabledState) { b.enabledState = false; b.Send("OnDisable"); }
				}
				if (!now) PlayerLoop.StopCoroutines(this);
			}
			foreach (Transform c in _transform.children.ToArray()) c.gameObject.RefreshActive();
		}

		internal void DestroyTree()
		{
			foreach (Transform c in _transform.children.ToArray()) c.gameObject.DestroyTree();
			foreach (Component c in components.ToArray())
				if (c is Behaviour b)
				{
					if (b.enabledState) { b.enabledState = false; b.Send("OnDisable"); }
					if (b.awoken) b.Send("OnDestroy");
				}
			PlayerLoop.StopCoroutines(this);
			foreach (Component c in components) c.destroyed = true;
			destroyed = true;
			activeState = false;
			if (_transform.parent != null) _transform.parent.children.Remove(_transform);
			Scene.roots.Remove(this);
		}

		public Component AddComponent(Type type)
		{
			Component c = Cloner.Create(type);
			Attach(c);
			if (c is Behaviour b && activeState)
			{
				b.awoken = true;
				b.Send("Awake");
				if (b.enabled && activeState) { b.enabledState = true; b.Send("OnEnable"); }
			}
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }
		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(c => !(c as Component).destroyed); }
		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return Tree().Where(g => includeInactive || g.activeInHierarchy || (!g.inScene && g.activeSelf)).SelectMany(g => g.components.OfType<T>()).ToArray();
		}

		public void SendMessage(string method, object value, SendMessageOptions options)
		{
			bool found = false;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour m && !m.destroyed) found |= m.Send(method, value);
			if (!found && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + method + " has no receiver on " + name);
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go != null ? go.name : base.name; } set { if (go != null) go.name = value; else base.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public bool CompareTag(string t) { return go.tag == t; }
		[Obsolete] public bool active { get { return go.activeSelf; } set { go.SetActive(value); } }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }

		/// <summary>
		/// Any component can be destroyed here, the Transform too, unlike Unity, which refuses to
		/// destroy a Transform and logs an error.
		/// </summary>
		internal virtual void DestroyComponent()
		{
			if (this is Behaviour b)
			{
				if (b.enabledState) { b.enabledState = false; b.Send("OnDisable"); }
				if (b.awoken) b.Send("OnDestroy");
			}
			destroyed = true;
			go.components.Remove(this);
		}
	}

	public class Behaviour : Component
	{
		bool _enabled = true;
		internal bool awoken, started, enabledState;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				if (go == null || !go.activeState) return;
				if (value && !enabledState)
				{
					if (!awoken) { awoken = true; Send("Awake"); }
					enabledState = true;
					Send("OnEnable");
				}
				else if (!value && enabledState) { enabledState = false; Send("OnDisable"); }
			}
		}

		static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();

		// Finds a message method by name on the object's class or its bases, private ones too, as Unity does.
		internal static MethodInfo FindMessage(Type type, string method)
		{
			string key = type.FullName + ":" + method;
			MethodInfo m;
			if (_methods.TryGetValue(key, out m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == method && x.GetParameters().Length <= 1 && !x.IsGenericMethod);
			_methods[key] = m;
			return m;
		}

		internal bool Send(string method, object arg = null)
		{
			MethodInfo m = FindMessage(GetType(), method);
			if (m == null) return false;
			object[] args = m.GetParameters().Length == 0 ? null : new[] { arg };
			object r;
			try { r = m.Invoke(this, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return true; }
			// Any message whose method returns IEnumerator runs as a coroutine in this stub, Awake
			// included, unlike Unity, where Awake cannot be a coroutine.
			if (r is IEnumerator routine && this is MonoBehaviour mb) mb.StartCoroutine(routine);
			return true;
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return PlayerLoop.Start(this, routine); }

		public void Invoke(string method, float time)
		{
			PlayerLoop.invokes.Add(new PlayerLoop.Invocation { owner = this, method = method, at = Time.time + time });
		}
		public void CancelInvoke(string method) { PlayerLoop.invokes.RemoveAll(i => i.owner == this && i.method == method); }
		public static void print(object message) { Debug.Log(message); }
	}

	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	/// <summary>
	/// The type is dropped and AddComponent never reads this attribute in this stub, unlike Unity,
	/// which adds the required component together with the one that asks for it.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public class RequireComponent : Attribute { public RequireComponent(Type t) { } }
}
