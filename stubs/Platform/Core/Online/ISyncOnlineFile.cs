// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface ISyncOnlineFile
    {
        string Name { get; }

        string RtsFileName { get; }

        string RtsFilePath { get; }

        string HostFilePath { get; }

        object Tag { get; }

        System.Guid Application { get; }

        System.Guid DeviceObject { get; }

        PELTELOR.ElreVia.Core.Online.ISyncOnlineFileProvider Provider { get; }

        bool IsDynamicStream { get; }

        PELTELOR.ElreVia.Core.Online.SyncOnlineFileTiming Timing { get; }
    }
}
