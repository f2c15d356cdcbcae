// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IPackageEngine3 : PELTELOR.ElreVia.Core.IPackageEngine2
    {
        void AutomaticUpdateSearch(bool arg0);

        PELTELOR.ElreVia.PackageManagement.IPackageInstallationInfo GetLastInstalledStorePackage();
    }
}
