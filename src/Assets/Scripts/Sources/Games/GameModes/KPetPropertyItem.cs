/// <summary>A pet's values: its bond with a character and its own skill, each valued per level.</summary>
public class KPetPropertyItem : KPurchasingItem
{
	[System.Serializable]
	public class PetRelationshipSkill
	{
		// a character's name, or "All_Player"
		public string effectedPlayerName = string.Empty;
		public KSkillItem.petSkillType skillType;
	}

	public PetRelationshipSkill petRelationshipSkill = new PetRelationshipSkill();
	public KSkillItem.petSkillType selfSkillType;

	public float hpHitLossRatioDecrease
	{
		// Only a DecreaseHarmness relationship skill yields a value here; any other skill type
		// gives 0.
		get { return petRelationshipSkill.skillType == KSkillItem.petSkillType.DecreaseHarmness ? AcquireRelationshipSkillValue() : 0; }
	}

	public float AcquireRelationshipSkillValue()
	{
		// Looked up under "relation" for the item's current level, so it changes as the pet levels
		// up.
		return PropValueOfLevel("relation", currentItemLevel);
	}

	// the skill's cooling time (RevivePlayer: how many times)
	public float AcquireSelfSkillValue()
	{
		return PropValueOfLevel("self", currentItemLevel);
	}

	// the skill's duration (RevivePlayer: the part of the HP given back)
	public float AcquireSelfSkillValue2()
	{
		return PropValueOfLevel("self2", currentItemLevel);
	}
}
