using UnityEngine;

namespace DALTETEC.Core
{
	/// <summary>
	/// Debug check: a failed assertion is logged with the call stack and the caller goes on.
	/// </summary>
	public static class Asserts
	{
		public static void Assert(bool condition)
		{
			if (!condition)
				Debug.LogWarning("Assertion failed\n" + System.Environment.StackTrace);
		}
	}
}
