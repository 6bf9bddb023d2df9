/*
 * Coin pickup that adds to the coin total and can switch into a bonus state while KFuncBonusStar's
 * coin bonus is on. Each physics step first runs the shared pickup check. When KFuncBonusStar has
 * a detecting object, the coin turns into a bonus coin once that object comes within
 * distanceForBonusChange_Pet, and a reusable effect object is shown. In the bonus state a gold
 * coin is worth the combo multiple when collected; outside it, collecting a gold coin plays a
 * camera effect picked by coin size. OnEnable and OnDisable clear the bonus state so pooled coins
 * start plain.
 */
using UnityEngine;
public class KItemCoin : KItemCollectable
{
	
	public float multipleSize =3f;
	public float distanceForBonusChange = 50;
	public float distanceForBonusChange_Pet = 20;
	
	public GameObject effectObjectForPetBonusSkill;
	private Vector3 _originalScale = Vector3.one;
	
	
	public bool isBigCoin;
	public bool isBigBigCoin;
	
	private bool _needToShowBonus = false;
	private bool _isBonusStatusNow = false;
	
	public bool isGold;
	
	private GameObject _theEffectObject;

	public override void Collected()
	{
		if(KGameManager.Instance){
			
			// Starts at collectionCount. For gold coins with KFuncBonusStar present, it is
			// multiplied only in the bonus state.
			int addingCoinValue = collectionCount;
			                       

			if(KFuncBonusStar.Instance&&isGold)
			{
				if(_isBonusStatusNow)
				{
					// The combo value is cast to int before multiplying, so a combo of 2.5 with
					// collectionCount 1 adds 2.
					addingCoinValue *=  (int)KFuncBonusStar.Instance.comboValue_Coin;
				}
				else
				{
					// isBigBigCoin is checked first, so a coin flagged as both plays only the
					// larger effect.
					if(isBigBigCoin){
						(KNGUIController.Instance as KTestLevelUIController).PlayCameraFx("getBigCoinFx100");
						
					}
					else if(isBigCoin)
					{
						(KNGUIController.Instance as KTestLevelUIController).PlayCameraFx("getBigCoinFx50");
						
					}
					else
					{
						(KNGUIController.Instance as KTestLevelUIController).PlayCameraFx("getGoldCoinFx20");
					}
				}
			}
			
			// extraCoin is added only for gold coins, after any combo multiple: count 1, combo 2
			// and extraCoin 3 give 5.
			KGameManager.Instance.AddCoin(addingCoinValue+(isGold?KGameManager.Instance.extraCoin:0));
			
			// Only the isBigCoin flag is counted under bigCoinKey.
			if(isBigCoin){
				KGameManager.Instance.AddObjectNum(KGameManager.bigCoinKey,1);
			}
		}
		// Undoes the bonus scale and stops the running tween before the object leaves through
		// Despawn.
		transform.localScale = Vector3.one;
		iTween.Stop(gameObject);
		base.Collected();
		if(_theEffectObject!=null){
			_theEffectObject.SetActive(false);	
		}
	}
	
	public override void OnEnable()
	{
		base.OnEnable();
		transform.localScale = _originalScale;
		_isBonusStatusNow = false;
		
	}
	public override void OnDisable()
	{
		base.OnDisable();
		_isBonusStatusNow = false;
		if(_theEffectObject!=null){
			_theEffectObject.SetActive(false);	
		}
	}

	public override void FixedUpdate ()
	{
		base.FixedUpdate();
		// When a detecting object exists the pet distance rule applies, and the return skips the
		// player branch below.
		if(KFuncBonusStar.Instance&&KFuncBonusStar.Instance.detectingObject!=null)
		{
			Vector3 disVec = KFuncBonusStar.Instance.detectingObject.transform.position - transform.position;
			if(disVec.magnitude < distanceForBonusChange_Pet && !_isBonusStatusNow && KFuncBonusStar.Instance.isCoinBonusOn)
			{
				if(effectObjectForPetBonusSkill!=null){
					if(_theEffectObject==null){
						// Created once as a child of the coin, then only reactivated on later
						// bonus switches.
						_theEffectObject = TransformUtils.Instantiate(effectObjectForPetBonusSkill,transform);
					}
					else{
						_theEffectObject.SetActive(true);	
					}
				}
				ExchangeToBonusCoin();
				
			}
			return;
		}
		KPlayer player = KPlayer.Instance;
		
		if(player) 
		{
			if((player.PlayerPosition - transform.position).magnitude < distanceForBonusChange && _needToShowBonus && KFuncBonusStar.Instance.isCoinBonusOn)
			{
				ExchangeToBonusCoin();
			}
		}
	}
	
	
	private void ExchangeToBonusCoin()
	{
		// The flag is set for every coin, but gold coins return before the scale tween. Only
		// non-gold coins grow to multipleSize times their size (3 by default) over 0.8 seconds.
		_isBonusStatusNow = true;
		if(_isBonusStatusNow && isGold)
		{
			return;
		}
		iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one*multipleSize, "easetype", iTween.EaseType.easeOutBack, "time" ,0.8f));
		
	}
} // end of class
