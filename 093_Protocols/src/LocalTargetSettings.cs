/*
 * Registers a boolean target setting with the target settings manager and reads its value for a
 * given device. Registration runs once, lazily, on the first lookup, and the returned handle is
 * stored in a dictionary keyed by path. GetBoolValue then resolves the device's target settings
 * and asks the registered handle for the boolean value.
 */
namespace Protocols
{
    using System;
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Device;
    using PELTELOR.ElreVia.Core.TargetSettings;

    [TypeGuid("{61c141d7-e388-4f29-b404-6c7077822b68}")]
    internal class LocalTargetSettings : ITargetSettingsUser
    {
        private static readonly Lazy<TargetSettings> Settings =
            new Lazy<TargetSettings>(() =>
                {
                    TargetSettings localSettings = new TargetSettings();
                    var mgr = (ITargetSettingsManager2)ComponentManager.Singleton.GetSystemInstance<ITargetSettingsManager>();

                    RegisterSetting(path: "mastertool_configuration\\diagnostics\\install_gvl_module_diagnostics", localSettings: localSettings, mgr: mgr);

                    return localSettings;
                });

        /// <summary>
        /// The path must match the registered one exactly, or the dictionary indexer in
        /// GetBoolValue throws KeyNotFoundException.
        /// </summary>
        internal static bool ShouldInstallGvlModuleDiagnostics(IDeviceIdentification deviceIdentification) => GetBoolValue(deviceIdentification, "mastertool_configuration\\diagnostics\\install_gvl_module_diagnostics");

        internal static bool GetBoolValue(IDeviceIdentification deviceIdentification, string path)
        {
            IRegisteredTargetSetting setting = Settings.Value[path];
            ITargetSettings settings = SystemInstances.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceIdentification);
            bool value = setting.GetBoolValue(settings);
            return value;
        }

        static void RegisterSetting(string path, TargetSettings localSettings, ITargetSettingsManager2 mgr)
        {
            // Dictionary.Add throws on a duplicate key, so each path can be registered only once
            // per dictionary.
            localSettings.Add(key: path, value: mgr.RegisterSetting(path, true, string.Empty, string.Empty, null, null));
        }

        class TargetSettings : Dictionary<string, IRegisteredTargetSetting>
        {
        }
    }
}
