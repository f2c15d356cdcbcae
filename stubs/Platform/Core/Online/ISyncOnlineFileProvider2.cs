// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface ISyncOnlineFileProvider2 : PELTELOR.ElreVia.Core.Online.ISyncOnlineFileProvider
    {
        bool IsVisible { get; }

        bool PrepareTransfer(System.Guid guidDeviceObject, System.Guid guidApplication, PELTELOR.ElreVia.Core.Online.SyncOnlineFileTiming timing, bool bIsOnlineChange);
        System.IO.Stream GetStream(System.Guid guidDeviceObject, System.Guid guidApplication, string stFileName, object tag);
    }
}
