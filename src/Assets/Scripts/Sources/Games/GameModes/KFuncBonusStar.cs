/*
 * Each physics step counts down the coin and star bonus timers and the transform timer. It moves
 * each shot object forward while its timer runs and destroys it when the timer ends. The detecting
 * shot lives while either bonus is on. The transforming shot also swaps every star within
 * changeDistance of it for a pooled coin on every step. The durations and shot objects are public
 * fields set from outside; the start methods only raise the flags or set the change duration.
 */
using UnityEngine;

/// <summary>
/// The pet's bonus skills: while a bonus lasts, coins or stars near the shot detecting object count more, and stars near
/// the transforming shot become coins; each shot flies ahead and is removed when its bonus ends.
/// </summary>
public class KFuncBonusStar : MonoBehaviour
{
	#region Fields
	public static KFuncBonusStar Instance;

	public float comboValue_Coin = 2;
	public float comboValue_Star = 2;
	public float shootSpeed = 40;
	public float changeDistance = 20;
	public KItemCoin coinPrefab;
	[HideInInspector]
	public GameObject detectingObject;
	[HideInInspector]
	public GameObject detectTransformObject;
	[HideInInspector]
	public float bonusDuration_Coin;
	[HideInInspector]
	public float bonusDuration_Star;
	[HideInInspector]
	public bool isCoinBonusOn;
	[HideInInspector]
	public bool isStarBonusOn;

	float _changeDuration;
	#endregion

	void Awake()
	{
		Instance = this;
	}

	#region Bonus
	public void startCoinBonus()
	{
		isCoinBonusOn = true;
	}

	public void startStarBonus()
	{
		isStarBonusOn = true;
	}

	public void startObjectChanging(float duration)
	{
		_changeDuration = duration;
	}

	void FixedUpdate()
	{
		// The timer is only decremented while its flag is on, so a duration set before
		// startCoinBonus is not consumed. The flag drops once the timer reaches zero or below.
		if (isCoinBonusOn && (bonusDuration_Coin -= Time.deltaTime) <= 0)
		{
			isCoinBonusOn = false;
		}
		if (isStarBonusOn && (bonusDuration_Star -= Time.deltaTime) <= 0)
		{
			isStarBonusOn = false;
		}
		if (detectingObject != null)
		{
			// The detecting shot is kept as long as either bonus remains, not only the bonus that
			// launched it.
			if (isCoinBonusOn || isStarBonusOn)
			{
				Shoot(detectingObject.transform);
			}
			else
			{
				Destroy(detectingObject);
				detectingObject = null;
			}
		}
		if (detectTransformObject != null)
		{
			// The duration from startObjectChanging runs down here. For example, 3 s at a 0.02 s
			// step gives 150 steps of movement and star swapping.
			if ((_changeDuration -= Time.deltaTime) > 0)
			{
				Shoot(detectTransformObject.transform);
				ChangeStarsNear(detectTransformObject.transform.position);
			}
			else
			{
				Destroy(detectTransformObject);
				detectTransformObject = null;
			}
		}
	}

	void Shoot(Transform shot)
	{
		shot.position += shot.forward * shootSpeed * Time.deltaTime;
	}

	void ChangeStarsNear(Vector3 position)
	{
		// Searches the whole scene for stars on every step while the transforming shot is alive.
		foreach (KItemStar star in FindObjectsOfType<KItemStar>())
		{
			if ((star.transform.position - position).magnitude < changeDistance)
			{
				KSpawnPool.Spawn(coinPrefab, star.transform.position, star.transform.rotation);
				KSpawnPool.Despawn(star.gameObject);
			}
		}
	}
	#endregion
}
