using System;
using UnityEngine;

namespace DALTETEC.Neverending
{
	/// <summary>
	/// What world and environment data share: the pool-object prefabs (each with a
	/// NeverendingPoolObject on its root) and, between Setup and Destroy, the pool built from them.
	/// </summary>
	public abstract class NeverendingPoolData<O> : ScriptableObject
	{
		public GameObject[] poolObjects = new GameObject[0];

		[NonSerialized] protected NeverendingPoolCollection<O> pool;

		internal NeverendingPoolCollection<O> Pool
		{
			get { return pool; }
		}

		public virtual void Setup()
		{
			pool = new NeverendingPoolCollection<O>(name, poolObjects);
		}

		public virtual void Destroy()
		{
			if (pool != null)
				pool.Destroy();
			pool = null;
		}

		public bool IsInitialized()
		{
			return pool != null;
		}
	}
}
