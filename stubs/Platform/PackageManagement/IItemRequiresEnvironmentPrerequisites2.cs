// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.PackageManagement;

namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IItemRequiresEnvironmentPrerequisites2 : IItemRequiresEnvironmentPrerequisites
    {
        Exception AssertEnvironmentPrerequisites(IPackageInstallationContext context);
    }
}
