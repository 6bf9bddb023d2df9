/*
 * Moves the run's camera after each frame's movement: target position plus the current state's
 * offset, turned by the target's rotation. The height is kept at or above groundY plus that
 * offset. ChangeState picks a named CameraConfig from configs. The next LateUpdate then either
 * snaps to it or eases towards it. SetPause freezes the camera, and the Blink methods play clips
 * from the child Animation.
 */
using UnityEngine;

/// <summary>
/// The run's camera: follows its target by the offsets of the current state, not below groundY once a trigger sets it, and plays its animations.
/// </summary>
public class KGameCamera : MonoBehaviour
{
	#region Fields
	public static KGameCamera Instance;

	[System.Serializable]
	public class CameraConfig
	{
		public string stateName;
		public Vector3 offset;
		public Vector3 lookOffset;
		public float smooth = 5;
	}

	public CameraConfig[] configs;
	[HideInInspector]
	public CameraConfig curCameraConfig;
	[HideInInspector]
	public Transform target;
	[HideInInspector]
	public float groundY = float.MinValue;

	Animation _animation;
	bool _pause;
	bool _immediately;
	#endregion

	#region Lifecycle
	void Awake()
	{
		Instance = this;
		_animation = GetComponentInChildren<Animation>();
	}

	void Start()
	{
		if (target == null)
		{
			// Falls back to the player when nothing set a target before Start.
			target = KPlayer.Instance.transform;
		}
	}

	void LateUpdate()
	{
		if (_pause || curCameraConfig == null || target == null)
		{
			return;
		}
		Vector3 pos = target.position + target.rotation * curCameraConfig.offset;
		// With groundY 0, offset.y 3 and a target fallen to y −5, pos.y would be −2 and is raised
		// to 3; groundY's default of float.MinValue leaves it unbounded.
		pos.y = Mathf.Max(pos.y, groundY + curCameraConfig.offset.y);
		if (_immediately)
		{
			transform.position = pos;
			_immediately = false;
		}
		else
		{
			// The lerp factor is smooth × deltaTime: smooth 5 at 0.02 s moves 10% of the remaining
			// gap each frame.
			transform.position = Vector3.Lerp(transform.position, pos, curCameraConfig.smooth * Time.deltaTime);
		}
		transform.LookAt(target.position + target.rotation * curCameraConfig.lookOffset);
	}
	#endregion

	#region States
	public void ChangeState(string state, bool immediately = false, bool force = false, bool playAnimation = false)
	{
		// Asking for the current state again does nothing unless force is set.
		if (!force && curCameraConfig != null && curCameraConfig.stateName == state)
		{
			return;
		}
		CameraConfig config = System.Array.Find(configs, c => c.stateName == state);
		if (config == null)
		{
			Debug.LogWarning("KGameCamera: no state " + state);
			return;
		}
		curCameraConfig = config;
		_immediately = immediately;
		if (playAnimation)
		{
			PlayAnim(state);
		}
	}

	public void ChangeLastState(string state, string lastState, bool immediately = false, bool force = false, bool playAnimation = false)
	{
		// Switches only when the current state's name contains lastState, or when lastState is
		// empty.
		if (lastState == string.Empty || curCameraConfig.stateName.Contains(lastState))
		{
			ChangeState(state, immediately, force, playAnimation);
		}
	}

	public void SetPause(bool pause)
	{
		_pause = pause;
	}
	#endregion

	#region Animations
	public void PlayAnim(string name)
	{
		_animation.Play(name);
	}

	public void Blink()
	{
		PlayAnim("Blink");
	}

	public void BlinkToBonusTime()
	{
		PlayAnim("BlinkToBonusTime");
		// The next LateUpdate snaps the camera to its position instead of easing.
		_immediately = true;
	}

	public void BlinkToGold()
	{
		PlayAnim("BlinkToGold");
		_immediately = true;
	}
	#endregion
}
