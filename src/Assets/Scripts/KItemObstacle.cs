using UnityEngine;
using System;

/// <summary>
/// An obstacle on the track: moves forward while obstacles may move, tells the game mode when the player runs into it,
/// and breaks (OnHit) or is knocked away (Flyaway) as the game mode decides.
/// </summary>
public class KItemObstacle : KItem
{
	#region Fields
	public enum ObstacleType
	{
		Normal,
		Dead_Unlimited,
		Dead_Wall,
		Dead_MovingCar,
		Dead_Hole,
		Camera,
	}

	public static event Action<KItemObstacle> HitEvent;
	public static bool isMoveAble;

	public ObstacleType obstacleType;
	public float radius = 1f;
	public float moveSpeed;
	public float flyTime = 1f;

	bool _isHit;
	float _flyTime;
	Vector3 _flyVelocity;
	#endregion

	void OnEnable()
	{
		_isHit = false;
		_flyTime = 0;
	}

	void FixedUpdate()
	{
		if (_flyTime > 0)
		{
			transform.position += _flyVelocity * Time.deltaTime;
			if ((_flyTime -= Time.deltaTime) <= 0)
			{
				gameObject.SetActive(false);
			}
			return;
		}
		if (isMoveAble && moveSpeed > 0)
		{
			transform.position += transform.forward * moveSpeed * Time.deltaTime;
		}
		KPlayer player = KPlayer.Instance;
		if (player && !_isHit && (player.PlayerPosition - transform.position).magnitude < radius + player.radius)
		{
			_isHit = true;
			if (HitEvent != null)
			{
				HitEvent(this);
			}
		}
	}

	#region Hit
	public void OnHit()
	{
		gameObject.SetActive(false);
	}

	public void Flyaway(float speed)
	{
		_flyVelocity = (KPlayer.Instance._transform.forward + Vector3.up) * speed;
		_flyTime = flyTime;
	}
	#endregion
}
