/*
 * Star pickup that adds score and can switch into a bonus state that scales it up and multiplies
 * its score. Each physics step runs the shared pickup check. It then checks distance to
 * KFuncBonusStar's detecting object when there is one, or to the player otherwise, and enters the
 * bonus state once while isStarBonusOn holds. Collected takes collectionCount from the
 * PurchasingStar level, adds the score and counts the star before the shared collection.
 */
using UnityEngine;

public class KItemStar : KItemCollectable 
{
	public GameObject effectObjectForPetBonusSkill;
	public float distanceForBonusChange = 50;
	public float distanceForBonusChange_Pet = 20;
	private Vector3 _originalScale = Vector3.one;
	
	
	private GameObject _theEffectObject;
	
	private bool _needToShowBonus = false;
	private bool _isBonusStatusNow = false;

	public override void Collected()
	{
		if(KGameManager.Instance){
	
			KPurchasingItem theItem = KPurchasingItemManager.Instance.GetPurchasingItemByName("PurchasingStar");
			if(theItem!=null){	
				KPurchasingItem.ItemPropInfo[] allBuffAdding = theItem.GetCurrentPropInfo();
				// An empty prop list keeps the current collectionCount.
				float val = (allBuffAdding.Length>0)?allBuffAdding[0].propValue:collectionCount;
				// This overwrites the field on the pooled instance and truncates: a level value of
				// 3.7 becomes 3.
				collectionCount = (int)val;
			}
			
			float comboValue = 1.0f;
			if(KFuncBonusStar.Instance&&_isBonusStatusNow)
			{
				comboValue = KFuncBonusStar.Instance.comboValue_Star;
			}
			
			// Example: count 3, bonus combo 2 and extraScore 1 add 7. Outside the bonus state the
			// combo is 1, giving 4.
			KGameManager.Instance.AddScore(collectionCount*comboValue + KGameManager.Instance.extraScore,1f);
			KGameManager.Instance.AddObjectNum(KGameManager.starKey,1);
		}
		// Clears the bonus scale and stops the tween before the item is despawned.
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
		transform.localScale = Vector3.one;
		_isBonusStatusNow = false;
		_needToShowBonus = false;
		
	}
	public override void OnDisable()
	{
		base.OnDisable();
		transform.localScale = Vector3.one;
		if(_theEffectObject!=null){
			_theEffectObject.SetActive(false);	
		}
	}
	
	public override void FixedUpdate ()
	{
	
		base.FixedUpdate();
		// With a detecting object only the pet distance applies, and the return skips the player
		// check.
		if(KFuncBonusStar.Instance&&KFuncBonusStar.Instance.detectingObject!=null)
		{
			Vector3 disVec = KFuncBonusStar.Instance.detectingObject.transform.position - transform.position;
			if(disVec.magnitude < distanceForBonusChange_Pet && !_isBonusStatusNow  && KFuncBonusStar.Instance.isStarBonusOn)
			{
				if(effectObjectForPetBonusSkill!=null){
					if(_theEffectObject==null){
						_theEffectObject = TransformUtils.Instantiate(effectObjectForPetBonusSkill,transform);
					}
					else{
						_theEffectObject.SetActive(true);	
					}
				}
				ExchangeToBonusStar();
			}
			return;
		}
		KPlayer player = KPlayer.Instance;
		
		if(player) 
		{
			// KFuncBonusStar.Instance is checked here because this branch also runs when there is
			// no bonus star object.
			if((player.PlayerPosition - transform.position).magnitude < distanceForBonusChange && !_isBonusStatusNow && KFuncBonusStar.Instance && KFuncBonusStar.Instance.isStarBonusOn)
			{
				ExchangeToBonusStar();
			}
		}
	}
	
	
	private void ExchangeToBonusStar()
	{
		// Guards against restarting the tween. The star grows to twice its size over 0.8 seconds.
		if(_isBonusStatusNow)
		{
			return;
		}
		_isBonusStatusNow = true;
		iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one*2.0f, "easetype", iTween.EaseType.easeOutBack, "time" ,0.8f));
		
	}
	

}
