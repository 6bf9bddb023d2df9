// Stand-in for Unity's built-in components and assets: cameras, animators, audio, renderers (plain state, nothing drawn or heard).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f, orthographicSize = 5f;
		public int cullingMask = -1;
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (Camera c in Object.FindObjectsOfType<Camera>())
				{
					if (!c.enabled) continue;
					if (c.CompareTag("MainCamera")) return c;
					first = first ?? c;
				}
				return first;
			}
		}
		public Ray ScreenPointToRay(Vector3 p) { return new Ray(transform.position, transform.forward); }
		public Vector3 WorldToScreenPoint(Vector3 p) { Vector3 l = transform.InverseTransformPoint(p); return new Vector3(l.x + Screen.width / 2f, l.y + Screen.height / 2f, l.z); }
		public Vector3 ScreenToWorldPoint(Vector3 p) { return transform.TransformPoint(new Vector3(p.x - Screen.width / 2f, p.y - Screen.height / 2f, p.z)); }
	}


	public class Texture : Object { public int width, height; }
	public class Texture2D : Texture { }
	public class Material : Object
	{
		public Texture mainTexture;
		public Color color = Color.white;
		public int renderQueue = 2000;
		public Shader shader;
	}
	public class Shader : Object { public static Shader Find(string name) { return new Shader { name = name }; } }
	public class Mesh : Object { }

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material(), sharedMaterial;
		public Material[] materials = new Material[0];
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }

	public class AudioClip : Object { public float length; }
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop, mute, playOnAwake;
		public float volume = 1f, pitch = 1f;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
		public void PlayOneShot(AudioClip c) { }
	}
	public class AudioListener : Behaviour
	{
		public static bool pause;
		public static float volume = 1f;
	}

	public class RuntimeAnimatorController : Object { }
	public enum AnimatorCullingMode { AlwaysAnimate, CullUpdateTransforms, CullCompletely }
	public struct AnimatorStateInfo
	{
		public int nameHash, fullPathHash, shortNameHash;
		public float normalizedTime, length;
		public bool IsName(string n) { return Animator.StringToHash(n) == shortNameHash || Animator.StringToHash(n) == fullPathHash; }
	}

	// Keeps its state and parameters; with no controller asset nothing transitions by itself, a played state runs its normalized time.
	public class Animator : Behaviour
	{
		readonly Dictionary<int, float> _floats = new Dictionary<int, float>();
		readonly Dictionary<int, int> _ints = new Dictionary<int, int>();
		readonly Dictionary<int, bool> _bools = new Dictionary<int, bool>();
		AnimatorStateInfo _state;
		public float speed = 1f;
		public bool applyRootMotion;
		public AnimatorCullingMode cullingMode;
		public RuntimeAnimatorController runtimeAnimatorController;

		public static int StringToHash(string name)
		{
			unchecked
			{
				int h = (int)2166136261;
				foreach (char c in name) h = (h ^ c) * 16777619;
				return h;
			}
		}
		public void SetFloat(string n, float v) { _floats[StringToHash(n)] = v; }
		public void SetFloat(int id, float v) { _floats[id] = v; }
		public float GetFloat(string n) { return GetFloat(StringToHash(n)); }
		public float GetFloat(int id) { float v; return _floats.TryGetValue(id, out v) ? v : 0f; }
		public void SetInteger(string n, int v) { _ints[StringToHash(n)] = v; }
		public void SetInteger(int id, int v) { _ints[id] = v; }
		public int GetInteger(string n) { return GetInteger(StringToHash(n)); }
		public int GetInteger(int id) { int v; return _ints.TryGetValue(id, out v) ? v : 0; }
		public void SetBool(string n, bool v) { _bools[StringToHash(n)] = v; }
		public void SetBool(int id, bool v) { _bools[id] = v; }
		public bool GetBool(string n) { bool v; return _bools.TryGetValue(StringToHash(n), out v) && v; }
		public void SetTrigger(string n) { _bools[StringToHash(n)] = true; }
		public void Play(string state, int layer = -1, float normalizedTime = 0f) { Play(StringToHash(state), layer, normalizedTime); }
		public void Play(int hash, int layer = -1, float normalizedTime = 0f)
		{
			_state = new AnimatorStateInfo { nameHash = hash, shortNameHash = hash, fullPathHash = hash, normalizedTime = normalizedTime, length = 1f };
		}
		public void CrossFade(string state, float t) { Play(state); }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return _state; }
		void Update() { _state.normalizedTime += Time.deltaTime * speed / Math.Max(_state.length, 0.01f); }
	}

	public class AnimationState { public float speed = 1f, time, normalizedTime, length = 1f; public string name; }
	public class Animation : Behaviour
	{
		public AnimationClip clip;
		public bool isPlaying { get; private set; }
		public string current;
		public bool Play() { isPlaying = true; return true; }
		public bool Play(string name) { current = name; isPlaying = true; return true; }
		public void Stop() { isPlaying = false; }
		public bool IsPlaying(string name) { return isPlaying && current == name; }
		public AnimationState this[string name] { get { return new AnimationState { name = name }; } }
	}
	public class AnimationClip : Object { public float length; }

	public struct Particle { public Vector3 position; public float size; }
	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public int maxParticles = 1000;
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Clear() { }
		public void Emit(int count) { }
	}

	public static class Gizmos
	{
		public static Color color;
		public static void DrawWireSphere(Vector3 c, float r) { }
		public static void DrawLine(Vector3 a, Vector3 b) { }
	}
}
