// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IPackageEngine5 : PELTELOR.ElreVia.Core.IPackageEngine4
    {
        void UACAwareUninstall(PELTELOR.ElreVia.PackageManagement.IPackageInstallationContext context);

        bool SupportsUAC();
    }
}
