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
			get { return shared.Length > 0 ? Own(0) : null; }
			set { sharedMaterial = value; }
		}

		public Material[] materials
		{
			get
			{
				for (int i = 0; i < shared.Length; i++)
					Own(i);
				return (Material[])shared.Clone();
			}
		}

		Material Own(int i)
		{
			if (shared[i] != null && shared[i].owner != this)
			{
				Material[] m = (Material[])shared.Clone();
				m[i] = new Material(shared[i]) { owner = this };
				shared = m;
			}
			return shared[i];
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
