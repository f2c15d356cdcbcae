// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IProfileInfo
    {
        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.PluginVersionConstraint> Constraints { get; }

        PELTELOR.ElreVia.Core.Objects.LibrariesInformation Libraries { get; }

        bool DevicePlaceholdersUsed { get; }

        PELTELOR.ElreVia.Core.Objects.ProfileSwitchUpdateInformation UpdateInformation { get; }
    }
}
