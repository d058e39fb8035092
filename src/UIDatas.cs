/*
 * A manager subclass whose Awake only forwards to the base.
 */
using UnityEngine;

public class UIDatas : Manager<UIDatas>
{	
	void Awake()
	{
		// Forwards explicitly so the base Manager's Awake still runs.
		base.Awake();
	}
}
