/*
 * Once startRun is set, each late frame eases the pet toward the offset chosen by posType and
 * places it at that offset in the player's frame, so it follows the player's position and
 * rotation. Effect prefabs are loaded from Resources into a static table by the first Awake, and
 * every pet shares that table. Each pet keeps its own effect instances by name, making each one on
 * first play and reusing it after that. Modules work the same way: a pet-prefixed name is looked
 * up first, then the plain name.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// The pet in a run: keeps its place beside the player once the run starts, plays its effects and wears its modules.
/// </summary>
public class KPet : MonoBehaviour
{
	#region Fields
	public enum PosType
	{
		Right,
		CenterFront,
		InCar,
		InPlane,
	}

	public static KPet Instance;

	public string petName;
	public GameObject skillShootPrefab;
	[HideInInspector]
	public KPetModel kPetModel;
	[HideInInspector]
	public KPlayer kPlayer;
	[HideInInspector]
	public KPetPropertyItem petPro;
	[HideInInspector]
	public PosType posType;
	[HideInInspector]
	public bool startRun;
	[HideInInspector]
	public int countRelationshipSkill;

	static Hashtable kFxPrefabs;
	Hashtable kFxs = new Hashtable();
	Hashtable modules = new Hashtable();
	/// <summary>
	/// Starts at the Right offset, so the pet eases toward any other position from the player's
	/// right side.
	/// </summary>
	Vector3 _offset = new Vector3(2, 0, 0);
	#endregion

	void Awake()
	{
		kPetModel = GetComponentInChildren<KPetModel>();
		if (kFxPrefabs == null)
		{
			kFxPrefabs = new Hashtable();
			foreach (GameObject fx in Resources.LoadAll<GameObject>("Prefabs/Fx/Fx_Pet"))
			{
				kFxPrefabs.Add(fx.name, fx);
			}
		}
	}

	void LateUpdate()
	{
		if (!startRun)
		{
			return;
		}
		// The lerp factor is 5·deltaTime. At 60 fps that closes about 0.083 of the remaining gap
		// each frame, so a switch from Right (2,0,0) to CenterFront (0,0,3) moves the offset by
		// about (−0.17,0,0.25) in the first frame.
		_offset = Vector3.Lerp(_offset, PosOffset(posType), 5 * Time.deltaTime);
		// The offset is rotated by the player's rotation, so "right", "front" and "above" stay
		// relative to the player's heading.
		transform.position = kPlayer._transform.position + kPlayer._transform.rotation * _offset;
		transform.rotation = kPlayer._transform.rotation;
	}

	Vector3 PosOffset(PosType type)
	{
		switch (type)
		{
			case PosType.CenterFront:
				return new Vector3(0, 0, 3);
			case PosType.InCar:
				return new Vector3(1, 0.5f, 0);
			case PosType.InPlane:
				return new Vector3(0, 1, -1.5f);
			default:
				return new Vector3(2, 0, 0);
		}
	}

	#region Effects
	public void PlayFX(string name)
	{
		// A missing key gives null from the Hashtable, so the first play of a name falls through
		// to instantiation.
		KFx fx = kFxs[name] as KFx;
		if (fx == null)
		{
			GameObject prefab = kFxPrefabs[name] as GameObject;
			if (prefab == null)
			{
				// Effect names with no prefab are ignored silently.
				return;
			}
			fx = TransformUtils.Instantiate(prefab, transform).GetComponent<KFx>();
			kFxs[name] = fx;
		}
		fx.Reset();
		fx.gameObject.SetActive(true);
	}

	public void StopFX(string name)
	{
		KFx fx = kFxs[name] as KFx;
		if (fx != null)
		{
			fx.gameObject.SetActive(false);
		}
	}

	public GameObject SetModule(string name, bool active)
	{
		GameObject module = modules[name] as GameObject;
		// Deactivating a module that was never made creates nothing and returns null.
		if (module == null && active)
		{
			// A pet-specific variant named petName_name wins over the shared module of the same
			// name.
			GameObject prefab = KGameSource.Instance.GetPlayerModuleByName(petName + "_" + name);
			if (prefab == null)
			{
				prefab = KGameSource.Instance.GetPlayerModuleByName(name);
			}
			module = TransformUtils.Instantiate(prefab, transform);
			modules[name] = module;
		}
		if (module != null)
		{
			module.SetActive(active);
		}
		return module;
	}
	#endregion
}
