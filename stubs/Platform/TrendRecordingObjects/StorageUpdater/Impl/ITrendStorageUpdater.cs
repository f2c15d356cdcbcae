// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TrendRecordingObjects.StorageUpdater.Impl
{
    public interface ITrendStorageUpdater
    {
        PELTELOR.ElreVia.TrendRecordingObjects.StorageUpdater.Impl.ETrendStorageVersions TargetVersion { get; }
    }
}
