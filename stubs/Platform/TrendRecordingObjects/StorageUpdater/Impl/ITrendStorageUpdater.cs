// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.TrendRecordingObjects.StorageUpdater.Impl
{
    public interface ITrendStorageUpdater
    {
        ETrendStorageVersions TargetVersion { get; }
    }
}
