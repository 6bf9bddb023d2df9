// Stand-in for third-party helpers with no K prefix: TransformUtils, RenderQueueModifier, ParticleSystemRotation and the HOTween path add-on (PathCamera, HOPath, HoTweenConfig).
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

public static class TransformUtils
{
	public static GameObject Instantiate(GameObject prefab, Transform parent)
	{
		GameObject go = Object.Instantiate(prefab);
		Attach(go.transform, prefab.transform, parent);
		return go;
	}

	public static T Instantiate<T>(T prefab, Transform parent) where T : Component
	{
		T c = Object.Instantiate<T>(prefab);
		Attach(c.transform, prefab.transform, parent);
		return c;
	}

	static void Attach(Transform t, Transform prefab, Transform parent)
	{
		t.parent = parent;
		t.localPosition = prefab.localPosition;
		t.localRotation = prefab.localRotation;
		t.localScale = prefab.localScale;
	}
}

public class RenderQueueModifier : MonoBehaviour
{
	public enum RenderType { FRONT, BACK }

	public UIWidget target;
	public RenderType type = RenderType.FRONT;
}

public class ParticleSystemRotation : MonoBehaviour
{
	public float minRotation, maxRotation;
}

namespace Holoville.HOTween.Path
{
	[System.Serializable]
	public class PathTweenConfig
	{
		public float durationTime = 1f, delay;
		public EaseType easeType = EaseType.Linear;
		public int loops = 1;
		public LoopType loopType;
	}

	public class PathCamera : MonoBehaviour
	{
		public PathTweenConfig camera = new PathTweenConfig(), target = new PathTweenConfig();
		public bool beginCamera, beginTarget, animationTarget;
	}

	public class HOPath : MonoBehaviour
	{
		public PlugVector3Path MakePlugVector3Path()
		{
			Vector3[] points = new Vector3[transform.childCount];
			for (int i = 0; i < points.Length; i++) points[i] = transform.GetChild(i).position;
			return new PlugVector3Path(points, PathType.Linear);
		}
	}

	public static class HoTweenConfig
	{
		public static TweenParms GetTweenParms(PathTweenConfig config)
		{
			return new TweenParms().Ease(config.easeType).Delay(config.delay).Loops(config.loops, config.loopType);
		}
	}
}
