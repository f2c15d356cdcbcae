using System;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.PropertyObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
	///<summary>
	///Declaration for the device for a module, controller or device
	///</summary>
	public class GenDevDeviceDecl : IGenDevDeviceDecl
	{
		string m_Parent;
		string m_DevID;
		
		public GenDevDeviceDecl(string devid, string parent)
		{
			m_DevID = devid;
			m_Parent = parent;
		}
		
		public string DeviceID
		{
			get
			{
				return m_DevID;
			}
		}

		/// <summary>
		/// Null means any device found in the parent modules may be the parent; otherwise the
		/// parent is matched by DeviceID, ignoring case.
		/// </summary>
		public string ParentDeviceID
		{
			get
			{
				return m_Parent;
			}
		}
	}
	
	///<summary>
	///Declaration for the device identified by device profile id (and optional version) for a module, controller or device
	///</summary>
	public class GenDevDeviceIdentificationIDDecl : GenDevDeviceDecl, IGenDevDeviceIDDecl
	{
		int m_Type;
		string m_Id;
		string m_Version;

		public GenDevDeviceIdentificationIDDecl(int type, string id, string version, string parent, string devid)
			: base(devid, parent)
		{
			m_Type = type;
			m_Id = id;
			// A version of "*", in any case, is resolved once, at construction, to the newest
			// version available for type and id.
			if(GenH.StrEqCI(version,"*"))
			{
				m_Version = DGH.NewestDeviceVersion(type, id);
			}
			else
			{
				m_Version = version;
			}
		}
		
		public int Type
		{
			get
			{
				return m_Type;
			}
		}

		public string Id
		{
			get
			{
				return m_Id;
			}
		}

		public string Version
		{
			get
			{
				return m_Version;
			}
		}
	}
	
	///<summary>
	///Declaration for the device identified by module profile id (and optional version) for a module, controller or device
	///</summary>
	public class GenDevModuleIdentificationIDDecl : GenDevDeviceDecl, IGenDevDeviceIDDecl
	{
		int m_Type;
		string m_Id;
		string m_ModuleId;
		string m_Version;

		public GenDevModuleIdentificationIDDecl(int type, string id, string moduleId, string version, string parent, string devid)
			: base(devid, parent)
		{
			m_Type = type;
			m_Id = id;
			m_ModuleId = moduleId;
			// The newest version is looked up by type and id only; moduleId plays no part in it.
			if(GenH.StrEqCI(version, "*"))
			{
				m_Version = DGH.NewestDeviceVersion(type, id);
			}
			else
			{
				m_Version = version;
			}
		}
		
		public int Type
		{
			get
			{
				return m_Type;
			}
		}

		public string Id
		{
			get
			{
				return m_Id;
			}
		}

		public string Version
		{
			get
			{
				return m_Version;
			}
		}

		public string ModuleId
		{
			get
			{
				return m_ModuleId;
			}
		}
	}
	
	///<summary>
	///Declaration for the wildcard for a module, controller or device
	///</summary>
	public class GenDevWildcardDecl : GenDevDeviceDecl, IGenDevWildcardDecl
	{
		string m_WildType;
		string m_Desc;

		public GenDevWildcardDecl(string wildtype, string desc, string devid, string parent)
			: base(devid, parent)
		{
			m_Desc = desc;
			m_WildType = wildtype;
		}

		public string Description
		{
			get
			{
				return m_Desc;
			}
		}

		public string WildcardType
		{
			get
			{
				return m_WildType;
			}
		}
	}
	
	///<summary>
	///Declaration for the flexible wildcard for a module, controller or device
	///</summary>
	public class GenDevFlexiWildcardDecl : GenDevWildcardDecl, IGenDevFlexiWildcardDecl
	{
		int m_Max;
		public GenDevFlexiWildcardDecl(string wildtype, string desc, string devid, string parent, int max)
			: base(wildtype, desc, devid, parent)
		{
			m_Max = max;
		}
		
		/// <summary>
		/// Upper limit for the shared device list of a flexible wildcard; AddDevice refuses once
		/// the count reaches it.
		/// </summary>
		public int MaxDevices
		{
			get
			{
				return m_Max;
			}
		}
	}
}
