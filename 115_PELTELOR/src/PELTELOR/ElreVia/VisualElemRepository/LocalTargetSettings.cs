// The target settings that the profile
// manager reads, addressed by their paths in the settings tree.
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    internal static class LocalTargetSettings
    {
        internal static IRegisteredTargetSetting ActivatedVisualizationExtensions { get { return Get("visualization\\activated-visualization-extensions"); } }

        private static IRegisteredTargetSetting Get(string stPath)
        {
            return APEnvironment.TargetSettingsProvider.GetSetting(stPath);
        }
    }
}
