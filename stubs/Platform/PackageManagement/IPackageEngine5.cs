// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IPackageEngine5 : IPackageEngine4
    {
        void UACAwareUninstall(IPackageInstallationContext context);

        bool SupportsUAC();
    }
}
