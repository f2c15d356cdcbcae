// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Components
{
    public interface IActiveProfile
    {
        bool IsExtension(Guid pluginId);

        VersionConstraint GetVersionConstraint(Guid pluginId);
    }
}
