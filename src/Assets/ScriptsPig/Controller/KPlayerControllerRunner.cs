using UnityEngine;

public class KPlayerControllerRunner : MonoBehaviour
{
	public Vector3 direction;

	public Vector3 position;

	public Vector3 velocity;

	public int trackSegment;

	public KTrack track;

	public float speed => velocity.magnitude;

	private float CalcPointAlongTrack(KTrack track, float preY, out Vector3 pos, out Vector3 dir)
	{
		pos = position;
		dir = direction;
		Vector3[] trackPoints = track.trackPoints;
		Vector3 vector = trackPoints[trackSegment];
		Vector3 vector2 = trackPoints[trackSegment + 1];
		Vector3 lhs = vector2 - vector;
		float magnitude = lhs.magnitude;
		lhs /= magnitude;
		Vector3 vector3 = speed * Time.deltaTime * dir;
		pos = base.transform.position;
		pos.y = preY;
		pos += vector3;
		Vector3 rhs = pos - vector;
		float num = Vector3.Dot(rhs, lhs);
		int num2 = trackSegment;
		while (num > magnitude)
		{
			num -= magnitude;
			trackSegment++;
			if (trackSegment >= trackPoints.Length - 1)
			{
				trackSegment = 0;
			}
			vector = trackPoints[trackSegment];
			vector2 = trackPoints[trackSegment + 1];
			lhs = vector2 - vector;
			magnitude = lhs.magnitude;
			lhs /= magnitude;
			rhs = pos - vector;
			num = Vector3.Dot(rhs, lhs);
			if (num2 == trackSegment)
			{
				break;
			}
		}
		Vector3 vector4 = lhs * num;
		vector4 += vector;
		dir = lhs;
		pos = vector4;
		return num;
	}

	private void Start()
	{
	}

	private void Update()
	{
	}

	private void FixedUpdate()
	{
		if (!track)
		{
			track = KTerrain.Instance.GetTrackByIndex(KTrack.Index.Middle);
		}
		CalcPointAlongTrack(track, 1f, out position, out direction);
		base.transform.position = position;
		base.transform.forward = direction;
	}
}
