// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public interface IItem2 : PELTELOR.ElreVia.Utilities.IItem
    {
        bool RequiresElevation(PELTELOR.ElreVia.PackageManagement.IPackageInstallationContext context);
    }
}
