// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IPackageEngine4 : IPackageEngine3
    {
        bool CreatePackageArchive(string packageDirectory, string targetFile);
    }
}
