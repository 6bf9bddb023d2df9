using UnityEngine;

/// <summary>A character's values: speed and HP losses, its skill, and per level max HP, coin and score bonus and the skill's two values.</summary>
public class KCharacterPropertyItem : KPurchasingItem
{
	public float playerSpeed;
	public float hpLossPerSecond;
	public float hpRecoverPerSecond;
	public float initDurationOfCheckPoint;
	public float init_hpHitLossRatio;
	public float hpHitLossRatio;
	public int multipleJump = 1;
	public KSkillItem.playerSkillType skillType;
	public KFx skillKfx;

	public float maxHP
	{
		get { return PropValueOfLevel ("maxHP", currentItemLevel); }
	}

	public KSkillItem.playerSkillType GetPlayerSkillType ()
	{
		return skillType;
	}

	public KFx GetSkillKfx ()
	{
		return skillKfx;
	}

	// the skill's cooling time (SecondLife: the HP given back)
	public float GetPlayerMajorSkillValue ()
	{
		return GetPlayerMajorSkillValueOfLevel (currentItemLevel);
	}

	// the skill's duration (SecondLife: how many times)
	public float GetPlayerMajorSkillValue2 ()
	{
		return GetPlayerMajorSkillValue2OfLevel (currentItemLevel);
	}

	public float GetPlayerMajorSkillValueOfLevel (int level)
	{
		return PropValueOfLevel ("skill", level);
	}

	public float GetPlayerMajorSkillValue2OfLevel (int level)
	{
		return PropValueOfLevel ("skill2", level);
	}

	public void UnlockMultiJump (int jumps)
	{
		multipleJump = jumps;
	}

	public void SetHitLoss (float hitLoss)
	{
		hpHitLossRatio = hitLoss;
		KIGameMode.Instance.UpdatePlayerHitLossRatio ();
	}
}
