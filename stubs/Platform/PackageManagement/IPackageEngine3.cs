// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.PackageManagement;

namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IPackageEngine3 : IPackageEngine2
    {
        void AutomaticUpdateSearch(bool arg0);

        IPackageInstallationInfo GetLastInstalledStorePackage();
    }
}
