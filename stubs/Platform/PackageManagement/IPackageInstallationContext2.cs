// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.PackageManagement;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IPackageInstallationContext2 : IPackageInstallationContext
    {
        void EnqueueFinalization(IItem item, FinalizationDelegate finalizationDelegate, object finalizationData);
    }
}
