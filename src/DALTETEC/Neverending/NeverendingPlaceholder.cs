using System;
using UnityEngine;

namespace DALTETEC.Neverending
{
	/// <summary>
	/// A spot inside a block that shows a pooled object while it is active: on enable it takes an
	/// instance of id (from its block's environment pools, then the world's) and puts it at
	/// localPosition with the placeholder's rotation; on disable it gives it back.
	/// </summary>
	public class NeverendingPlaceholder<W, E, BD, BR, O> : MonoBehaviour
		where BD : NeverendingBlockData<W, E>
		where BR : NeverendingBranchData<W, E, BD, O>, new()
	{
		public O id;
		public Vector3 localPosition;

		[NonSerialized] protected NeverendingPoolObject<O> instance;

		protected void OnEnable()
		{
			NeverendingTrack<W, E, BD, BR, O> track = Manager<NeverendingTrack<W, E, BD, BR, O>>.Get();
			if (track == null)
				return;
			NeverendingBlock<W, E, BD> block = gameObject.GetComponentInParent<NeverendingBlock<W, E, BD>>();
			instance = track.TakePoolObject(id, block != null ? block.GetActiveEnvironment() : default(E));
			if (instance == null)
				return;
			instance.transform.position = transform.TransformPoint(localPosition);
			instance.transform.rotation = transform.rotation;
			instance.placeholder = this;
			instance.gameObject.SetActive(true);
			instance.gameObject.SendMessage("PoolObject_AfterPlacing", SendMessageOptions.DontRequireReceiver);
		}

		protected void OnDisable()
		{
			if (instance == null)
				return;
			NeverendingPoolObject<O> released = instance;
			instance = null;
			// Someone else may have freed it already, and it may be shown elsewhere since.
			if (released.placeholder == this)
				released.PoolCollection.Free(released);
		}
	}
}
