/*
 * Holds the id and parent id of an instance reference; the demand subclass adds a description and
 * a property list.
 */
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
	public class GenDevInstRefDecl : IGenDevInstRefDecl
	{
		String m_InstRefID;
		String m_ParentID;

		public GenDevInstRefDecl(String instRefID, String parentID)
		{
			m_InstRefID = instRefID;
			m_ParentID = parentID;
		}

		#region IGenDevInstRef Members

		public string InstRefID
		{
			get { return m_InstRefID; }
		}

		public string ParentID
		{
			get { return m_ParentID; }
		}

		#endregion

	}

	public class GenDevInstRefDemandDecl : GenDevInstRefDecl, IGenDevInstRefDemandDecl
	{
		String m_Desc;
		List<String> m_Props;
		public GenDevInstRefDemandDecl(String instRefID, String parentID, List<String> props, String desc) :
			base(instRefID, parentID)
		{
			m_Desc = desc;
			m_Props = props;
		}

		#region IGenDevInstRefDemand Members

		public IList<string> Properties
		{
			// Returns a read-only wrapper over the list passed to the constructor, so later
			// changes to that list still show through.
			get { return m_Props.AsReadOnly(); }
		}

		public string Desc
		{
			get { return m_Desc; }
		}

		#endregion
	}
}
