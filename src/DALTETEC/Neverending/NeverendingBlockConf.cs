using System;

namespace DALTETEC.Neverending
{
	/// <summary>
	/// A configuration of a block: the layers it shows (indices into the block data's layers) and
	/// its flags, which the next block receives as its previous block's flags.
	/// </summary>
	[Serializable]
	public class NeverendingBlockConf
	{
		public string name;
		public int flags;
		public int[] layers;
	}
}
