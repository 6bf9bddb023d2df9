using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The pets from Resources/Prefabs/Pets by name: their models for the screens and a pet for the run.
/// </summary>
public class KPetManager : MonoBehaviour
{
	public static KPetManager Instance;

	private Dictionary<string, KPet> _pets = new Dictionary<string, KPet>();

	private void Awake()
	{
		Instance = this;
		foreach (KPet pet in Resources.LoadAll<KPet>("Prefabs/Pets"))
		{
			// Add throws on a duplicate key, so every pet prefab needs a unique petName.
			_pets.Add(pet.petName, pet);
		}
	}

	public GameObject GetPetModel(string petName)
	{
		KPet pet;
		if (_pets.TryGetValue(petName, out pet))
		{
			// Returns the prefab's model child, not a copy. An unknown name gives null.
			return pet.GetComponentInChildren<KPetModel>().gameObject;
		}
		return null;
	}

	public KPet SpawnPet(string petName)
	{
		KPet pet;
		if (_pets.TryGetValue(petName, out pet))
		{
			// Only this path makes an instance. An unknown name gives null.
			return Object.Instantiate(pet);
		}
		return null;
	}
}
