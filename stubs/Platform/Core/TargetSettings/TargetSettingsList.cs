// Stand-in for the platform's target settings of the devices: one TargetSettings per device
// identification (type, id and version), made empty on first request.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.Core.TargetSettings
{
    public class TargetSettingsList : ITargetSettingsList
    {
        readonly Dictionary<string, TargetSettings> _settings = new Dictionary<string, TargetSettings>();

        public ITargetSettings GetTargetSettingsById(IDeviceIdentification deviceIdentification)
        {
            string key = deviceIdentification == null ? string.Empty
                : deviceIdentification.Type + "/" + deviceIdentification.Id + "/" + deviceIdentification.Version;
            TargetSettings settings;
            if (!_settings.TryGetValue(key, out settings))
                _settings[key] = settings = new TargetSettings();
            return settings;
        }
    }
}
