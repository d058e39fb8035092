using UnityEngine;

/// <summary>
/// A stretchable panel of width by height local units, growing right and up from its position.
/// Nothing draws it here: it holds its size, color and sorting order.
/// </summary>
[AddComponentMenu("DALTETEC/UI/UINineSlice")]
public class UINineSlice : MonoBehaviour
{
	public Color color = Color.white;
	public float width = 1.0f;
	public float height = 1.0f;
	public int sortingOrder = 0;

	/// <summary>
	/// Would rebuild the mesh with the current size and color; with no mesh, the values stand as set.
	/// </summary>
	public void ApplyParameters()
	{
	}

	/// <summary>
	/// The panel's box in world space.
	/// </summary>
	public Bounds GetBounds()
	{
		Vector3 min = transform.position;
		Vector3 max = transform.TransformPoint(new Vector3(width, height, 0));
		Vector3 center = (min + max) * 0.5f;
		Vector3 size = new Vector3(Mathf.Abs(max.x - min.x), Mathf.Abs(max.y - min.y), Mathf.Abs(max.z - min.z));

		return new Bounds(center, size);
	}
}
