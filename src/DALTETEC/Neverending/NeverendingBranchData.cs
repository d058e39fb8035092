using System;
using System.Collections.Generic;

namespace DALTETEC.Neverending
{
	/// <summary>
	/// A branch of the running track: its blocks in track order, the environment new blocks take,
	/// and the geometry branch their tokens go into. wantedFlags and invalidFlags are the flags the
	/// following blocks' configurations should have and must not have.
	/// </summary>
	[Serializable]
	public class NeverendingBranchData<W, E, BD, O> where BD : NeverendingBlockData<W, E>
	{
		public int wantedFlags;
		public int invalidFlags;

		[NonSerialized] internal List<NeverendingBlock<W, E, BD>> blocks = new List<NeverendingBlock<W, E, BD>>();
		[NonSerialized] internal E environment;
		[NonSerialized] internal TrackBranch trackBranch;

		public NeverendingBlock<W, E, BD> GetFirstBlock()
		{
			return blocks.Count > 0 ? blocks[0] : null;
		}

		public NeverendingBlock<W, E, BD> GetLastBlock()
		{
			return blocks.Count > 0 ? blocks[blocks.Count - 1] : null;
		}
	}
}
