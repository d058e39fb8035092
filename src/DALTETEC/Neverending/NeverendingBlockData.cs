using UnityEngine;
using DALTETEC.Core;

namespace DALTETEC.Neverending
{
	/// <summary>
	/// The data asset a block prefab refers to: its layer names, in index order, and its
	/// configurations, index 0 being the one the track places.
	/// </summary>
	public class NeverendingBlockData<W, E> : ScriptableObject
	{
		public string[] layers = new string[0];
		public NeverendingBlockConf[] configurations = new NeverendingBlockConf[0];

		/// <summary>
		/// Called by the blocks set on every Setup. The configurations need no preparation here;
		/// subclasses read them.
		/// </summary>
		public virtual void Initialize(DALTETECTuple<int, int>[] flagsAndCounts)
		{
		}
	}
}
