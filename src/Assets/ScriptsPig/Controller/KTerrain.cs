/*
 * Keeps a current and a previous piece, cycling through the pieces array in order. Each new piece
 * is placed where the current piece's chosen track ends, and the piece before the previous one is
 * destroyed.
 */
using UnityEngine;

/// <summary>地形：把下一个地形块接到当前块的出口，提供当前块的轨道</summary>
public class KTerrain : MonoBehaviour
{
	public static KTerrain Instance;

	public KPiece[] pieces;

	[HideInInspector]
	public KPiece currPiece;

	private KPiece lastPiece;

	private int pieceIndex;

	private void Awake()
	{
		Instance = this;
		currPiece = SpawnPiece(0, base.transform.position);
	}

	public KTrack GetTrackByIndex(KTrack.Index index)
	{
		// Tracks are found as direct children named after the Index value, such as "Middle"; a
		// missing child gives null.
		Transform track = currPiece.transform.Find(index.ToString());
		return track ? track.GetComponent<KTrack>() : null;
	}

	public bool TranslateNextPiece(KTrack.Index index)
	{
		KTrack track = GetTrackByIndex(index);
		if (!track)
		{
			return false;
		}
		Vector3[] points = track.trackPoints;
		// The new origin is the current origin shifted by the track's end minus its start. For
		// example, a track from (0,0,0) to (0,0,50) puts the next piece 50 units ahead.
		Vector3 position = currPiece.transform.position + points[points.Length - 1] - points[0];
		pieceIndex = (pieceIndex + 1) % pieces.Length;
		if (lastPiece)
		{
			Object.Destroy(lastPiece.gameObject);
		}
		lastPiece = currPiece;
		currPiece = SpawnPiece(pieceIndex, position);
		return true;
	}

	private KPiece SpawnPiece(int index, Vector3 position)
	{
		KPiece piece = TransformUtils.Instantiate(pieces[index], base.transform);
		piece.transform.position = position;
		foreach (KTrack track in piece.GetComponentsInChildren<KTrack>())
		{
			for (int i = 0; i < track.trackPoints.Length; i++)
			{
				// Track points are shifted by the spawn position once, here. TranslateNextPiece
				// uses only the end-minus-start difference, which this shift leaves unchanged.
				track.trackPoints[i] += position;
			}
		}
		return piece;
	}
}
