/*
 * Moves its object along a track's polyline each physics step. The position, at a fixed height, is
 * advanced by speed along the current direction and then projected onto the current segment. When
 * the projection passes the end of the segment, it moves through the following segments, wrapping
 * to the first. velocity supplies only the speed, and direction is replaced by the segment
 * direction each step.
 */
using UnityEngine;

public class KPlayerControllerRunner : MonoBehaviour
{
	public Vector3 direction;

	public Vector3 position;

	public Vector3 velocity;

	public int trackSegment;

	public KTrack track;

	public float speed => velocity.magnitude;

	/// <summary>
	/// Returns the projected distance along the final segment. preY replaces the object's height
	/// before stepping. The track needs at least two points and trackSegment below Length-1.
	/// </summary>
	private float CalcPointAlongTrack(KTrack track, float preY, out Vector3 pos, out Vector3 dir)
	{
		pos = position;
		dir = direction;
		Vector3[] trackPoints = track.trackPoints;
		Vector3 pointFrom = trackPoints[trackSegment];
		Vector3 pointTo = trackPoints[trackSegment + 1];
		Vector3 segmentDir = pointTo - pointFrom;
		float segmentLength = segmentDir.magnitude;
		segmentDir /= segmentLength;
		Vector3 step = speed * Time.deltaTime * dir;
		pos = base.transform.position;
		pos.y = preY;
		pos += step;
		Vector3 offset = pos - pointFrom;
		float distance = Vector3.Dot(offset, segmentDir);
		int startSegment = trackSegment;
		// Example: with a segment of length 5 and a projection of 7, it advances one segment and
		// projects again from pos. The loop stops after one full lap back to the start segment.
		while (distance > segmentLength)
		{
			distance -= segmentLength;
			trackSegment++;
			if (trackSegment >= trackPoints.Length - 1)
			{
				trackSegment = 0;
			}
			pointFrom = trackPoints[trackSegment];
			pointTo = trackPoints[trackSegment + 1];
			segmentDir = pointTo - pointFrom;
			segmentLength = segmentDir.magnitude;
			segmentDir /= segmentLength;
			offset = pos - pointFrom;
			distance = Vector3.Dot(offset, segmentDir);
			if (startSegment == trackSegment)
			{
				break;
			}
		}
		Vector3 point = segmentDir * distance;
		point += pointFrom;
		dir = segmentDir;
		pos = point;
		return distance;
	}

	private void Start()
	{
	}

	private void Update()
	{
	}

	private void FixedUpdate()
	{
		// With no track assigned it uses the Middle track, and the height is fixed at 1.
		if (!track)
		{
			track = KTerrain.Instance.GetTrackByIndex(KTrack.Index.Middle);
		}
		CalcPointAlongTrack(track, 1f, out position, out direction);
		base.transform.position = position;
		base.transform.forward = direction;
	}
}
