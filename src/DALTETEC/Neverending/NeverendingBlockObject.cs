using UnityEngine;

namespace DALTETEC.Neverending
{
	/// <summary>
	/// Marks a GameObject inside a block as part of a layer: layer is one of the names in the
	/// block data's layers. The block shows and hides it with that layer.
	/// </summary>
	public class NeverendingBlockObject : MonoBehaviour
	{
		public string layer;
	}
}
