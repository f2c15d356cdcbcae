// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IMinimumPlugInVersionDependency : IDependency
    {
        Version MinimumVersion { get; }

        Guid PlugInGuid { get; }
    }
}
