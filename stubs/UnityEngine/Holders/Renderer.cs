// A stand-in for the Unity engine: renderers only hold the values the code sets; nothing is drawn.
namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] shared = new Material[0];

		public bool enabled = true;
		public int sortingOrder;

		public Material[] sharedMaterials
		{
			get { return (Material[])shared.Clone(); }
			set { shared = value == null ? new Material[0] : (Material[])value.Clone(); }
		}

		public Material sharedMaterial
		{
			get { return shared.Length > 0 ? shared[0] : null; }
			set { Material[] m = shared.Length > 0 ? (Material[])shared.Clone() : new Material[1]; m[0] = value; shared = m; }
		}

		// Reading material(s) gives this renderer its own copies, as Unity does.
		public Material material
		{
			get { return materials.Length > 0 ? shared[0] : null; }
			set { sharedMaterial = value; }
		}

		public Material[] materials
		{
			get
			{
				Material[] m = (Material[])shared.Clone();
				for (int i = 0; i < m.Length; i++)
					if (m[i] != null && m[i].owner != this)
						m[i] = new Material(m[i]) { owner = this };
				shared = m;
				return (Material[])m.Clone();
			}
			set { sharedMaterials = value; }
		}

		// Placeholders have no mesh: a unit box at the object, scaled as the object.
		public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
	}
}
