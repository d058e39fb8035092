using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The placed track: its branches of tokens, the first being the root. It sits next to the
/// NeverendingTrack, which places and removes the tokens of its blocks.
/// </summary>
public class Track : MonoBehaviour
{
	internal readonly List<TrackBranch> branches = new List<TrackBranch>();

	internal TrackBranch RootBranch
	{
		get { return branches.Count > 0 ? branches[0] : null; }
	}

	/// <summary>
	/// Evaluates along branch, or along the root when branch is null or no longer holds tokens.
	/// </summary>
	public Token EvaluateAt(TrackBranch branch, float trackPosition, float trasversal, int branchesMask, ref Vector3 position, ref Vector3 tangent)
	{
		if (branch == null || branch.tokens.Count == 0)
			branch = RootBranch;
		return branch == null ? null : branch.EvaluateAt(trackPosition, trasversal, ref position, ref tangent, branchesMask);
	}

	internal TrackBranch AddBranch()
	{
		TrackBranch branch = new TrackBranch();
		branches.Add(branch);
		return branch;
	}

	internal void RemoveBranch(TrackBranch branch)
	{
		branch.Clear();
		branches.Remove(branch);
	}
}
