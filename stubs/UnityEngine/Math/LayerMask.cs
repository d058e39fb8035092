// A stand-in for the Unity engine: LayerMask with the project's layer table.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		/// <summary>
		/// Layers come from this fixed table; Unity reads the project's layer settings instead.
		/// </summary>
		static readonly Dictionary<string, int> layers = new Dictionary<string, int>
		{
			{ "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 },
			{ "Obstacles", 8 }, { "Players", 9 }
		};

		public int value;

		public static int NameToLayer(string layerName) => layers.TryGetValue(layerName, out int l) ? l : -1;

		public static implicit operator int(LayerMask mask) => mask.value;
		public static implicit operator LayerMask(int mask) => new LayerMask { value = mask };
	}
}
