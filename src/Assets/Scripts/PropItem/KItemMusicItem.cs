/*
 * Pickup that adds its score value, then runs the shared collection.
 */
using UnityEngine;

public class KItemMusicItem : KItemCollectable {

	public float score = 10;

	public override void Collected()
	{
		
		KGameManager.Instance.AddScore(score,1f);

		base.Collected();

	}
}
