// The profile information that the
// profile manager and the profile switch read.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public interface IProfileInfo
    {
        IEnumerable<PluginVersionConstraint> Constraints { get; }

        LibrariesInformation Libraries { get; }

        bool DevicePlaceholdersUsed { get; }

        ProfileSwitchUpdateInformation UpdateInformation { get; }
    }
}
