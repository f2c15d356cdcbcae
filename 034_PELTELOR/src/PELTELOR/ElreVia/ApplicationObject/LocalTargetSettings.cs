/*
 * Exposes named runtime target settings as static properties, each resolved by its path through
 * the target settings provider. Callers then read a value from one device's target settings, as
 * TargetMemorySettings.RestoreDefaults does with GetIntValue on the four memory-layout sizes.
 * Paths are backslash-separated keys, and the boot project flags sit one level deeper under
 * runtime_features\boot_project. The class holds no state of its own, so every value it yields
 * comes from the provider at the time of the call.
 */
using System;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ApplicationObject
{
    /// <summary>
    /// The TypeGuid attribute gives this settings user a fixed type identity.
    /// </summary>
    [TypeGuid("{4797F132-A876-490D-B67E-595D5DFAB18C}")]
    class LocalTargetSettings : ITargetSettingsUser
    {
        /// <summary>
        /// Every getter calls GetSetting again on each access. Nothing is cached, so a value read
        /// twice comes from two separate lookups.
        /// </summary>
        internal static IRegisteredTargetSetting Version { get { return APEnvironment.TargetSettingsProvider.GetSetting("runtime_identification\\version"); } }
        internal static IRegisteredTargetSetting CompactDownload { get { return APEnvironment.TargetSettingsProvider.GetSetting("runtime_features\\compact_download"); } }
        internal static IRegisteredTargetSetting EncryptedDownloadSupported { get { return APEnvironment.TargetSettingsProvider.GetSetting("runtime_features\\encrypted_download_supported"); } }
        internal static IRegisteredTargetSetting DynamicMemorySupported { get { return APEnvironment.TargetSettingsProvider.GetSetting("runtime_features\\dynamic_memory_supported"); } }
        internal static IRegisteredTargetSetting DefaultDynamicMemorySize { get { return APEnvironment.TargetSettingsProvider.GetSetting("runtime_features\\default_dynamic_memory_size"); } }
        internal static IRegisteredTargetSetting DefaultForApplicationInfoDownload { get { return APEnvironment.TargetSettingsProvider.GetSetting("runtime_features\\default_for_application_info_download"); } }
        internal static IRegisteredTargetSetting MaxNumberOfApps { get { return APEnvironment.TargetSettingsProvider.GetSetting("runtime_features\\max_number_of_apps"); } }
        internal static IRegisteredTargetSetting FixedAppName { get { return APEnvironment.TargetSettingsProvider.GetSetting("runtime_features\\fixed_app_name"); } }
        /// <summary>
        /// The boot project defaults and their tag share the nested boot_project group, so their
        /// paths carry one more segment than the other runtime_features entries.
        /// </summary>
        internal static IRegisteredTargetSetting BootProjectOnDownloadDefault { get { return APEnvironment.TargetSettingsProvider.GetSetting("runtime_features\\boot_project\\boot_project_on_download_default"); } }
        internal static IRegisteredTargetSetting BootProjectOnOnlineChangeDefault { get { return APEnvironment.TargetSettingsProvider.GetSetting("runtime_features\\boot_project\\boot_project_on_online_change_default"); } }
        internal static IRegisteredTargetSetting RemindBootProjectDefault { get { return APEnvironment.TargetSettingsProvider.GetSetting("runtime_features\\boot_project\\remind_boot_project_default"); } }
        internal static IRegisteredTargetSetting SupportBootProjectOnOnlineChange { get { return APEnvironment.TargetSettingsProvider.GetSetting("runtime_features\\boot_project\\support_boot_project_on_online_change"); } }
        internal static IRegisteredTargetSetting BootProjectOnDownloadTag { get { return APEnvironment.TargetSettingsProvider.GetSetting("runtime_features\\boot_project\\boot_project_on_download_tag"); } }
        internal static IRegisteredTargetSetting OnlineChangeSupported { get { return APEnvironment.TargetSettingsProvider.GetSetting("runtime_features\\online_change_supported"); } }
        internal static IRegisteredTargetSetting DeviceApplicationDisabled { get { return APEnvironment.TargetSettingsProvider.GetSetting("runtime_features\\disable_device_application"); } }
        /// <summary>
        /// The byte order setting takes its path from a shared CGConstants constant rather than
        /// from a literal string.
        /// </summary>
        internal static IRegisteredTargetSetting MotorolaByteOrder { get { return APEnvironment.TargetSettingsProvider.GetSetting(Core.LanguageModel.CGConstants.TRG_MOTOROLABYTEORDER); } }
        internal static IRegisteredTargetSetting NetVarProtocols { get { return APEnvironment.TargetSettingsProvider.GetSetting("networkvariables\\protocols"); } }

        /// <summary>
        /// The memory-layout keys use hyphens rather than underscores. MemorySize, InputSize,
        /// OutputSize and StaticAreaSize are the values RestoreDefaults copies into the application
        /// object.
        /// </summary>
        internal static IRegisteredTargetSetting MemorySize { get { return APEnvironment.TargetSettingsProvider.GetSetting("memory-layout\\memory-size"); } }
        internal static IRegisteredTargetSetting InputSize { get { return APEnvironment.TargetSettingsProvider.GetSetting("memory-layout\\input-size"); } }
        internal static IRegisteredTargetSetting OutputSize { get { return APEnvironment.TargetSettingsProvider.GetSetting("memory-layout\\output-size"); } }
        internal static IRegisteredTargetSetting StaticAreaSize { get { return APEnvironment.TargetSettingsProvider.GetSetting("memory-layout\\static-area\\size"); } }
        /// <summary>
        /// Lives under the static-area group next to StaticAreaSize.
        /// </summary>
        internal static IRegisteredTargetSetting StaticAreaAllowUserDefinedSize { get { return APEnvironment.TargetSettingsProvider.GetSetting("memory-layout\\static-area\\allow-user-defined-size"); } }
    }
}
