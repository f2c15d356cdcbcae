// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IPackageEngine6 : IPackageEngine5
    {
        string LogFileName { get; }
    }
}
