// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IPackageInstallationInfo4 : IPackageInstallationInfo3
    {
    }
}
