using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
	///<summary>
	///Declaration for the IO for a module, controller or device
	///</summary>
	public class GenDevIODecl : IGenDevIODecl
	{
		string m_Parent;
		string m_IOID;

		public GenDevIODecl(string ioid, string parent)
		{
			m_IOID = ioid;
			m_Parent = parent;
		}
		
		public string IOID
		{
			get
			{
				return m_IOID;
			}
		}
		
		public string ParentID
		{
			get
			{
				return m_Parent;
			}
		}
	}
	
	///<summary>
	///Declaration for the set/add connection parameter for a module, controller or device
	///</summary>
	public class GenDevIOConnectionDecl : GenDevIODecl, IGenDevIOConnectionDecl
	{
		/// <summary>
		/// Connection targets use a parameter id, an optional connector id and an element path; a
		/// null connector id means no connector is given.
		/// </summary>
		long m_ParameterID;
		int? m_ConnectorID;
		string m_ElemPath;

		public GenDevIOConnectionDecl(long paramId, string elempath, int? conId, string parent, string ioid)
			: base(ioid, parent)
		{
			m_ParameterID = paramId;
			m_ElemPath = elempath;
			m_ConnectorID = conId;
		}
		
		public long ParameterID
		{
			get
			{
				return m_ParameterID;
			}
		}

		public string ElemPath
		{
			get
			{
				return m_ElemPath;
			}
		}

		public int? ConnectorID
		{
			get
			{
				return m_ConnectorID;
			}
		}
	}
	
	///<summary>
	///Declaration for the demand for a module, controller or device
	///</summary>
	public class GenDevIODemandDecl : GenDevIODecl, IGenDevIODemandDecl
	{
		List<string> m_Properties;
		string m_Desc;

		public GenDevIODemandDecl(List<string> props, string parent, string desc, string ioid)
			: base(ioid, parent)
		{
			// The list is kept by reference, so later changes by the caller show up through
			// Properties, which is read-only only for callers.
			m_Properties = props;
			m_Desc = desc;
		}

		public string Desc
		{
			get
			{
				return m_Desc;
			}
		}
		
		public IList<string> Properties
		{
			get
			{
				return m_Properties.AsReadOnly();
			}
		}
	}
}
