using UnityEngine;
using System;

/// <summary>
/// A point on the track that asks for a camera state when the player reaches it (once each time it is enabled).
/// </summary>
public class KTriggerCamera : MonoBehaviour
{
	public static event Action<KTriggerCamera> ChangeCameraEvent;

	public string cameraState;
	public int randomCount;
	public float radius = 4f;

	bool _triggered;

	void OnEnable()
	{
		_triggered = false;
	}

	void FixedUpdate()
	{
		KPlayer player = KPlayer.Instance;
		if (player && !_triggered && (player.PlayerPosition - transform.position).magnitude < radius + player.radius)
		{
			_triggered = true;
			if (ChangeCameraEvent != null)
			{
				ChangeCameraEvent(this);
			}
		}
	}
}
