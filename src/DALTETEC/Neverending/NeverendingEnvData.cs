namespace DALTETEC.Neverending
{
	/// <summary>
	/// An environment's data: its own pool objects, looked up before the world's.
	/// </summary>
	public class NeverendingEnvData<E, O> : NeverendingPoolData<O>
	{
		public E id;
	}
}
