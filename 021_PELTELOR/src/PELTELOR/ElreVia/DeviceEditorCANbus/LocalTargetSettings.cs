using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    [TypeGuid("{A3791556-8D52-468F-957E-CBB810C4436F}")]
    class LocalTargetSettings : ITargetSettingsUser
    {
        /// <summary>
        /// Looked up again on each access, with the path as the key into the target settings.
        /// </summary>
        internal static IRegisteredTargetSetting UpdateOnlyDeviceVersion
        {
            get
            {
                return APEnvironment.TargetSettingsProvider.GetSetting("deviceconfiguration\\update-only-device-version");
            }
        }
    }
}
