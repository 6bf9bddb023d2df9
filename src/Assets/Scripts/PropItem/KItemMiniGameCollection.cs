/*
 * Mini-game collectable that, after the shared collection, adds score, life and coins, each only
 * when its configured amount is above 0.
 */
using UnityEngine;

public class KItemMiniGameCollection : KItemCollectable {
	
	public float hpAdd = 0;
	public int scoreAdd = 0;
	public int CoinAdd = 0;
	public bool isGold = true;
	public override void Collected()
	{
			
		base.Collected();
		if(scoreAdd>0){
			KGameManager.Instance.AddScore(scoreAdd,1f);
		}
		if(hpAdd>0){
			KGameManager.Instance.kIGameMode.AddLife(hpAdd, true);	
		}	
		if(CoinAdd>0){
			// The total is truncated: 3 coins at combo 1.5 with no extra gives 4.
			KGameManager.Instance.AddCoin((int)(CoinAdd * KFuncBonusStar.Instance.comboValue_Coin + (isGold?KGameManager.Instance.extraCoin:0)));
		}

	}
}
