// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.PackageManagement;

namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IItem
    {
        ItemKind Kind { get; }

        string GetDataId(IPackageInstallationContext context);

        string GetTargetChecksum(IPackageInstallationContext context);

        string GetSourceChecksum(IPackageInstallationContext context);

        string GetDataText();

        string GetKindText();
    }
}
