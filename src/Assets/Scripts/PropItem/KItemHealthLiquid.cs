/*
 * Health potion pickup that can also fly ahead along the player's direction and cast a ground
 * shadow. Awake stores the prefab scale and radius so OnEnable can double both for big potions
 * without compounding across pool reuses. FixedUpdate moves the potion while the player is within
 * distanceToMoveFromCharacter and keeps the shadow on the terrain below. Collected adds life from
 * the matching purchasing item and counts the pickup under one of four keys before the shared
 * collection.
 */
using UnityEngine;

public class KItemHealthLiquid : KItemCollectable {

	public bool isBigLiquid= false;
	
	
	public float flyVelocity = 0;
	public float distanceToMoveFromCharacter;
	public float horizantalVelocity = 0;
	public float horizantalRadius = 4;
	public GameObject shadowPrefab;
	private Vector3 _originalScale;
	private float _originalRadius;
	
	private Vector3 _originalRight;
	private GameObject _shadow;

	private RaycastHit raycaseHit;
	bool _moveLeft; 
	private int rayCastIgnore = 0;
	
	void Awake()
	{	
		_originalScale = transform.localScale;
		_originalRadius = radius;
		_originalRight = transform.right;
	}
	
	public override void OnEnable ()
	{
		base.OnEnable ();
		if(isBigLiquid){
			// Doubling from the stored originals, for example radius 1 becomes 2 on every enable,
			// not 4 on the second.
			transform.localScale = _originalScale*2;
			radius = _originalRadius*2;
		}
		if(_shadow!=null){
			_shadow.SetActive(true);
		}
		else{
			// The shadow is made only for items named flyHealthLiquid with a positive flyVelocity,
			// then reused on later enables.
			if(shadowPrefab!=null&&itemName.Equals("flyHealthLiquid")&&flyVelocity>0){
				_shadow = TransformUtils.Instantiate(shadowPrefab,transform);
				_shadow.SetActive(true);
			}
		}
		
		
		Animation theAnim = GetComponentInChildren<Animation>();
		if(theAnim!=null){
			theAnim.Play("Fly");
		}
	}
	
	

	public override void FixedUpdate ()
	{
		base.FixedUpdate ();
		
		if(KPlayer.Instance)
		{
			Vector3 offsetVec = KPlayer.Instance.PlayerPosition;
			offsetVec -= transform.position;
			
			if(offsetVec.magnitude <= distanceToMoveFromCharacter && flyVelocity>0 )
			{
				// Moves along the player's forward direction by flyVelocity per second. Inside
				// FixedUpdate, Time.deltaTime is the fixed step.
				transform.position += KPlayer.Instance._transform.forward * flyVelocity * Time.deltaTime;
			}
		}
		
		// The terrain raycast runs on one physics step in five. The counter starts at 0, so the
		// first step casts and resets it to 5.
		if(_shadow!=null&&--rayCastIgnore<=0){
			rayCastIgnore = 5;
			if(Physics.Raycast(transform.position,Vector3.down,out raycaseHit,60f,KGameManager.layerMaskTerr.value)){
				// The shadow keeps the potion's x and z and sits 0.02 above the terrain hit. With
				// no hit within 60 units it stays where it was.
				_shadow.transform.position = new Vector3(transform.position.x,raycaseHit.point.y +0.02f,transform.position.z);
			}
		}
		
	}
	

	
	public override void Collected()
	{
		// This local hides the inherited itemName field and picks the purchasing item by potion
		// size.
		string itemName = isBigLiquid?"PurchasingBigHealthPotion" : "PurchasingHealthPotion";
		KPurchasingItem theItem = KPurchasingItemManager.Instance.GetPurchasingItemByName(itemName);
		if(theItem!=null){	
			KPurchasingItem.ItemPropInfo[] allBuffAdding = theItem.GetCurrentPropInfo();
			float val = (allBuffAdding.Length>0)?allBuffAdding[0].propValue:0;
			KLog.Log("HealthPotion value = "+val+"; isBig = "+isBigLiquid+"; itemName = "+itemName);
			KGameManager.Instance.kIGameMode.AddLife(val,true);
		}
		// A flyVelocity above 0 marks a flying potion, which is counted separately from ground
		// potions.
		if(flyVelocity>0){
			if(isBigLiquid){
				KGameManager.Instance.AddObjectNum(KGameManager.flyBigHealthPotionKey,1);
			}
			else{
				KGameManager.Instance.AddObjectNum(KGameManager.flyHealthPotionKey,1);
			}
		}
		else{
			if(isBigLiquid){
				KGameManager.Instance.AddObjectNum(KGameManager.bigHealthPotionKey,1);
			}
			else{
				KGameManager.Instance.AddObjectNum(KGameManager.healthPotionKey,1);
			}
		}
		base.Collected();
	}
	
}
