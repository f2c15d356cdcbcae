// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Logging;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface ILoggerEntries
    {
        uint TimestampTick { get; }

        TimeFormat TimeFormat { get; }

        DateTime TimeStamp { get; }

        uint InfoID { get; }

        string Info { get; }

        uint CmpID { get; }

        int ErrorID { get; }

        uint EntryHandle { get; }

        LogSeverity GetSeverity();
    }
}
