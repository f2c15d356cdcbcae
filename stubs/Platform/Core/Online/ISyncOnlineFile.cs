// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface ISyncOnlineFile
    {
        string Name { get; }

        string RtsFileName { get; }

        string RtsFilePath { get; }

        string HostFilePath { get; }

        object Tag { get; }

        Guid Application { get; }

        Guid DeviceObject { get; }

        ISyncOnlineFileProvider Provider { get; }

        bool IsDynamicStream { get; }

        SyncOnlineFileTiming Timing { get; }
    }
}
