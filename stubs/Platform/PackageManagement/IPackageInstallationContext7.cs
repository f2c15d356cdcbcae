// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IPackageInstallationContext7 : IPackageInstallationContext6
    {
        KindOfCaches? CachesToRebuild { get; }

        event EventHandler<LogHandledItemExceptionEventArgs> LogHandledItemException;

        void AddCacheForRebuild(KindOfCaches deviceRepository);
    }
}
