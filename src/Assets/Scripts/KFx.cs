using UnityEngine;

/// <summary>
/// A particle effect: restarts when enabled or reset, and goes back to its spawn pool after lifeTime (0 = stays until stopped).
/// </summary>
public class KFx : MonoBehaviour
{
	public ParticleSystem particle;
	public float lifeTime;

	float _time;

	void OnEnable()
	{
		Reset();
	}

	public void Reset()
	{
		_time = lifeTime;
		if (particle)
		{
			particle.Play();
		}
	}

	void Update()
	{
		if (lifeTime > 0 && (_time -= Time.deltaTime) <= 0)
		{
			KSpawnPool.Despawn(gameObject);
		}
	}
}
