using System.Xml;

namespace PELTELOR.ElreVia.ObjectCommands
{
	/// <summary>Copies parts of an XML document from a reader to a writer.</summary>
	internal static class XmlHelper
	{
		/// <summary>
		/// Writes the content of the reader's current element (its child nodes, not the element's own
		/// tags) and leaves the reader on the element's end tag.
		/// </summary>
		internal static void DumpInnerXml(XmlWriter writer, XmlReader reader)
		{
			if (reader.IsEmptyElement)
				return;
			int nDepth = reader.Depth;
			reader.Read();
			while (!reader.EOF && !(reader.NodeType == XmlNodeType.EndElement && reader.Depth == nDepth))
				writer.WriteNode(reader, true);
			writer.Flush();
		}
	}
}
