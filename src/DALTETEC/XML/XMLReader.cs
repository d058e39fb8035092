using System.Text;
using System.Xml;

namespace DALTETEC.XML
{
	public class XMLReader
	{
		/// <summary>
		/// Reads a document; the node returned stands for the document, its children[0] is the
		/// root element.
		/// </summary>
		public XMLNode read(string xmlText)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(xmlText.TrimStart('\uFEFF'));
			return ToNode(doc);
		}

		private static XMLNode ToNode(XmlNode source)
		{
			XMLNode node = new XMLNode();
			node.tagName = source.Name;
			if (source.Attributes != null)
			{
				foreach (XmlAttribute attribute in source.Attributes)
					node.attributes[attribute.Name] = attribute.Value;
			}
			StringBuilder text = new StringBuilder();
			foreach (XmlNode child in source.ChildNodes)
			{
				if (child is XmlElement)
					node.children.Add(ToNode(child));
				else if (child is XmlText || child is XmlCDataSection)
					text.Append(child.Value);
			}
			node.cdata = text.ToString();
			return node;
		}
	}
}
