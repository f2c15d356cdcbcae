// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IPackageEngine6 : PELTELOR.ElreVia.PackageManagement.IPackageEngine5
    {
        string LogFileName { get; }
    }
}
