// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IPackageInstallationContext2 : PELTELOR.ElreVia.PackageManagement.IPackageInstallationContext
    {
        void EnqueueFinalization(PELTELOR.ElreVia.Utilities.IItem item, PELTELOR.ElreVia.PackageManagement.Properties.FinalizationDelegate finalizationDelegate, object finalizationData);
    }
}
