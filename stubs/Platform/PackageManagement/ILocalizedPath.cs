// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.PackageManagement
{
    public interface ILocalizedPath
    {
        PELTELOR.ElreVia.PackageManagement.IPath NeutralPath { get; }
        PELTELOR.ElreVia.PackageManagement.IPath LocalizedPath { get; }
    }
}
