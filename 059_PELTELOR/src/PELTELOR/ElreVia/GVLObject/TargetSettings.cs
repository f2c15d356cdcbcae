using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.GVLObject
{
    /// <summary>
    /// The target settings the variable lists read, addressed by their paths in the settings tree.
    /// </summary>
    [TypeGuid("{7C3E52A1-4F0B-4D7E-A2B8-1E9D6C54F3A0}")]
    class TargetSettings : ITargetSettingsUser
    {
        /// <summary>The size of the static area; the persistent variables configuration lays its segments out in it.</summary>
        internal static IRegisteredTargetSetting StaticAreaSize { get { return APEnvironment.TargetSettingsProvider.GetSetting("memory-layout\\static-area\\size"); } }

        /// <summary>Tells whether the runtime keeps persistent variables in the extended way.</summary>
        internal static IRegisteredTargetSetting ExtendedPersistentVariables { get { return APEnvironment.TargetSettingsProvider.GetSetting("runtime_features\\extended_persistent_variables"); } }
    }
}
