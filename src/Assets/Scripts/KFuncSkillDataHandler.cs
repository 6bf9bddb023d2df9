using UnityEngine;

/// <summary>
/// The pet bonuses a run adds: to the player's max HP (a fraction), to bonus time (seconds) and to the experience (a fraction).
/// </summary>
public class KFuncSkillDataHandler : MonoBehaviour
{
	public static KFuncSkillDataHandler Instance;

	public float maxHpIncreaseWithPet;
	public float bonusTimeIncreaseOfPet;
	public float extraExpWithPet;

	void Awake()
	{
		Instance = this;
	}
}
