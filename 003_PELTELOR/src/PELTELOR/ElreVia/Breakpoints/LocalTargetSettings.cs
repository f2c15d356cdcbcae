using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.Breakpoints
{
    /// <summary>
    /// The target settings that the breakpoints read, addressed by their paths in the settings tree.
    /// Each access asks the provider anew.
    /// </summary>
    internal static class LocalTargetSettings
    {
        internal static IRegisteredTargetSetting RuntimeVersion { get { return Get("runtime_identification\\version"); } }
        internal static IRegisteredTargetSetting DataBreakpointSize { get { return Get("online\\data-breakpoint-size"); } }
        internal static IRegisteredTargetSetting DataBreakpointNumber { get { return Get("online\\data-breakpoint-number"); } }

        private static IRegisteredTargetSetting Get(string stPath)
        {
            return APEnvironment.TargetSettingsProvider.GetSetting(stPath);
        }
    }
}
