using UnityEngine;

namespace DALTETEC.Core
{
	public static class CoreUtils
	{
		/// <summary>
		/// The path of a file next to the game's data file, whose address is Application.srcValue
		/// (its query string dropped); as a URL when asked and the address has no scheme.
		/// </summary>
		public static string GetFullPath(string relativePath, bool asUrl)
		{
			string src = Application.srcValue;
			int query = src.IndexOf('?');
			if (query >= 0)
				src = src.Substring(0, query);
			string path = src.Substring(0, src.LastIndexOf('/') + 1) + relativePath;
			if (asUrl && !path.Contains("://"))
				path = "file://" + path;
			return path;
		}
	}
}
