// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IPackageInstallationContext6 : IPackageInstallationContext5
    {
        string PackageHash { get; }

        string PackagePath { get; }
    }
}
