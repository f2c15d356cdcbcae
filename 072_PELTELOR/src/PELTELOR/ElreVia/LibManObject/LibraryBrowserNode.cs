/*
 * Builds the library browser's tree of nodes either from cached XML or from the live object tree,
 * and writes it back to XML. Each constructor fills one node and then recurses over its children,
 * passing itself as their parent, so parent links and child arrays are fixed once built. Save
 * writes the attribute names and formats that the XML constructor reads, so a saved tree reads
 * back with the same values.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.LibManObject
{
	/// <summary>
	/// An object of a library as the library browser shows it: name, type and object guid, the
	/// types of its embedded objects, whether it gives the language model, and the objects below
	/// it. Read from the object tree of the library project or from the browser cache (XML element
	/// "Node"), and written back there.
	/// </summary>
	internal class LibraryBrowserNode : ILibraryBrowserNode
	{
		/// <summary>
		/// Null for a node built with a null parent.
		/// </summary>
		private readonly LibraryBrowserNode _parent;
		/// <summary>
		/// Exposed through Nodes as ILibraryBrowserNode[] by array covariance, and never replaced
		/// after construction.
		/// </summary>
		private readonly LibraryBrowserNode[] _nodes;

		public LibraryBrowserNode(LibraryBrowserNode parent, XmlElement element)
		{
			_parent = parent;
			// GetAttribute returns an empty string for a missing attribute, so a missing name
			// becomes "".
			Name = element.GetAttribute("Name");
			// HasAttribute keeps a missing Comment null rather than "", so Save leaves it out
			// again.
			Comment = element.HasAttribute("Comment") ? element.GetAttribute("Comment") : null;
			// A missing or malformed guid attribute makes new Guid throw, so both guids must be
			// present.
			TypeGuid = new Guid(element.GetAttribute("TypeGuid"));
			ObjectGuid = new Guid(element.GetAttribute("ObjectGuid"));
			// Only the exact text "true", as Save writes it, counts; a missing attribute or "True"
			// gives false.
			ProvidesLanguageModel = element.GetAttribute("ProvidesLanguageModel") == "true";
			IsHidden = element.GetAttribute("IsHidden") == "true";
			List<Guid> embeddedTypeGuids = new List<Guid>();
			// Empty entries are dropped, so an empty or missing attribute gives no guids and a
			// trailing ';' is ignored.
			foreach (string stGuid in element.GetAttribute("EmbeddedTypeGuids").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
				embeddedTypeGuids.Add(new Guid(stGuid));
			EmbeddedTypeGuids = embeddedTypeGuids.ToArray();
			List<LibraryBrowserNode> nodes = new List<LibraryBrowserNode>();
			foreach (XmlNode childNode in element.ChildNodes)
			{
				// Only child elements named "Node" become children; text, comments and other
				// elements are skipped.
				if (childNode is XmlElement && childNode.Name == "Node")
					nodes.Add(new LibraryBrowserNode(this, (XmlElement)childNode));
			}
			_nodes = nodes.ToArray();
		}

		/// <summary>Hidden when the object's signature in the compile context, if there is one, says so.</summary>
		public LibraryBrowserNode(LibraryBrowserNode parent, IMetaObjectStub metaObjectStub, IPreCompileContext pcc)
		{
			_parent = parent;
			// Comment is never set here, so nodes built from the object tree have none.
			Name = metaObjectStub.Name;
			ObjectGuid = metaObjectStub.ObjectGuid;
			// Guid.Empty when the type is null or has no TypeGuidAttribute.
			TypeGuid = GetTypeGuid(metaObjectStub.ObjectType);
			List<Guid> embeddedTypeGuids = new List<Guid>();
			foreach (Type type in metaObjectStub.EmbeddedObjectTypes ?? new Type[0])
				embeddedTypeGuids.Add(GetTypeGuid(type));
			EmbeddedTypeGuids = embeddedTypeGuids.ToArray();
			// IsAssignableFrom(null) is false, so a stub without an object type does not provide
			// the language model.
			ProvidesLanguageModel = typeof(ILanguageModelProvider).IsAssignableFrom(metaObjectStub.ObjectType);
			ISignature signature = pcc != null ? pcc.GetSignature(metaObjectStub.ObjectGuid) : null;
			IsHidden = signature != null && signature.HasAttribute(CompileAttributes.ATTRIBUTE_HIDE);
			List<LibraryBrowserNode> nodes = new List<LibraryBrowserNode>();
			// Each sub-object's stub comes from the same project, and pcc is passed down, so the
			// whole subtree is checked against one compile context.
			foreach (Guid subObjectGuid in metaObjectStub.SubObjectGuids ?? new Guid[0])
				nodes.Add(new LibraryBrowserNode(this, APEnvironment.ObjectMgr.GetMetaObjectStub(metaObjectStub.ProjectHandle, subObjectGuid), pcc));
			_nodes = nodes.ToArray();
		}

		private static Guid GetTypeGuid(Type type)
		{
			TypeGuidAttribute attribute = type != null ? TypeGuidAttribute.FromType(type) : null;
			return attribute != null ? attribute.Guid : Guid.Empty;
		}

		public ILibraryBrowserNode[] Nodes
		{
			get { return _nodes; }
		}

		public ILibraryBrowserNode Parent
		{
			get { return _parent; }
		}

		public string Name { get; private set; }

		public string Comment { get; private set; }

		public bool ProvidesLanguageModel { get; private set; }

		public bool IsHidden { get; private set; }

		public Guid[] EmbeddedTypeGuids { get; private set; }

		public Guid TypeGuid { get; private set; }

		public Guid ObjectGuid { get; private set; }

		public void Save(XmlWriter writer)
		{
			writer.WriteStartElement("Node");
			writer.WriteAttributeString("Name", Name);
			if (Comment != null)
				writer.WriteAttributeString("Comment", Comment);
			// "B" format writes the guid in braces, which the Guid constructor reads back.
			writer.WriteAttributeString("TypeGuid", TypeGuid.ToString("B"));
			writer.WriteAttributeString("ObjectGuid", ObjectGuid.ToString("B"));
			writer.WriteAttributeString("ProvidesLanguageModel", ProvidesLanguageModel ? "true" : "false");
			writer.WriteAttributeString("IsHidden", IsHidden ? "true" : "false");
			// An empty array writes "", which the XML constructor reads back as no guids.
			writer.WriteAttributeString("EmbeddedTypeGuids", string.Join(";", Array.ConvertAll(EmbeddedTypeGuids, g => g.ToString("B"))));
			// Children are written inside this element before it is closed, which gives the
			// nesting that the XML constructor walks.
			foreach (LibraryBrowserNode node in _nodes)
				node.Save(writer);
			writer.WriteEndElement();
		}
	}
}
