using UnityEngine;
using Xunit;

// The engine stand-in's math, on the rules the game's movement and camera rest on.
public class MathTests
{
	static void Near(Vector3 expected, Vector3 actual)
	{
		Assert.True((expected - actual).magnitude < 1e-4f, $"expected {expected}, got {actual}");
	}

	[Fact]
	public void RotationsTurnVectorsAsUnityDoes()
	{
		Near(Vector3.right, Quaternion.AngleAxis(90f, Vector3.up) * Vector3.forward);
		Near(Vector3.down, Quaternion.Euler(90f, 0f, 0f) * Vector3.forward);
		// Euler applies z, then x, then y.
		Near(Vector3.forward, Quaternion.Euler(0f, 90f, 90f) * Vector3.up);
		Quaternion q = Quaternion.AngleAxis(30f, Vector3.up) * Quaternion.AngleAxis(60f, Vector3.up);
		Near(Quaternion.AngleAxis(90f, Vector3.up) * Vector3.forward, q * Vector3.forward);
	}

	[Fact]
	public void LookAndFromToRotationsAimWhereAsked()
	{
		Vector3 dir = new Vector3(1f, 2f, -3f);
		Quaternion look = Quaternion.LookRotation(dir, Vector3.up);
		Near(dir.normalized, look * Vector3.forward);
		Assert.True(Mathf.Abs((look * Vector3.right).y) < 1e-4f);
		Assert.True((look * Vector3.up).y > 0f);
		Near(dir.normalized, Quaternion.FromToRotation(Vector3.forward, dir) * Vector3.forward);
		Near(-Vector3.forward, Quaternion.FromToRotation(Vector3.forward, -Vector3.forward) * Vector3.forward);
	}

	[Fact]
	public void InterpolationsStopAtTheirEnds()
	{
		Quaternion to = Quaternion.AngleAxis(90f, Vector3.up);
		Near(Quaternion.AngleAxis(45f, Vector3.up) * Vector3.forward, Quaternion.Slerp(Quaternion.identity, to, 0.5f) * Vector3.forward);
		Near(Vector3.right, Quaternion.Lerp(Quaternion.identity, to, 3f) * Vector3.forward);
		Near(Vector3.one, Vector3.Lerp(Vector3.zero, Vector3.one, 2f));
		Assert.Equal(5f, Mathf.MoveTowards(4f, 5f, 3f));
		Assert.Equal(1f, Mathf.Sign(0f));
		Assert.Equal(0.5f, Mathf.InverseLerp(2f, 4f, 3f));
		Assert.Equal(1f, Mathf.Clamp01(7f));
	}

	[Fact]
	public void TrsPlacesPointsScaledThenRotatedThenMoved()
	{
		Vector3 pos = new Vector3(1f, 2f, 3f), scale = new Vector3(2f, 2f, 2f), p = new Vector3(0f, 0f, 1f);
		Quaternion rot = Quaternion.AngleAxis(90f, Vector3.up);
		Matrix4x4 m = Matrix4x4.TRS(pos, rot, scale);
		Vector3 mp = new Vector3(m.m00 * p.x + m.m01 * p.y + m.m02 * p.z + m.m03, m.m10 * p.x + m.m11 * p.y + m.m12 * p.z + m.m13, m.m20 * p.x + m.m21 * p.y + m.m22 * p.z + m.m23);
		Near(new Vector3(3f, 2f, 3f), mp);
	}

	[Fact]
	public void SmoothDampApproachesWithoutOvershootAndHonoursMaxSpeed()
	{
		float x = 0f, v = 0f, prev = 0f;
		for (int i = 0; i < 120; i++)
		{
			x = Mathf.SmoothDamp(x, 10f, ref v, 0.08f, 80f, 1f / 60f);
			Assert.True(x >= prev && x <= 10f);
			Assert.True(x - prev <= 80f / 60f + 1e-4f);
			prev = x;
		}
		Assert.True(10f - x < 1e-3f);
	}

	[Fact]
	public void RandomIntRangeExcludesMaxAndLayersHaveTheirNumbers()
	{
		for (int i = 0; i < 200; i++)
		{
			Assert.InRange(Random.Range(0, 3), 0, 2);
			Assert.InRange(Random.Range(-1f, 1f), -1f, 1f);
		}
		Assert.Equal(8, LayerMask.NameToLayer("Obstacles"));
		Assert.Equal(9, LayerMask.NameToLayer("Players"));
		int mask = (LayerMask)(1 << 8);
		Assert.Equal(256, mask);
	}
}
