// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IPackageEngine
    {
        void Uninstall(PELTELOR.ElreVia.PackageManagement.IPackageInstallationContext context);

        PELTELOR.ElreVia.PackageManagement.IPackageInstallationContext GetInstalledPackage(System.Guid id, System.Version version);

        PELTELOR.ElreVia.PackageManagement.IPackageInstallationInfo[] GetInstalledPackages();

        bool Install(PELTELOR.ElreVia.PackageManagement.IPackageInstallationContext context);

        PELTELOR.ElreVia.PackageManagement.IPackageInstallationContext CreateContext(PELTELOR.ElreVia.Utilities.IPackage package);

        PELTELOR.ElreVia.Utilities.IPackage LoadExtractedPackage(System.IO.Stream stream, string stBaseDir);

        PELTELOR.ElreVia.Utilities.IPackage LoadCompressedPackage(System.IO.Stream s);
    }
}
