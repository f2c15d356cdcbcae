// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IPackageInstallationContext6 : PELTELOR.ElreVia.Core.IPackageInstallationContext5
    {
        string PackageHash { get; }

        string PackagePath { get; }
    }
}
