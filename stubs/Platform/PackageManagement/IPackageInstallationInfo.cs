// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IPackageInstallationInfo
    {
        System.Version Version { get; }

        System.Guid Id { get; }

        System.DateTime Timestamp { get; }

        PELTELOR.ElreVia.PackageManagement.ILocalizedString Name { get; }

        System.Drawing.Icon Icon { get; }
    }
}
