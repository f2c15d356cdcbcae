// Stand-in for the platform (declared from what its callers use): what the version compatibility
// manager does when a project has been opened; callers combine the flags.
using System;

namespace PELTELOR.ElreVia.Core.Components
{
    [Flags]
    public enum VersionUpdateFlags
    {
        Default = 0,
        ForceLMMRefresh = 1,
        ForceLibraryRefresh = 2,
        ForceVisuRefresh = 4,
        ForceVisuStylesRefresh = 8,
        ForceDeviceRefresh = 16,
        CustomsOnly = 32,
        SkipErrorMessages = 64,
        VersionCompatibility = 128,
        NoAutomaticVersionUpdate = 256
    }
}
