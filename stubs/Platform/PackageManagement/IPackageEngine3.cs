// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.PackageManagement;

namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IPackageEngine3 : IPackageEngine2
    {
        void AutomaticUpdateSearch(bool enabled);

        System.Collections.Generic.IDictionary<string, IUpdateInfo> SearchForNewPackageUpdates();

        IPackageInstallationInfo GetLastInstalledStorePackage();
    }
}
