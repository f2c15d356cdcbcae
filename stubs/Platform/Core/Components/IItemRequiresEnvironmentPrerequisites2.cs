// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public interface IItemRequiresEnvironmentPrerequisites2 : PELTELOR.ElreVia.PackageManagement.IItemRequiresEnvironmentPrerequisites
    {
        System.Exception AssertEnvironmentPrerequisites(PELTELOR.ElreVia.PackageManagement.IPackageInstallationContext context);
    }
}
