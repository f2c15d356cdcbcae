// Stand-in for the platform's target settings manager: the settings that the parts register (path,
// default, description, runtime component, version range) and the target settings of the devices.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.TargetSettings
{
    [SystemInterface("_3S.ElreVia.Core.TargetSettings.ITargetSettingsManager")]
    public class TargetSettingsManager : ITargetSettingsManager2
    {
        readonly Dictionary<string, RegisteredTargetSetting> _registered = new Dictionary<string, RegisteredTargetSetting>(StringComparer.OrdinalIgnoreCase);
        TargetSettingsList _settings = new TargetSettingsList();

        public ITargetSettingsList Settings
        {
            get { return _settings; }
        }

        /// <summary>The settings registered so far, by path.</summary>
        public IDictionary<string, RegisteredTargetSetting> Registered
        {
            get { return _registered; }
        }

        /// <summary>Forgets the target settings of the devices (the registered settings stay).</summary>
        public void Reload()
        {
            _settings = new TargetSettingsList();
        }

        public IRegisteredTargetSetting RegisterSetting(string path, object defaultValue)
        {
            return RegisterSetting(path, defaultValue, defaultValue, string.Empty, string.Empty, null, null);
        }

        public IRegisteredTargetSetting RegisterSetting(string path, object defaultValue, string description, string component, Version minVersion, Version maxVersion)
        {
            return RegisterSetting(path, defaultValue, defaultValue, description, component, minVersion, maxVersion);
        }

        public IRegisteredTargetSetting RegisterSetting(string path, object defaultValue, object recommendedValue, string description, string component, Version minVersion, Version maxVersion)
        {
            return Register(new RegisteredTargetSetting(path, defaultValue, recommendedValue, description, component, minVersion, maxVersion, false));
        }

        public IRegisteredTargetSetting RegisterDynamicSection(string path, string description, string component, Version minVersion, Version maxVersion)
        {
            return Register(new RegisteredTargetSetting(path, null, null, description, component, minVersion, maxVersion, true));
        }

        RegisteredTargetSetting Register(RegisteredTargetSetting setting)
        {
            _registered[setting.Path] = setting;
            return setting;
        }
    }
}
