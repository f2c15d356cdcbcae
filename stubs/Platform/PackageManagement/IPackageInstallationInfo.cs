// Stand-in for the platform (declared from what its callers use).
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IPackageInstallationInfo
    {
        Version Version { get; }

        Guid Id { get; }

        DateTime Timestamp { get; }

        ILocalizedString Name { get; }

        Icon Icon { get; }
    }
}
