// Stand-in for the platform (declared from what its callers use).
using System;
using System.Drawing;
using PELTELOR.ElreVia.PackageManagement;

namespace PELTELOR.ElreVia.Utilities
{
    public interface IPackage
    {
        IComponent[] Components { get; set; }

        Version Version { get; }

        int Id { get; set; }

        IComponent FindComponent(int componentId);

        ITargetDirectoryDefinition[] GetTargetDirectoryDefinitions();

        ITargetDirectoryDefinition FindTargetDirectoryDefinition(int nTargetDirId);

        IComponent[] GetComponentsRecursively();
        ILocalizedString Name { get; set; }

        Icon Icon { get; set; }

        Version RequiredInstallerVersion { get; set; }

        ILocalizedString Description { get; set; }

        ILocalizedString Copyright { get; }

        ILocalizedString Vendor { get; }

        ILocalizedPath LicenseAgreement { get; set; }
    }
}
