using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.TrendRecordingObjects
{
	internal static class Utilities
	{
		/// <summary>
		/// Whether the runtime of the device that the object stands below has trend recording
		/// switched off (target setting trendrecording\disabled). An object outside a project or
		/// without a device above it is not disabled.
		/// </summary>
		internal static bool IsTrendRecordingDisabled(IObject obj)
		{
			IMetaObject metaObject = obj.MetaObject;
			if (null == metaObject)
			{
				return false;
			}
			IMetaObjectStub deviceStub = APEnvironment.ObjectMgrUtilities.FindOwningObject(metaObject.ProjectHandle, metaObject.ObjectGuid, typeof(IDeviceObject));
			if (null == deviceStub)
			{
				return false;
			}
			IDeviceObject device = APEnvironment.ObjectMgr.GetObjectToRead(metaObject.ProjectHandle, deviceStub.ObjectGuid).Object as IDeviceObject;
			ITargetSettings targetSettings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(device.DeviceIdentification);
			return LocalTargetSettings.TrendRecordingDisabled.GetBoolValue(targetSettings);
		}
	}
}
