using System;
using UnityEngine;

namespace DALTETEC.Neverending
{
	/// <summary>
	/// The player's side of the track: it keeps its TrackData on the track and tells its own
	/// GameObject OnBlockChanged(block GameObject) when it enters another block. It never moves
	/// the player.
	/// </summary>
	public class NeverendingPlayer<W, E, BD, BR, O> : MonoBehaviour
		where BD : NeverendingBlockData<W, E>
		where BR : NeverendingBranchData<W, E, BD, O>, new()
	{
		protected TrackData trackData;

		[NonSerialized] private NeverendingBlock<W, E, BD> currentBlock;

		public float GetTrackPosition()
		{
			return trackData.TrackPosition;
		}

		protected void Awake()
		{
			trackData = GetComponent<TrackData>();
		}

		protected void LateUpdate()
		{
			trackData.ForceUpdate();
			if (trackData.Token == null)
				return;
			NeverendingBlock<W, E, BD> block = trackData.Token.gameObject.GetComponentInParent<NeverendingBlock<W, E, BD>>();
			if (block != null && block != currentBlock)
			{
				currentBlock = block;
				gameObject.SendMessage("OnBlockChanged", block.gameObject, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
