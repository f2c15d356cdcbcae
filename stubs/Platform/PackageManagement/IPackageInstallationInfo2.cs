// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IPackageInstallationInfo2 : PELTELOR.ElreVia.PackageManagement.IPackageInstallationInfo
    {
        System.Collections.Generic.IList<PELTELOR.ElreVia.PackageManagement.IPluginInfo> PluginInfos { get; }

        PELTELOR.ElreVia.PackageManagement.IStoreInfo StoreInfo { get; }

        bool StorePackage { get; }

        PELTELOR.ElreVia.PackageManagement.IUpdateInfo UpdateInfo { get; }

        PELTELOR.ElreVia.PackageManagement.ILocalizedString Name { get; }
    }
}
