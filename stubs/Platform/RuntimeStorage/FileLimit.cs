// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.RuntimeStorage
{
    public enum FileLimit
    {
        NoLimit,
        CountRecords,
        StorageSize,
        FileSizeLimit,
        RecordCountLimit,
        None = NoLimit,
        Size = StorageSize
    }
}
