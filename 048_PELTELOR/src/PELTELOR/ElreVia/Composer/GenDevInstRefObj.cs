/*
 * Holds one instance reference. The declaration and owning module are fixed at construction, while
 * the target function block name and the linked device stay null until callers assign them through
 * the setters.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
	///<summary>
	///Defines an instance of a module, controller or device
	///IGenDevInstRefObj: only for package documentation
	///</summary>
	public class GenDevInstRefObj : IGenDevInstRefObj
	{
		IGenDevModuleObj m_Instance;
		IGenDevInstRefDecl m_Decl;
		/// <summary>
		/// Null until a caller assigns Device; the class itself never links it.
		/// </summary>
		IGenDevDeviceObj m_Device;
		string m_TargetFB;

		public GenDevInstRefObj(IGenDevInstRefDecl decl, IGenDevModuleObj instance)
		{
			m_Decl = decl;
			m_Instance = instance;
		}
		
		public IGenDevInstRefDecl Decl
		{
			get
			{
				return m_Decl;
			}
		}
		
		public string TargetFB
		{
			get
			{
				return m_TargetFB;
			}
			set
			{
				m_TargetFB = value;
			}
		}

		public IGenDevDeviceObj Device
		{
			get
			{
				return m_Device;
			}
			set
			{
				m_Device = value;
			}
		}

		public IGenDevModuleObj ModuleDeviceObj
		{
			get
			{
				return m_Instance;
			}
		}
	}
}
