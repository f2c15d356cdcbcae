// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.PackageManagement;

namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IPackage4 : IPackage3
    {
    }
}
