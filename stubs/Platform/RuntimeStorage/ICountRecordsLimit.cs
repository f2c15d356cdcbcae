// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.RuntimeStorage
{
    public interface ICountRecordsLimit : IFileLimit
    {
        ulong CountRecords { get; set; }
    }
}
