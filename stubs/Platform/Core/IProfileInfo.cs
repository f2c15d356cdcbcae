// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    public interface IProfileInfo
    {
        IEnumerable<PluginVersionConstraint> Constraints { get; }

        LibrariesInformation Libraries { get; }

        bool DevicePlaceholdersUsed { get; }

        ProfileSwitchUpdateInformation UpdateInformation { get; }
    }
}
