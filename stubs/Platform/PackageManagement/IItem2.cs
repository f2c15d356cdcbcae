// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.PackageManagement;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IItem2 : IItem
    {
        bool RequiresElevation(IPackageInstallationContext context);
    }
}
