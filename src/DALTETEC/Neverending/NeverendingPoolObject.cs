using System;
using UnityEngine;

namespace DALTETEC.Neverending
{
	/// <summary>
	/// On the root of every pooled prefab. placeholder is the placeholder showing it, null for an
	/// object taken with the track's Instantiate; PoolCollection.Free gives it back.
	/// </summary>
	public class NeverendingPoolObject<O> : MonoBehaviour
	{
		public O id;

		[NonSerialized] public MonoBehaviour placeholder;
		[NonSerialized] internal NeverendingPoolCollection<O> pool;
		[NonSerialized] internal bool isFree;

		public NeverendingPoolCollection<O> PoolCollection
		{
			get { return pool; }
		}
	}
}
