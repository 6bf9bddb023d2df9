/*
 * Base component for every prop item, holding its naming fields and empty virtual Start and Update
 * hooks that subclasses override.
 */
using UnityEngine;

public class KItem : MonoBehaviour
{
	public enum handleBehaviour 
	{
		None,
		Despawn,
		Destroy,
		Disable,
	}
	public string itemName;
	public string itemDisplayName;
	public string itemID;
	public string itemDescription;

	public virtual void Start()
	{
	}
	
	public virtual void Update()
	{
	}
}
