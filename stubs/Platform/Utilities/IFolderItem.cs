// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IFolderItem
    {
        PELTELOR.ElreVia.PackageManagement.IPath Path { get; set; }

        string GetTargetDirectory(PELTELOR.ElreVia.PackageManagement.IPackageInstallationContext context, bool arg1);
    }
}
