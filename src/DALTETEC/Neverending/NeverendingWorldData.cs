namespace DALTETEC.Neverending
{
	/// <summary>
	/// A world's data: the pool objects every environment of it shares.
	/// </summary>
	public class NeverendingWorldData<W, E, O> : NeverendingPoolData<O>
	{
		public W id;
	}
}
