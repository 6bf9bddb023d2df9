/// <summary>The super box's values: one per effect a box can draw (KShopSuperBox.currIndex is the effect's number).</summary>
public class KPurchasingSuperBox : KPurchasingItem
{
	public enum superBoxEffectType
	{
		ScoreIncrease = 1,
		ScoreIncrease_Small,
		ExpIncrease,
		ExpIncrease_Small,
		CoinIncrease,
		CoinIncrease_Small,
		HitLossDecrease,
		HitLossDecrease_Small,
		HpLossDecrease,
		HpLossDecrease_Small
	}
}
