// Stand-in for Unity's runtime services: Application, Debug, Input (state set by the host), WWW, layers and physics raycasts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity runtime services outside the engine: input comes from fields the host writes,
	/// logs go to a text writer, requests go through HttpClient, and rays are hit-tested only
	/// against box colliders.
	/// </summary>
	public static class Application
	{
		public static string loadedLevelName = "";
		public static bool runInBackground;
		/// <summary>Save folder: the GAME_DATA_PATH setting, else a folder in the user's data directory.</summary>
		public static string persistentDataPath
		{
			get
			{
				string p = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
				if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "baba2");
				Directory.CreateDirectory(p);
				return p;
			}
		}
		public static void LoadLevel(string name) { PlayerLoop.RequestLevel(name); }
	}

	public static class Debug
	{
		public static TextWriter output = Console.Error;
		public static void Log(object m) { output.WriteLine(m); }
		public static void LogWarning(object m) { output.WriteLine("Warning: " + m); }
		public static void LogError(object m) { output.WriteLine("Error: " + m); }
		public static void LogException(Exception e) { output.WriteLine("Exception: " + e); }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch
	{
		public Vector2 position, deltaPosition;
		public TouchPhase phase;
	}

	/// <summary>Input state: the host sets it before a frame; button edges last one frame.</summary>
	public static class Input
	{
		public static readonly List<Touch> touchList = new List<Touch>();
		public static Vector3 mousePosition, acceleration = new Vector3(0, 0, -1);
		public static readonly bool[] mouseHeld = new bool[3], mouseDown = new bool[3], mouseUp = new bool[3];
		public static int touchCount { get { return touchList.Count; } }
		public static Touch GetTouch(int i) { return touchList[i]; }
		public static bool GetMouseButtonDown(int b) { return mouseDown[b]; }
		public static bool GetMouseButtonUp(int b) { return mouseUp[b]; }
		internal static void EndFrame()
		{
			Array.Clear(mouseDown, 0, 3);
			Array.Clear(mouseUp, 0, 3);
			touchList.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
			for (int i = 0; i < touchList.Count; i++) { Touch t = touchList[i]; t.phase = TouchPhase.Stationary; touchList[i] = t; }
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1280 by 720 unless code assigns them, where Unity reports the real window size.
		/// </summary>
		public static int width = 1280, height = 720;
	}

	/// <summary>A real HTTP POST request; honours the http_proxy setting.</summary>
	public class WWW : CustomYieldInstruction
	{
		readonly Task<string> _task;
		public WWW(string url, byte[] postData)
		{
			_task = Fetch(url, new ByteArrayContent(postData) { Headers = { { "Content-Type", "application/x-www-form-urlencoded" } } });
		}
		static readonly HttpClient _client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		static async Task<string> Fetch(string url, HttpContent body)
		{
			HttpResponseMessage r = await _client.PostAsync(url, body);
			string text = await r.Content.ReadAsStringAsync();
			if (!r.IsSuccessStatusCode) throw new HttpRequestException(((int)r.StatusCode) + " " + r.ReasonPhrase);
			return text;
		}
		public bool isDone { get { return _task.IsCompleted; } }
		public override bool keepWaiting { get { return !isDone; } }
		public string error { get { return !isDone || _task.Status == TaskStatus.RanToCompletion ? null : (_task.Exception?.InnerException?.Message ?? "canceled"); } }
		public string text { get { return isDone && error == null ? _task.Result : ""; } }
	}

	public struct LayerMask
	{
		static readonly List<string> _names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
		public int value;
		/// <summary>
		/// An unknown name is appended and gets a new index, where Unity returns -1.
		/// </summary>
		public static int NameToLayer(string name)
		{
			int i = _names.IndexOf(name);
			if (i < 0) { _names.Add(name); i = _names.Count - 1; }
			return i;
		}
		public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
	}

	public class Collider : Component
	{
		public bool enabled = true;
		/// <summary>
		/// Other collider types never report a hit here, while Unity tests every collider shape.
		/// </summary>
		internal virtual bool Raycast(Ray ray, float max, out RaycastHit hit) { hit = default(RaycastHit); return false; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		// The ray is taken into the box's local space, where the box is axis-aligned.
		internal override bool Raycast(Ray ray, float max, out RaycastHit hit)
		{
			hit = default(RaycastHit);
			Vector3 o = transform.InverseTransformPoint(ray.origin) - center, d = transform.InverseTransformPoint(ray.origin + ray.direction) - center - o;
			// With tmin starting at 0, an origin inside the box hits at distance 0 with normal
			// -direction; Unity ignores colliders containing the origin.
			float tmin = 0f, tmax = float.MaxValue;
			int axis = -1;
			float sign = 0;
			for (int i = 0; i < 3; i++)
			{
				float h = size[i] * 0.5f;
				if (Math.Abs(d[i]) < 1e-9f) { if (o[i] < -h || o[i] > h) return false; continue; }
				float t1 = (-h - o[i]) / d[i], t2 = (h - o[i]) / d[i];
				float s = -1;
				if (t1 > t2) { float t = t1; t1 = t2; t2 = t; s = 1; }
				if (t1 > tmin) { tmin = t1; axis = i; sign = s; }
				tmax = Math.Min(tmax, t2);
				if (tmin > tmax) return false;
			}
			Vector3 local = o + d * tmin + center;
			hit.point = transform.TransformPoint(local);
			hit.distance = Vector3.Distance(ray.origin, hit.point);
			if (hit.distance > max) return false;
			Vector3 n = Vector3.zero;
			if (axis >= 0) n[axis] = sign;
			hit.normal = axis >= 0 ? transform.TransformDirection(n).normalized : -ray.direction;
			return true;
		}
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			hit = default(RaycastHit);
			bool found = false;
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				RaycastHit h;
				if (!c.enabled || (layerMask & 1 << c.gameObject.layer) == 0 || !c.Raycast(ray, maxDistance, out h)) continue;
				if (!found || h.distance < hit.distance) { hit = h; found = true; }
			}
			return found;
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(new Ray(origin, direction), out hit, maxDistance, layerMask);
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit;
			return Raycast(new Ray(origin, direction), out hit, maxDistance, layerMask);
		}
	}
}
