/*
 * Only data: the points a track runs through, shifted by KTerrain when its piece spawns.
 */
using UnityEngine;

/// <summary>地形块上的一条轨道：角色沿这些点前进，物体名即轨道位置</summary>
public class KTrack : MonoBehaviour
{
	public enum Index
	{
		Left,
		Middle,
		Right,
		Up
	}

	public Vector3[] trackPoints;
}
