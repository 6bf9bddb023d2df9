/*
 * Detects when the player reaches an item and runs the shared collection sequence. Each physics
 * step, FixedUpdate compares the player's distance with the sum of the item radius, the player
 * radius and, for magnet-absorbable items while a magnet is active, the magnet radius. A hit
 * either hands the item to the magnet or calls the virtual Collected. Base Collected leads to
 * OnCollected, which spawns a throttled effect, raises CollectedEvent and then removes the item
 * through Despawn according to onCollectBehaviour. OnEnable resets the flags so pooled instances
 * can be collected again.
 */
using UnityEngine;
using System.Collections.Generic;

public class KItemCollectable : KItem
{
	/// <summary>
	/// Shared by all collectables and only holds the timestamp just looked up.
	/// </summary>
	private static float __lastTime = 0.0f;
	/// <summary>
	/// Last effect spawn time per collectFxPrefab name. It is shared across instances, so items
	/// collected close together spawn one effect.
	/// </summary>
	private static Dictionary<string,float> __timestamps = new Dictionary<string, float>();
	/// <summary>
	/// Raised from OnCollected after the collect effect and before the item is despawned.
	/// </summary>
	public static event System.Action<KItemCollectable> CollectedEvent;
	
	public enum CollectType{
		Normal,
		Magnet,
		BonusStar,
		SpeedUp,
		SuperJump,
		Fly,
		Slide,
		miniGame1,
		GiantLiquid,
		DwarfLiquid,
		pullUpToJumpHigh,
		pullUpToJumpFar,
		MiniGameCharacter,
		SpeedUpBoard,
		FarJump,
		StartSprint,
		Blower,
		miniGame2,
		miniGame3,
		SpeedupPackage,
		Carrot,
		None,
	}
	public KFx collectFxPrefab;
	public CollectType collectItemType ;
	/// <summary>
	/// When false, the magnet radius is left out of the pickup distance and the item is not routed
	/// to KFuncMagnet.
	/// </summary>
	public bool canBeAbsorbedWithMagnet = true;
	public int collectionCount = 1;
	public float radius =1.0f;
	/// <summary>
	/// Read in Despawn. None leaves the object active and in place after collection.
	/// </summary>
	public KItem.handleBehaviour onCollectBehaviour = KItem.handleBehaviour.Despawn;
	public KFx particleFxForPlayer;
	public float durationOfParticle;
	public float durationForPlayer;
	public KFx propItemParticleFx;
	

	
	/// <summary>
	/// Set on pickup so later physics steps skip the distance test. It is reset when the object is
	/// enabled or disabled.
	/// </summary>
	bool _isCollected = false;

	Transform _transform;
	bool _firstUpdateFinished = false;

	/// <summary>
	/// Per-instance copy of propItemParticleFx, created on the first physics step and destroyed on
	/// collection or re-enable.
	/// </summary>
	KFx _propFx = null;

	public override void Start()
	{
		base.Start();
		// Cached because FixedUpdate and OnCollected read the position. Unity runs Start before
		// the first FixedUpdate.
		_transform = transform;
	}
	
	
	public override void Update()
	{
		base.Update();
	}
	
	public virtual void OnEnable()
	{
		// Pooled objects are re-enabled, so the flags are cleared and any leftover prop effect is
		// destroyed. FixedUpdate then makes a new one.
		_isCollected = false;
		_firstUpdateFinished = false;
		
		if(_propFx != null){
			Destroy(_propFx.gameObject);
		}
	}
	
	public virtual void OnDisable()
	{
		_isCollected = false;
	}
	
	public virtual void FixedUpdate() 
	{
		if(!_firstUpdateFinished)
		{
			// Runs once per enable, because OnEnable clears _firstUpdateFinished.
			if(propItemParticleFx && _propFx == null){
				_propFx = TransformUtils.Instantiate<KFx>(propItemParticleFx, transform);
			}
			_firstUpdateFinished = true;
		}

		KPlayer player = KPlayer.Instance;
        if (player && !_isCollected)
        {
            // Example: radius 1, player radius 0.5 and a magnet attractRadius of 5 give a pickup
            // distance of 6.5; without a magnet it is 1.5.
            float magnetRadius = (canBeAbsorbedWithMagnet && KFuncMagnet.Instance) ? KFuncMagnet.Instance.attractRadius : 0;
            float distance = radius + player.radius + magnetRadius;
            if ((player.PlayerPosition - _transform.position).magnitude < distance) 
            {
                // Set before either branch so the item is not picked up again while the magnet is
                // still pulling it in.
                _isCollected = true;
                // With an active magnet the item is passed to KFuncMagnet.Attract instead of being
                // collected at once.
                if (magnetRadius > 0) {
                    KFuncMagnet.Instance.Attract(this);
                }
                else {
                    Collected();
                }
            } // end if in distance
        }
	}
	
	public virtual void Collected()
	{
		OnCollected();
	}

	void OnCollected()
	{
		if(collectFxPrefab) { 
			// One effect per prefab name per 0.1 seconds: pickups at 5.00 and 5.05 spawn one
			// effect, and the stored time stays 5.00, so a pickup at 5.11 spawns again.
			if(__timestamps.ContainsKey(collectFxPrefab.name)){
				__lastTime = __timestamps[collectFxPrefab.name];
				if(Time.time - __lastTime > 0.1f){
					__timestamps[collectFxPrefab.name] = Time.time;
					KSpawnPool.Spawn<KFx>(collectFxPrefab, _transform.position, _transform.rotation); 
				}
			}
			else{
				__timestamps.Add(collectFxPrefab.name,Time.time);
				KSpawnPool.Spawn<KFx>(collectFxPrefab, _transform.position, _transform.rotation); 
			}
			}
		if (CollectedEvent != null)
		{
			CollectedEvent(this);
		}
		
		// The prop effect is removed before the item is handed back.
		if(_propFx != null){
			Destroy(_propFx.gameObject);
		}
		
		Despawn();
	}
	
	public void Despawn()
	{
		if(_propFx)
		{
			Destroy(_propFx);
		}
		// Despawn returns the object to KSpawnPool, Destroy removes it, Disable deactivates it,
		// and None does nothing.
		if(onCollectBehaviour == handleBehaviour.Despawn) 
		{
			KSpawnPool.Despawn(gameObject);	
		}
		else if(onCollectBehaviour == handleBehaviour.Destroy) 
		{
			Destroy(gameObject);	
		}
		else if(onCollectBehaviour == handleBehaviour.Disable)
		{
			gameObject.SetActive(false);	
		}
	}
	
	public void ResponseToTouch()
	{
	
	}
	
	void OnDrawGizmos()
	{
		Gizmos.color = Color.cyan;
		Gizmos.DrawWireSphere(transform.position, radius);
	}
}
