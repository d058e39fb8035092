using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Where its object is on the track: the token under it, the position along and across it. The
/// values change only on ForceUpdate, which projects the transform's position.
/// </summary>
public class TrackData : MonoBehaviour
{
	// A projection this far (world units) past a token's end still counts as on it.
	const float Tolerance = 0.001f;

	public Track track;
	public int branchesMask;

	[System.NonSerialized] protected Token token;
	[System.NonSerialized] protected float longitudinal;
	[System.NonSerialized] protected float trasversal;
	[System.NonSerialized] protected float trackPosition;
	[System.NonSerialized] protected Vector3 tokenTangent;

	/// <summary>
	/// The token under the object, or null when it is off the placed track.
	/// </summary>
	public Token Token
	{
		get { return token; }
	}

	public bool IsOnToken
	{
		get { return token != null; }
	}

	/// <summary>
	/// The token's branch, or the track's root branch when off the track.
	/// </summary>
	public TrackBranch TrackBranch
	{
		get { return token != null && token.TrackBranch != null ? token.TrackBranch : (track != null ? track.RootBranch : null); }
	}

	public float TrackPosition
	{
		get { return trackPosition; }
	}

	public float Longitudinal
	{
		get { return longitudinal; }
	}

	public float Trasversal
	{
		get { return trasversal; }
	}

	public Vector3 TokenTangent
	{
		get { return tokenTangent; }
	}

	/// <summary>
	/// Looks from the last token towards its neighbours first, then over every placed token, taking
	/// the nearest axis. Off the track, Token becomes null and the other values stay.
	/// </summary>
	public void ForceUpdate()
	{
		Vector3 position = transform.position;
		float l, t;
		if (token != null && token.TrackBranch != null)
		{
			List<Token> tokens = token.TrackBranch.tokens;
			int step = 0;
			for (int i = tokens.IndexOf(token); i >= 0 && i < tokens.Count; i += step)
			{
				tokens[i].WorldToToken(position, out l, out t);
				if (IsOn(tokens[i], l))
				{
					Set(tokens[i], l, t);
					return;
				}
				int dir = l > 1.0f ? 1 : -1;
				if (step != 0 && dir != step)
					break;
				step = dir;
			}
		}
		Token best = null;
		float bestL = 0.0f, bestT = 0.0f, bestDistance = float.MaxValue;
		if (track != null)
			foreach (TrackBranch branch in track.branches)
				foreach (Token candidate in branch.tokens)
				{
					candidate.WorldToToken(position, out l, out t);
					if (!IsOn(candidate, l))
						continue;
					Vector3 axis = Vector3.zero, tangent = Vector3.zero;
					candidate.TokenToWorld(l, 0.0f, ref axis, ref tangent);
					float distance = (position - axis).sqrMagnitude;
					if (distance < bestDistance)
					{
						best = candidate;
						bestL = l;
						bestT = t;
						bestDistance = distance;
					}
				}
		if (best == null)
			token = null;
		else
			Set(best, bestL, bestT);
	}

	public void ResetData()
	{
		token = null;
		longitudinal = 0.0f;
		trasversal = 0.0f;
		trackPosition = 0.0f;
		tokenTangent = Vector3.zero;
	}

	static bool IsOn(Token candidate, float l)
	{
		float margin = Tolerance / candidate.Length;
		return l >= -margin && l <= 1.0f + margin;
	}

	void Set(Token onToken, float l, float t)
	{
		token = onToken;
		longitudinal = l;
		trasversal = t;
		trackPosition = onToken.BeginTrackPosition + l * onToken.Length;
		Vector3 axis = Vector3.zero;
		onToken.TokenToWorld(l, 0.0f, ref axis, ref tokenTangent);
	}
}
