/*
 * Slide trigger that is not magnet-absorbed and stays in place after collection, since OnEnable
 * sets its handling to None.
 */
using UnityEngine;

public class KItemSlide : KItemCollectable {

	public override void OnEnable()
	{
		base.OnEnable();
		canBeAbsorbedWithMagnet = false;
		onCollectBehaviour = handleBehaviour.None;
		collectItemType = CollectType.Slide;
	}
	
	public override void Collected()
	{
		print ("asldjfoiawefoiaeorifaweo;ifjoiaewjfoiawejo;fiejwf");
		base.Collected();
	}

	void OnDrawGizmos()
	{
		Gizmos.color = Color.blue;
		// Draws a fixed radius of 5, not the radius field.
		Gizmos.DrawWireSphere(transform.position, 5);
	}

}
