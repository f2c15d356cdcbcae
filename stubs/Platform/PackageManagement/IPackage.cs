// Stand-in for the platform (declared from what its callers use).
using System;
using System.Drawing;
using PELTELOR.ElreVia.PackageManagement;

namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IPackage
    {
        IComponent[] Components { get; set; }

        Version Version { get; }

        System.Guid Id { get; set; }

        IComponent FindComponent(int componentId);

        ITargetDirectoryDefinition[] GetTargetDirectoryDefinitions();

        ITargetDirectoryDefinition FindTargetDirectoryDefinition(int nTargetDirId);

        IComponent[] GetComponentsRecursively();
        PELTELOR.ElreVia.PackageManagement.ILocalizedString Name { get; set; }

        System.Drawing.Icon Icon { get; set; }

        Version RequiredInstallerVersion { get; set; }

        PELTELOR.ElreVia.PackageManagement.ILocalizedString Description { get; set; }

        ILocalizedString Copyright { get; }

        ILocalizedString Vendor { get; }

        ILocalizedPath LicenseAgreement { get; set; }
    }
}
