/// <summary>
/// The game takes pool objects as PELBEDOR_Track.Instance.Instantiate(id) into a PELBEDOR_PoolObject.
/// The generic track cannot return the game's pool-object type, so this glue does it (the engine's
/// static Instantiate takes no id, so the call lands here).
/// </summary>
public static class PELBEDOR_TrackInstantiate
{
	public static PELBEDOR_PoolObject Instantiate(this PELBEDOR_Track track, PELBEDOR.PELBEDOR_Objects id)
	{
		return (PELBEDOR_PoolObject)track.InstantiatePoolObject(id);
	}
}
