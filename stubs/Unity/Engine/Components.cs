// Stand-in for Unity's built-in components and assets: cameras, animators, audio, renderers (plain state, nothing drawn or heard).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		/// <summary>
		/// When no enabled camera has the MainCamera tag, this stub returns the first enabled
		/// camera it finds, unlike Unity, which returns null.
		/// </summary>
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
		public Vector3 WorldToScreenPoint(Vector3 p) { Vector3 l = transform.InverseTransformPoint(p); return new Vector3(l.x + Screen.width / 2f, l.y + Screen.height / 2f, l.z); }
		public Vector3 ScreenToWorldPoint(Vector3 p) { return transform.TransformPoint(new Vector3(p.x - Screen.width / 2f, p.y - Screen.height / 2f, p.z)); }
	}


	public class Texture : Object { public int width, height; }
	public class Texture2D : Texture { }
	public class Material : Object { }

	public class Renderer : Component
	{
		public Material material = new Material();
	}
	public class SkinnedMeshRenderer : Renderer { }

	public class AudioClip : Object { public float length; }
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// isPlaying stays true until Stop is called, even after a clip that does not loop would
		/// have ended, unlike Unity, where it turns false once the clip finishes.
		/// </summary>
		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
	}
	public class AudioListener : Behaviour
	{
		public static bool pause;
	}

	public class RuntimeAnimatorController : Object { }
	public enum AnimatorCullingMode { AlwaysAnimate, CullUpdateTransforms, CullCompletely }
	public struct AnimatorStateInfo
	{
		public int nameHash;
		public float normalizedTime, length;
	}

	// Keeps its state and parameters; with no controller asset nothing transitions by itself, a played state runs its normalized time.
	public class Animator : Behaviour
	{
		readonly Dictionary<int, float> _floats = new Dictionary<int, float>();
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
		public void SetFloat(int id, float v) { _floats[id] = v; }
		public float GetFloat(int id) { float v; return _floats.TryGetValue(id, out v) ? v : 0f; }
		/// <summary>
		/// The value is dropped and no integer parameter is kept, unlike Unity's Animator, which
		/// stores it.
		/// </summary>
		public void SetInteger(int id, int v) { }
		public void Play(int hash, int layer = -1, float normalizedTime = 0f)
		{
			_state = new AnimatorStateInfo { nameHash = hash, normalizedTime = normalizedTime, length = 1f };
		}
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return _state; }
		void Update() { _state.normalizedTime += Time.deltaTime * speed / Math.Max(_state.length, 0.01f); }
	}

	public class Animation : Behaviour
	{
		public bool Play(string name) { return true; }
	}
	public class AnimationClip : Object { public float length; }

	public struct Particle { public Vector3 position; public float size; }
	public class ParticleSystem : Component
	{
		public int maxParticles = 1000;
		public void Play() { }
		public void Stop() { }
		public void Emit(int count) { }
	}

	public static class Gizmos
	{
		public static Color color;
		public static void DrawWireSphere(Vector3 c, float r) { }
	}
}
