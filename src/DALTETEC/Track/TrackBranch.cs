using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A run of placed tokens in track order, each starting where the previous one ends.
/// </summary>
public class TrackBranch
{
	internal readonly List<Token> tokens = new List<Token>();

	/// <summary>
	/// Axis point (plus trasversal) and tangent at a track position; before the first token or past
	/// the last one it goes on along the end tangent. Returns the token used, null when empty.
	/// branchesMask would pick child branches at forks; this track does not fork.
	/// </summary>
	public Token EvaluateAt(float trackPosition, float trasversal, ref Vector3 position, ref Vector3 tangent, int branchesMask = 0)
	{
		Token token = Find(trackPosition);
		if (token != null)
			token.TokenToWorld((trackPosition - token.beginTrackPosition) / token.Length, trasversal, ref position, ref tangent);
		return token;
	}

	public Token EvaluateAt(float trackPosition, float trasversal, out Vector3 position, out Vector3 tangent)
	{
		position = Vector3.zero;
		tangent = Vector3.zero;
		return EvaluateAt(trackPosition, trasversal, ref position, ref tangent, 0);
	}

	internal void Insert(int index, Token token, float beginTrackPosition)
	{
		token.branch = this;
		token.beginTrackPosition = beginTrackPosition;
		tokens.Insert(index, token);
	}

	internal void Remove(Token token)
	{
		if (tokens.Remove(token))
			token.branch = null;
	}

	internal void Clear()
	{
		foreach (Token token in tokens)
			token.branch = null;
		tokens.Clear();
	}

	Token Find(float trackPosition)
	{
		foreach (Token token in tokens)
			if (trackPosition < token.beginTrackPosition + token.Length)
				return token;
		return tokens.Count > 0 ? tokens[tokens.Count - 1] : null;
	}
}
