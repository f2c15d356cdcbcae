// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.PackageManagement;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IPackageEngine7 : IPackageEngine6
    {
        IPackageInstallationContext CreateContext(IPackage package, InstallationMode internalInstall, bool bHideInUI, string install);
    }
}
