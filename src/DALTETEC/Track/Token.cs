using UnityEngine;

/// <summary>
/// One piece of the track's axis, inside a block: a straight segment (angle 0) or a level arc
/// turning by angle degrees about the transform's up, positive to the right. It starts at the
/// transform and heads along its forward; length is its arc length in world units. Longitudinal
/// runs 0..1 along it, trasversal is the offset along its right, in world units.
/// </summary>
public class Token : MonoBehaviour
{
	public float length = 10.0f;
	public float angle = 0.0f;

	[System.NonSerialized] internal TrackBranch branch;
	[System.NonSerialized] internal float beginTrackPosition;

	public float Length
	{
		get { return length; }
	}

	/// <summary>
	/// The branch the token is placed in; null while its block is off the track.
	/// </summary>
	public TrackBranch TrackBranch
	{
		get { return branch; }
	}

	/// <summary>
	/// Track position of the token's start: arc length from the start block's origin.
	/// </summary>
	public float BeginTrackPosition
	{
		get { return beginTrackPosition; }
	}

	/// <summary>
	/// Past either end the axis goes on straight along the end tangent.
	/// </summary>
	public void TokenToWorld(float longitudinal, float trasversal, ref Vector3 position, ref Vector3 tangent)
	{
		float inside = Mathf.Clamp01(longitudinal);
		Vector3 p, t;
		LocalAxis(inside, out p, out t);
		Vector3 right = new Vector3(t.z, 0.0f, -t.x);
		p = p + t * ((longitudinal - inside) * length) + right * trasversal;
		position = transform.TransformPoint(p);
		tangent = transform.rotation * t;
	}

	/// <summary>
	/// Projects a world point onto the axis; height above the token's plane is ignored, so a point
	/// on the tube wall projects where its axis point does.
	/// </summary>
	public void WorldToToken(Vector3 worldPos, out float longitudinal, out float trasversal)
	{
		Vector3 p = transform.InverseTransformPoint(worldPos);
		float turn = Mathf.Abs(angle * Mathf.Deg2Rad);
		if (turn < 1e-4f)
		{
			longitudinal = p.z / length;
			trasversal = p.x;
			return;
		}
		// Mirrored so the arc turns right, about its centre at (radius, 0, 0).
		float side = Mathf.Sign(angle);
		float radius = length / turn;
		float dx = radius - p.x * side;
		longitudinal = (float)System.Math.Atan2(p.z, dx) / turn;
		trasversal = (radius - (float)System.Math.Sqrt(dx * dx + p.z * p.z)) * side;
	}

	/// <summary>
	/// World rotation at the token's end, heading along its end tangent.
	/// </summary>
	public Quaternion GetEndRotation()
	{
		return transform.rotation * Quaternion.AngleAxis(angle, Vector3.up);
	}

	void LocalAxis(float longitudinal, out Vector3 position, out Vector3 tangent)
	{
		float turn = angle * Mathf.Deg2Rad;
		if (Mathf.Abs(turn) < 1e-4f)
		{
			position = new Vector3(0.0f, 0.0f, longitudinal * length);
			tangent = Vector3.forward;
			return;
		}
		float phi = longitudinal * turn;
		float radius = length / turn;
		position = new Vector3(radius * (1.0f - Mathf.Cos(phi)), 0.0f, radius * Mathf.Sin(phi));
		tangent = new Vector3(Mathf.Sin(phi), 0.0f, Mathf.Cos(phi));
	}
}
