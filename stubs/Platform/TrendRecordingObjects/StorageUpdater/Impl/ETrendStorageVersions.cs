// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TrendRecordingObjects.StorageUpdater.Impl
{
    public enum ETrendStorageVersions
    {
        Version4_TblDiagramConfiguration,
        Version3_TblTrendConfiguration,
        Version5_TblTrendConfiguration,
        Undefined
    }
}
