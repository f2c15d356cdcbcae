// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IPackageInstallationInfo2 : IPackageInstallationInfo
    {
        IList<IPluginInfo> PluginInfos { get; }

        IStoreInfo StoreInfo { get; }

        bool StorePackage { get; }

        IUpdateInfo UpdateInfo { get; }
    }
}
