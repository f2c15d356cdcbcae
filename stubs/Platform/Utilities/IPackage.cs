// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IPackage
    {
        PELTELOR.ElreVia.PackageManagement.IComponent[] Components { get; set; }

        System.Version Version { get; }

        int Id { get; set; }

        PELTELOR.ElreVia.PackageManagement.IComponent FindComponent(int componentId);

        PELTELOR.ElreVia.PackageManagement.ITargetDirectoryDefinition[] GetTargetDirectoryDefinitions();

        PELTELOR.ElreVia.PackageManagement.ITargetDirectoryDefinition FindTargetDirectoryDefinition(int nTargetDirId);

        PELTELOR.ElreVia.PackageManagement.IComponent[] GetComponentsRecursively();
        PELTELOR.ElreVia.PackageManagement.ILocalizedString Name { get; set; }

        System.Drawing.Icon Icon { get; set; }

        System.Version RequiredInstallerVersion { get; set; }

        PELTELOR.ElreVia.PackageManagement.ILocalizedString Description { get; set; }

        PELTELOR.ElreVia.PackageManagement.ILocalizedString Copyright { get; }

        PELTELOR.ElreVia.PackageManagement.ILocalizedString Vendor { get; }

        PELTELOR.ElreVia.PackageManagement.ILocalizedPath LicenseAgreement { get; set; }
    }
}
