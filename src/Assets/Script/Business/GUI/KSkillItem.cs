/// <summary>The skills of the characters (one each, released from the HUD) and of the pets (a bond with a character, and one of their own).</summary>
public class KSkillItem {
	public enum playerSkillType {
		None,
		MagenetWhenRecover,
		Skateboard,
		SecondLife,
		ReleaseBlackDog,
		AddCoin,
		SummonCar,
		GuardianBasketBall,
		SpeedupAndSpring,
		DevilRocket,
		SpeedupPackage,
		FreezeObstacle,
		Telesport,
		CrazyShoot
	}

	public enum petSkillType {
		IncreaseCoinAcquire,
		IncreaseScore,
		IncreaseBonusTime,
		IncreaseSpeedUpDuration,
		DecreaseHarmness,
		SpeedUp,
		BiggerAndSpeedUp,
		BonusCharacterFiller_Random,
		BonusCharacterFiller_Effective,
		BonusStar,
		TransformStarToCoin,
		RevivePlayer,
		MagnetEffect,
		ClearObstacle,
		BonusCoin,
		RandomSkill
	}
}
