// Stand-in for the platform (declared from what its callers use).
using System;
using System.IO;
using PELTELOR.ElreVia.PackageManagement;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IPackageEngine
    {
        void Uninstall(IPackageInstallationContext context);

        IPackageInstallationContext GetInstalledPackage(Guid id, Version version);

        IPackageInstallationInfo[] GetInstalledPackages();

        bool Install(IPackageInstallationContext context);

        IPackageInstallationContext CreateContext(IPackage package);

        IPackage LoadExtractedPackage(Stream stream, string stBaseDir);

        IPackage LoadCompressedPackage(Stream s);
    }
}
