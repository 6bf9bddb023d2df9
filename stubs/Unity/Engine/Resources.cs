// Stand-in for Unity's Resources and prefab instantiation: prefabs are text files (see README, "Prefab format"); other assets are blank placeholders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public static class Resources
	{
		static string _root;
		static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();

		/// <summary>The Resources folder: the GAME_RESOURCES setting, else src/Assets/Resources above the working or program folder.</summary>
		public static string root
		{
			get
			{
				if (_root != null) return _root;
				_root = Environment.GetEnvironmentVariable("GAME_RESOURCES") ?? FindAbove("src/Assets/Resources");
				return _root;
			}
			set { _root = value; _cache.Clear(); }
		}

		/// <summary>The first file or folder at `relative` above the working or program folder (or the extra starts), else null.</summary>
		internal static string FindAbove(string relative, params string[] starts)
		{
			foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory }.Concat(starts))
				for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
				{
					string p = Path.Combine(d.FullName, relative);
					if (File.Exists(p) || Directory.Exists(p)) return p;
				}
			return null;
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type type)
		{
			string file = Find(path);
			if (file == null) return null;
			Object asset = LoadFile(file, type);
			if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
			return asset;
		}

		public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
		public static Object[] LoadAll(string path, Type type)
		{
			string dir = Path.Combine(root, path);
			// A path naming a single file rather than a folder gives an empty array here, unlike
			// Unity, which returns the assets in that file.
			if (!Directory.Exists(dir)) return new Object[0];
			return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal)
				.Select(f => Load(Path.Combine(path, Path.GetFileNameWithoutExtension(f)), type)).Where(o => o != null && type.IsInstanceOfType(o)).ToArray();
		}

		static string Find(string path)
		{
			string full = Path.Combine(root, path);
			string dir = Path.GetDirectoryName(full), name = Path.GetFileName(full);
			if (!Directory.Exists(dir)) return null;
			string[] files = Directory.GetFiles(dir, name + ".*");
			// A .prefab file wins over any other file with the same name whatever type was asked
			// for, so Load<Texture2D>("x") with x.prefab and x.png beside it yields null after the
			// cast, unlike Unity, which picks the asset of the requested type.
			return files.FirstOrDefault(f => f.EndsWith(".prefab")) ?? files.FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name);
		}

		// The asset type a blank placeholder stands for, by its extension, when the caller asks for none.
		static Type BlankType(string ext)
		{
			switch (ext)
			{
				case ".ogg": case ".wav": case ".mp3": return typeof(AudioClip);
				case ".mat": return typeof(Material);
				case ".controller": return typeof(RuntimeAnimatorController);
				case ".anim": return typeof(AnimationClip);
				default: return typeof(Texture2D);
			}
		}

		static Object LoadFile(string file, Type type)
		{
			string key = file + "|" + (file.EndsWith(".prefab") ? "" : type.FullName);
			Object o;
			if (_cache.TryGetValue(key, out o) && o) return o;
			string name = Path.GetFileNameWithoutExtension(file);
			if (file.EndsWith(".prefab")) o = Prefab.Parse(name, File.ReadAllLines(file));
			else if (file.EndsWith(".txt") || file.EndsWith(".json") || file.EndsWith(".bytes") || type == typeof(TextAsset)) o = new TextAsset(File.ReadAllText(file));
			else o = (Object)Activator.CreateInstance(type == typeof(Object) || type.IsAbstract ? BlankType(Path.GetExtension(file)) : type);
			o.name = name;
			_cache[key] = o;
			return o;
		}
	}

	public class TextAsset : Object
	{
		public readonly string text;
		public TextAsset(string text) { this.text = text; }
	}

	// Reads the prefab text format into a GameObject tree kept out of the scene.
	static class Prefab
	{
		static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();
		static readonly Regex _token = new Regex("\"(?:[^\"\\\\]|\\\\.)*\"|\\|[^\\s]*|[^\\s=|]+=(?:\"(?:[^\"\\\\]|\\\\.)*\"|[^\\s|]*)|[^\\s|]+");

		internal static Type FindType(string name)
		{
			Type t;
			if (_types.TryGetValue(name, out t)) return t;
			t = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name, false)).FirstOrDefault(x => x != null)
				?? AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); } })
					.FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x));
			if (t == null) throw new Exception("Prefab: unknown component " + name);
			_types[name] = t;
			return t;
		}

		internal static GameObject Parse(string file, string[] lines)
		{
			var stack = new List<KeyValuePair<int, GameObject>>();
			var refs = new List<Action<GameObject>>();
			GameObject root = null;
			foreach (string raw in lines)
			{
				if (raw.Trim().Length == 0 || raw.TrimStart().StartsWith("#")) continue;
				int indent = raw.Length - raw.TrimStart().Length;
				var tokens = _token.Matches(raw.Trim()).Cast<Match>().Select(m => m.Value).ToList();
				string name = Unquote(tokens[0]);
				bool active = !name.StartsWith("-");
				if (!active) name = name.Substring(1);
				while (stack.Count > 0 && stack[stack.Count - 1].Key >= indent) stack.RemoveAt(stack.Count - 1);
				var go = new GameObject(name, false);
				if (!active) go.SetActive(false);
				if (stack.Count == 0) { if (root != null) throw new Exception("Prefab " + file + ": more than one root"); root = go; }
				else go.transform.SetParent(stack[stack.Count - 1].Value.transform, false);
				stack.Add(new KeyValuePair<int, GameObject>(indent, go));
				object target = go;
				foreach (string tok in tokens.Skip(1))
				{
					if (tok.StartsWith("|"))
					{
						string type = tok.Substring(1);
						target = type == "GameObject" ? (object)go : type == "Transform" ? go.transform : go.GetComponent(FindType(type)) ?? AttachNew(go, FindType(type));
						continue;
					}
					int eq = tok.IndexOf('=');
					if (eq < 0) throw new Exception("Prefab " + file + ": expected field=value in '" + raw.Trim() + "'");
					string path = tok.Substring(0, eq), value = Unquote(tok.Substring(eq + 1));
					object owner = target;
					if (value.StartsWith("@")) refs.Add(r => Set(owner, path, value, r));
					else Set(owner, path, value, null);
				}
			}
			foreach (var r in refs) r(root);
			return root;
		}

		static Component AttachNew(GameObject go, Type type)
		{
			var c = Cloner.Create(type);
			go.Attach(c);
			return c;
		}

		static string Unquote(string s)
		{
			return s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"' ? Regex.Unescape(s.Substring(1, s.Length - 2)) : s;
		}

		// Sets a field or property, following a path such as items[2].count, creating arrays and objects on the way.
		static void Set(object owner, string path, string value, GameObject root)
		{
			string[] parts = path.Split('.');
			for (int i = 0; i < parts.Length; i++)
			{
				Match m = Regex.Match(parts[i], @"^(\w+)(?:\[(\d+)\])?$");
				string member = m.Groups[1].Value;
				int index = m.Groups[2].Success ? int.Parse(m.Groups[2].Value) : -1;
				Type type = MemberType(owner, member);
				bool last = i == parts.Length - 1;
				if (index < 0)
				{
					if (last) { SetMember(owner, member, Convert(type, value, root)); return; }
					object child = GetMember(owner, member);
					if (child == null) { child = Activator.CreateInstance(type); SetMember(owner, member, child); }
					owner = child;
					continue;
				}
				Type elem = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				IList list = (IList)GetMember(owner, member);
				if (list == null || list.Count <= index)
				{
					IList grown = type.IsArray ? Array.CreateInstance(elem, index + 1) : (IList)Activator.CreateInstance(type);
					if (list != null) for (int k = 0; k < list.Count; k++) if (type.IsArray) grown[k] = list[k]; else grown.Add(list[k]);
					if (!type.IsArray) while (grown.Count <= index) grown.Add(elem.IsValueType ? Activator.CreateInstance(elem) : null);
					SetMember(owner, member, grown);
					list = grown;
				}
				if (last) { list[index] = Convert(elem, value, root); return; }
				if (list[index] == null) list[index] = Activator.CreateInstance(elem);
				owner = list[index];
			}
		}

		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
		static FieldInfo Field(Type t, string n) { for (; t != null; t = t.BaseType) { FieldInfo f = t.GetField(n, Flags | BindingFlags.DeclaredOnly); if (f != null) return f; } return null; }
		static Type MemberType(object o, string n)
		{
			FieldInfo f = Field(o.GetType(), n);
			if (f != null) return f.FieldType;
			PropertyInfo p = o.GetType().GetProperty(n, Flags);
			if (p == null) throw new Exception("Prefab: " + o.GetType().Name + " has no member " + n);
			return p.PropertyType;
		}
		static object GetMember(object o, string n) { FieldInfo f = Field(o.GetType(), n); return f != null ? f.GetValue(o) : o.GetType().GetProperty(n, Flags).GetValue(o); }
		static void SetMember(object o, string n, object v)
		{
			FieldInfo f = Field(o.GetType(), n);
			if (f != null) f.SetValue(o, v); else o.GetType().GetProperty(n, Flags).SetValue(o, v);
		}

		static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

		internal static object Convert(Type type, string v, GameObject root)
		{
			if (v.StartsWith("@"))
			{
				Transform t = v == "@." ? root.transform : root.transform.Find(v.Substring(1));
				if (t == null) throw new Exception("Prefab " + root.name + ": no object at " + v);
				return type == typeof(GameObject) ? (object)t.gameObject : type == typeof(Transform) ? t : t.gameObject.GetComponent(type);
			}
			if (v.StartsWith("$")) return Resources.Load(v.Substring(1), type);
			if (type == typeof(string)) return v;
			if (type == typeof(int)) return char.IsLetter(v[0]) ? LayerMask.NameToLayer(v) : int.Parse(v, CultureInfo.InvariantCulture);
			if (type == typeof(long)) return long.Parse(v, CultureInfo.InvariantCulture);
			if (type == typeof(float)) return F(v);
			if (type == typeof(double)) return double.Parse(v, CultureInfo.InvariantCulture);
			if (type == typeof(bool)) return bool.Parse(v);
			if (type.IsEnum) return Enum.Parse(type, v);
			float[] n = v.Split(',').Select(F).ToArray();
			if (type == typeof(Vector3)) return new Vector3(n[0], n[1], n.Length > 2 ? n[2] : 0);
			if (type == typeof(Vector2)) return new Vector2(n[0], n[1]);
			if (type == typeof(Color)) return new Color(n[0], n[1], n[2], n.Length > 3 ? n[3] : 1f);
			if (type == typeof(Quaternion)) return Quaternion.Euler(n[0], n[1], n[2]);
			throw new Exception("Prefab: can't read a " + type.Name + " from '" + v + "'");
		}
	}

	// Copies a GameObject tree as Unity's Instantiate does: fresh components with their serialized fields, references inside the tree remapped.
	static class Cloner
	{
		internal static GameObject Clone(GameObject src, Transform parent)
		{
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			// The copy keeps the source's name, unlike Unity's Instantiate, which adds "(Clone)"
			// to the name of the top object.
			GameObject clone = Copy(src, null, map);
			foreach (var pair in map.ToArray())
				if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map);
			if (parent != null) clone.transform.SetParent(parent, false);
			else { clone.inScene = true; Scene.roots.Add(clone); }
			return clone;
		}

		static GameObject Copy(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			var go = new GameObject(src.name, false);
			go.layer = src.layer;
			go.tag = src.tag;
			if (!src.activeSelf) go.SetActive(false);
			map[src] = go;
			map[src.transform] = go.transform;
			if (parent != null) go.transform.SetParent(parent, false);
			Transform t = go.transform, s = src.transform;
			t.localPosition = s.localPosition;
			t.localRotation = s.localRotation;
			t.localScale = s.localScale;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				var n = Create(c.GetType());
				go.Attach(n);
				if (c is Behaviour b) ((Behaviour)n).enabled = b.enabled;
				map[c] = n;
			}
			foreach (Transform child in s.children) Copy(child.gameObject, go.transform, map);
			return go;
		}

		// A new component as Unity's serializer makes it: serialized fields of serializable classes, arrays and lists are never null.
		internal static Component Create(Type type)
		{
			var c = (Component)Activator.CreateInstance(type);
			for (Type t = type; t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					Type ft = f.FieldType;
					if (!Serialized(f) || f.GetValue(c) != null || typeof(Object).IsAssignableFrom(ft) || ft == typeof(string)) continue;
					if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(ft));
					else if (ft.IsClass && ft.IsDefined(typeof(SerializableAttribute), false) && ft.GetConstructor(Type.EmptyTypes) != null) f.SetValue(c, Activator.CreateInstance(ft));
				}
			return c;
		}

		static bool Serialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (Serialized(f) || (t.Assembly == typeof(Object).Assembly && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false))) f.SetValue(dst, Value(f.GetValue(src), map));
		}

		static object Value(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			object m;
			if (map.TryGetValue(v, out m)) return m;
			// Delegates held in serialized fields are carried over by reference, unlike Unity,
			// which does not serialize delegate fields and leaves the copy's field as its
			// constructor set it.
			if (v is Object || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum || v is Delegate) return v;
			if (v is Array a)
			{
				Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(Value(a.GetValue(i), map), i);
				return copy;
			}
			if (v is IList l && v.GetType().IsGenericType)
			{
				var copy = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in l) copy.Add(Value(e, map));
				return copy;
			}
			// A [Serializable] struct fails this test and is returned as is, so references it
			// holds to objects inside the tree still point at the source tree, unlike Unity, which
			// remaps them as it does for classes.
			if (v.GetType().IsDefined(typeof(SerializableAttribute), false) && !v.GetType().IsValueType && v.GetType().GetConstructor(Type.EmptyTypes) != null)
			{
				object copy = Activator.CreateInstance(v.GetType());
				CopyFields(v, copy, map);
				return copy;
			}
			// Any other object, such as a Dictionary in a public field, ends up shared by the
			// source and the copy, unlike Unity, which does not serialize such fields and leaves
			// the copy's field as its constructor set it.
			return v;
		}
	}
}
