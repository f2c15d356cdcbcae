/*
 * Reports whether a device's target settings enable customized online functionality: it looks up
 * the settings by the device's identification, reads the flag from them, and returns false for a
 * null device.
 */
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.Ethercat {
    internal class CustomizedOnlineHelper {
        public static bool HasCustomizedOnlineFunctionality(IDeviceObject deviceObject) {
            if (deviceObject != null) {
                IDeviceIdentification identity = deviceObject.DeviceIdentification;
                ITargetSettings settings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(identity);

                return LocalTargetSettings.CustomizedOnlineMgr.GetBoolValue(settings);
            } else {
                return false;
            }
        }
    }
}
