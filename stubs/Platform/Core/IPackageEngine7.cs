// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IPackageEngine7 : PELTELOR.ElreVia.PackageManagement.IPackageEngine6
    {
        PELTELOR.ElreVia.PackageManagement.IPackageInstallationContext CreateContext(PELTELOR.ElreVia.Utilities.IPackage package, PELTELOR.ElreVia.PackageManagement.InstallationMode internalInstall, bool bHideInUI, string install);
    }
}
