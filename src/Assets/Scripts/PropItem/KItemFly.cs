/*
 * Fly pickup that tags itself as CollectType.Fly on enable and otherwise uses the shared
 * collection.
 */
using UnityEngine;

public class KItemFly : KItemCollectable {

	


	public override void OnEnable()
	{
		base.OnEnable();
		collectItemType = CollectType.Fly;
	}



	public override void Collected()
	{
		
		base.Collected();
		

	}

}
