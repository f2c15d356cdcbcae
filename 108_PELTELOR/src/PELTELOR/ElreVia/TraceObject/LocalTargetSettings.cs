using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.TraceObject
{
    /// <summary>
    /// The target settings the trace object reads, each looked up by its path on every access.
    /// </summary>
    internal static class LocalTargetSettings
    {
        internal static IRegisteredTargetSetting Tracemanager
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting("trace\\tracemanager"); }
        }

        internal static IRegisteredTargetSetting MaxAreaSize
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting("trace\\max-area-size"); }
        }

        internal static IRegisteredTargetSetting MaxNumberOfApps
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting("runtime_features\\max_number_of_apps"); }
        }
    }
}
