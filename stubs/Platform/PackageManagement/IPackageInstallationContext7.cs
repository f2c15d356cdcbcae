// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IPackageInstallationContext7 : PELTELOR.ElreVia.PackageManagement.IPackageInstallationContext6
    {
        PELTELOR.ElreVia.PackageManagement.KindOfCaches? CachesToRebuild { get; }

        event System.EventHandler<PELTELOR.ElreVia.Utilities.LogHandledItemExceptionEventArgs> LogHandledItemException;

        void AddCacheForRebuild(PELTELOR.ElreVia.PackageManagement.KindOfCaches deviceRepository);
    }
}
