using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A named position in the level: while it exists, positonDict holds its place under its object's name.
/// </summary>
public class KPositionSet : MonoBehaviour
{
	public static Dictionary<string, Vector3> positonDict = new Dictionary<string, Vector3>();

	void Awake()
	{
		positonDict[name] = transform.position;
	}

	void OnDestroy()
	{
		positonDict.Remove(name);
	}
}
