/*
 * Writes a tree of type nodes as nested XML using a visitor. Each visit method opens an element
 * named for the node kind, writes the node's name and kind-specific fields as XML attributes, and
 * adds an Attributes block through WriteAttributes. It then visits the children by calling Accept
 * with this same visitor and closes the element. All methods share one XmlWriter. The constructor
 * opens a Root element that this class never closes, so the caller must end it after visiting.
 */
using System;
using System.Collections;
using System.Xml;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElem
{
	public class XmlDumpGeneratorVisitor: ITypeNodeVisitor
	{
		#region Constructors (1) 

		public XmlDumpGeneratorVisitor(XmlWriter xml)
		{
			m_writer=xml;
			m_writer.WriteStartElement("Root");
		}

		#endregion Constructors 

		#region Methods (6) 

		// Public Methods (6) 

		public void visit(IBasicTypeNode node)
		{
			m_writer.WriteStartElement("BasicType");
			if(node.Name!=null && node.Name.Length>0)
				m_writer.WriteAttributeString("name", node.Name);
			m_writer.WriteAttributeString("type", node.Type.Name);
			// The value becomes the element's text. Because WriteAttributes runs afterwards, any
			// Attributes child element follows that text.
			if(node.Value!=null && node.Value.ToString().Length>0)
				m_writer.WriteString(node.Value.ToString());
			WriteAttributes(node);
			m_writer.WriteEndElement();
		}

		public void visit(IPointerTypeNode node)
		{
			m_writer.WriteStartElement("PointerType");
			if(node.Name!=null && node.Name.Length>0)
				m_writer.WriteAttributeString("name", node.Name);
			WriteAttributes(node);
			foreach(ITypeNode child in node)
			{
				child.Accept(this);
			}
			m_writer.WriteEndElement();
		}


		public void visit(IArrayTypeNode node)
		{
			m_writer.WriteStartElement("ArrayType");
			if(node.Name!=null && node.Name.Length>0)
				m_writer.WriteAttributeString("name", node.Name);
			m_writer.WriteAttributeString("lowerbound", node.LowerBound.ToString());
			m_writer.WriteAttributeString("upperbound", node.UpperBound.ToString());
			WriteAttributes(node);
			foreach(ITypeNode child in node)
			{
				child.Accept(this);
			}
			m_writer.WriteEndElement();
		}


		public void visit(IStructuredTypeNode node)
		{
			m_writer.WriteStartElement("StructuredType");
			if(node.Name!=null && node.Name.Length>0)
				m_writer.WriteAttributeString("name", node.Name);
			WriteAttributes(node);
			foreach(ITypeNode child in node)
			{
				child.Accept(this);
			}
			m_writer.WriteEndElement();
		}


		public void visit(IDynamicArrayNode node)
		{
			m_writer.WriteStartElement("DynamicArrayType");
			if(node.Name!=null && node.Name.Length>0)
				m_writer.WriteAttributeString("name", node.Name);
			if(node.Type!=null)
				m_writer.WriteAttributeString("type", node.Type.Name);
			WriteAttributes(node);
			foreach(ITypeNode child in node)
			{
				child.Accept(this);
			}
			m_writer.WriteEndElement();
		}


		public void visit(IVisualizationNode node)
		{
			m_writer.WriteStartElement("VisualizationNode");
			if(node.Name!=null && node.Name.Length>0)
				m_writer.WriteAttributeString("name", node.Name);

			// If the lookup throws, an ErrorInReference marker is added. ReferencedVisu may
			// already have been written before the failure.
			try
			{
				m_writer.WriteAttributeString("ReferencedVisu", node.ReferencedVisualization);
				IMetaObjectStub refVisu=Utilities.FindMetaObjectStubInAllProjects(node.ReferencedVisualization);
				// This placeholder stays when no stub matches the reference in any project.
				string objname="Unknown";
				if(refVisu!=null)
				{
					objname=APEnvironment.ObjectMgr.GetFullName(refVisu.ProjectHandle, refVisu.ObjectGuid);
				}
				m_writer.WriteAttributeString("ReferencedVisuName", objname);
			}
			catch
			{
				m_writer.WriteAttributeString("ErrorInReference", "");
			}
			WriteAttributes(node);
			foreach(ITypeNode child in node)
			{
				child.Accept(this);
			}
			WriteAttributes(node);
			m_writer.WriteEndElement();
		}

		#endregion Methods 

		#region Fields (1) 

		XmlWriter m_writer;

		#endregion Fields 

		#region Methods (1) 

		// Private Methods (1) 

		private void WriteAttributes(ITypeNode node)
		{
			// If the node's attributes are not a TypeNodeAttributes, nothing is written.
			TypeNodeAttributes tnAttrs=node.Attributes as TypeNodeAttributes;
			if(tnAttrs!=null)
			{
				// Hashtable.Add throws on a repeated key. Its enumeration order is unspecified, so
				// the Attribute elements can come out in any order.
				Hashtable attrtable=new Hashtable();
				foreach(System.Collections.DictionaryEntry de in tnAttrs)
				{
					attrtable.Add(de.Key, de.Value);
				}
				if(attrtable.Count>0)
				{
					m_writer.WriteStartElement("Attributes");
					foreach(System.Collections.DictionaryEntry de in attrtable)
					{
						string aname=(string)de.Key;
						string avalue=(string)de.Value;
						// Only leading quote characters are stripped before the key is used as an
						// XML attribute name; for example, 'color becomes color. Trailing quotes
						// remain.
						aname=aname.TrimStart('\'', '\"');
						m_writer.WriteStartElement("Attribute");
						// Each entry gets its own Attribute element, with the key as the attribute
						// name.
						m_writer.WriteAttributeString(aname, avalue);
						m_writer.WriteEndElement();
					}
					m_writer.WriteEndElement();
				}
			}
		}

		#endregion Methods 
	}
}
