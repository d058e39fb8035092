using UnityEngine;

namespace DALTETEC.VFX
{
	/// <summary>
	/// A ribbon through the last maxPoints points: each point carries its side vectors, width and
	/// texture coordinates, and a point marked isFirst starts a new segment not joined to the one
	/// before. Length is the distance covered by the points added so far (Reset keeps it, so
	/// texture coordinates derived from it keep running). The engine stand-in's Mesh holds no
	/// geometry, so the ribbon is kept as its points and Flush has nothing more to build.
	/// </summary>
	public class Polyline
	{
		public struct Point
		{
			public Vector3 point;
			public Vector3 tangent;
			public Vector3 normal;
			public float width;
			public float u0;
			public float u1;
			public float v;
			public bool isFirst;
		}

		public float minDistBetweenPoints;
		public float minTimeBetweenPoints;

		protected Point[] points;
		protected int first;
		protected int count;
		protected float length;
		protected float lastAddTime;
		protected Mesh mesh;

		/// <summary>
		/// The material is the renderer's (the caller sets it there); it is not kept here.
		/// </summary>
		public Polyline(string name, int maxPoints, Point initial, Material material)
		{
			points = new Point[maxPoints];
			mesh = new Mesh();
			mesh.name = name;
			Reset(initial);
		}

		public Mesh Mesh
		{
			get { return mesh; }
		}

		public float Length
		{
			get { return length; }
		}

		public Point Back
		{
			get { return points[(first + count - 1) % points.Length]; }
			set { points[(first + count - 1) % points.Length] = value; }
		}

		public void Reset(Point p)
		{
			first = 0;
			count = 1;
			points[0] = p;
			lastAddTime = Time.realtimeSinceStartup;
		}

		/// <summary>
		/// Appends p, dropping the oldest point when full; returns false, adding nothing, when p
		/// (not starting a segment) is nearer to Back than minDistBetweenPoints or comes sooner than
		/// minTimeBetweenPoints after the last point added.
		/// </summary>
		public bool AddPoint(Point p)
		{
			float dist = (p.point - Back.point).magnitude;
			float now = Time.realtimeSinceStartup;
			if (!p.isFirst)
			{
				if (dist < minDistBetweenPoints || now - lastAddTime < minTimeBetweenPoints)
					return false;
				length += dist;
			}
			if (count == points.Length)
			{
				first = (first + 1) % points.Length;
				count--;
			}
			points[(first + count) % points.Length] = p;
			count++;
			lastAddTime = now;
			return true;
		}

		public void Flush()
		{
		}
	}
}
