/*
 * Finds the device identification of a device's stub and, from it, the target settings of that
 * device. The settings are fetched once when the object is built. SupportedByPlc reads the text
 * list setting from them on each access.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.TextList
{
	/// <summary>
	/// The text list target setting of one device: whether text lists may be inserted below it
	/// ("textlist\supportedbydevice", true where the device names no value).
	/// </summary>
	internal class Targetsettings
	{
		private const string SUPPORTED_BY_DEVICE = "textlist\\supportedbydevice";

		private ITargetSettings _ts;

		public Targetsettings(IMetaObjectStub mosDevice)
		{
			if (mosDevice == null)
				throw new ArgumentNullException("mosDevice");
			// The settings are resolved once here, so a device change made after construction is
			// not seen by SupportedByPlc.
			_ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(GetDeviceIdentification(mosDevice));
		}

		public bool SupportedByPlc
		{
			get { return APEnvironment.TargetSettingsProvider.GetSetting(SUPPORTED_BY_DEVICE).GetBoolValue(_ts); }
		}

		private static IDeviceIdentification GetDeviceIdentification(IMetaObjectStub mosDevice)
		{
			// The stub's properties are tried first, and the first IDeviceProperty found wins, so
			// the device object need not be loaded.
			foreach (IObjectProperty property in mosDevice.Properties)
			{
				IDeviceProperty deviceProperty = property as IDeviceProperty;
				if (deviceProperty != null)
					return deviceProperty.DeviceIdentification;
			}
			// The object is loaded only when no property carries the identification; the cast
			// throws InvalidCastException if the object is not an IDeviceObject.
			IDeviceObject device = (IDeviceObject)APEnvironment.ObjectMgr.GetObjectToRead(mosDevice.ProjectHandle, mosDevice.ObjectGuid).Object;
			return device.DeviceIdentification;
		}
	}
}
