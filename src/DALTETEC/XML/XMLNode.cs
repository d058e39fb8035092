using System.Collections.Generic;
using System.Globalization;

namespace DALTETEC.XML
{
	/// <summary>
	/// An element as XMLReader reads it: its tag, its attributes, its element children (as
	/// objects, each an XMLNode) and its text and CDATA content run together in cdata ("" if none).
	/// </summary>
	public class XMLNode
	{
		public string tagName;
		public string cdata = "";
		public Dictionary<string, string> attributes = new Dictionary<string, string>();
		public List<object> children = new List<object>();

		public int GetAttributeAsInt(string name, int defaultValue)
		{
			string text;
			int value;
			if (attributes.TryGetValue(name, out text) && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
				return value;
			return defaultValue;
		}

		/// <summary>
		/// Null when the attribute is absent.
		/// </summary>
		public string GetAttributeAsString(string name)
		{
			string text;
			attributes.TryGetValue(name, out text);
			return text;
		}
	}
}
