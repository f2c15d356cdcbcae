// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public enum VersionUpdateFlags
    {
        ForceLMMRefresh,
        ForceLibraryRefresh,
        ForceVisuRefresh,
        ForceVisuStylesRefresh,
        ForceDeviceRefresh,
        CustomsOnly,
        SkipErrorMessages,
        VersionCompatibility,
        NoAutomaticVersionUpdate,
        Default
    }
}
