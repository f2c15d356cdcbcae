using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
	abstract class AbstractEnumGenerator
	{
		private IObject _obj;
		private string _stPrefix;

		internal AbstractEnumGenerator(IObject obj, string stPrefix)
		{
			_stPrefix = stPrefix;
			_obj = obj;
		}

		/// <summary>
		/// A null or empty prefix means plain generation; any other value switches derived classes
		/// to data-source naming.
		/// </summary>
		protected bool CodegenerationForDataSource
		{
			get { return !String.IsNullOrEmpty(_stPrefix); }
		}

		/// <summary>
		/// e.g.
		///		// .Config/UDP/UDP_2_(UDP_1)/Application_PLC_Logik_10
		///		// --> SimpleApp_Application_PLC_Logik_10
		/// </summary>
		protected string FullyQualifiedApplicationName
		{
			get
			{
				// Each read looks up both owning objects again, and the result is the device name,
				// an underscore, then the application name.
				int iProjectHandle = _obj.MetaObject.ProjectHandle;
				IMetaObjectStub metaObjectStubDevice = APEnvironment.ObjectMgrUtilities.FindOwningObject(iProjectHandle, _obj.MetaObject.ObjectGuid, typeof(IDeviceObject));
				IMetaObjectStub metaObjectStubApplication = APEnvironment.ObjectMgrUtilities.FindOwningObject(iProjectHandle, _obj.MetaObject.ObjectGuid, typeof(IApplicationObject));
				return string.Format("{0}_{1}", metaObjectStubDevice.Name, metaObjectStubApplication.Name);
			}
		}

		/// <summary>
		/// Below 3.5.3 this returns an empty string, so the declaration line that would hold the
		/// attribute stays blank.
		/// </summary>
		protected string GetEnumIdentifyingAttribute(string stImplementingClassGuid)
		{
			// used for identifier is input assistance
			string result = string.Empty;
			if (CompilerVersions.GE_V35_3)
			{
				result = string.Format("{{attribute '{0}' := '{1}'}}", "generated_intellisense_item", stImplementingClassGuid);
			}
			return result;
		}
	}
}
