/*
 * Immutable declarations for device parameters. The base class carries an ID, a parameter ID, an
 * optional connector ID and an element path. The set variant adds the value to write, and the add
 * variant adds a parameter name and type.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PropertyObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
	public class GenDevParameterDecl : IGenDevParameterDecl
	{
		string m_ID;
		long m_ParameterID;
		int? m_ConnectorID;
		/// <summary>
		/// Exposed through ElemPath.
		/// </summary>
		string m_SubElemPath;

		public GenDevParameterDecl(string ID, long paramID, int? conID, string elemPath)
		{
			m_ParameterID = paramID;
			m_ConnectorID = conID;
			m_SubElemPath = elemPath;
			m_ID = ID;
		}
		
		public string ID
		{
			get
			{
				return m_ID;
			}
		}

		public long ParameterID
		{
			get
			{
				return m_ParameterID;
			}
		}

		public int? ConnectorID
		{
			get
			{
				return m_ConnectorID;
			}
		}

		public string ElemPath
		{
			get
			{
				return m_SubElemPath;
			}
		}
	}
	
	public class GenDevSetParameterDecl : GenDevParameterDecl, IGenDevSetParameterDecl
	{
		string m_Value;

		public GenDevSetParameterDecl(string ID, long paramID, int? conID, string elemPath, string value)
			: base(ID, paramID, conID, elemPath)
		{
			m_Value = value;
		}
		
		public string Value
		{
			get
			{
				return m_Value;
			}
		}
	}
	
	public class GenDevAddParameterDecl : GenDevParameterDecl, IGenDevAddParameterDecl
	{
		string m_ParameterName;
		string m_ParameterType;

		/// <summary>
		/// The add variant always passes an empty element path to the base, so ElemPath is "" for
		/// every added parameter.
		/// </summary>
		public GenDevAddParameterDecl(string ID, long paramID, int? conID, string parameterName, string parameterType)
			: base(ID, paramID, conID, "")
		{
			m_ParameterName = parameterName;
			m_ParameterType = parameterType;
		}
		
		public string ParameterName
		{
			get
			{
				return m_ParameterName;
			}
		}
		
		public string ParameterType
		{
			get
			{
				return m_ParameterType;
			}
		}
	}
}
