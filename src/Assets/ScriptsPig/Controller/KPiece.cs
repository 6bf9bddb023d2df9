/*
 * Holds a piece's Type and Token as inspector values and has no behaviour of its own.
 */
using UnityEngine;

/// <summary>地形块：轨道数量决定类型，标记决定角色的移动方式</summary>
public class KPiece : MonoBehaviour
{
	public enum Type
	{
		Sin,
		Bil,
		Tri,
		Tri3
	}

	public enum Token
	{
		Gravity,
		Ropeway,
		Water,
		Sensor
	}

	public Type pieceType;

	public Token pieceToken;
}
