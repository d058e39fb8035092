using UnityEngine;
using DALTETEC.Core;

namespace DALTETEC.Neverending
{
	/// <summary>
	/// A set of block prefabs (each with a NeverendingBlock on its root) the track builds from.
	/// </summary>
	public class NeverendingBlocksSet<W, E, BD> : ScriptableObject where BD : NeverendingBlockData<W, E>
	{
		public GameObject[] blocks = new GameObject[0];

		public virtual void Setup(W worldId)
		{
			DALTETECTuple<int, int>[] flagsAndCounts = new DALTETECTuple<int, int>[0];
			foreach (GameObject obj in blocks)
				obj.GetComponent<NeverendingBlock<W, E, BD>>().data.Initialize(flagsAndCounts);
		}
	}
}
