// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IItem
    {
        PELTELOR.ElreVia.PackageManagement.ItemKind Kind { get; }

        string GetDataId(PELTELOR.ElreVia.PackageManagement.IPackageInstallationContext context);

        string GetTargetChecksum(PELTELOR.ElreVia.PackageManagement.IPackageInstallationContext context);

        string GetSourceChecksum(PELTELOR.ElreVia.PackageManagement.IPackageInstallationContext context);

        string GetDataText();

        string GetKindText();
        long Id { get; }
    }
}
