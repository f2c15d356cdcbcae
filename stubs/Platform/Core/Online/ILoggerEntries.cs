// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface ILoggerEntries
    {
        uint TimestampTick { get; }

        PELTELOR.ElreVia.Core.Online.TimeFormat TimeFormat { get; }

        System.DateTime TimeStamp { get; }

        uint InfoID { get; }

        string Info { get; }

        uint CmpID { get; }

        int ErrorID { get; }

        uint EntryHandle { get; }

        object GetSeverity();
    }
}
