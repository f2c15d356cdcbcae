// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IFileItem5 : PELTELOR.ElreVia.PackageManagement.IFileItem4
    {
        string GetTargetPath(PELTELOR.ElreVia.PackageManagement.IPackageInstallationContext context);
    }
}
