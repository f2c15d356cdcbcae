// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface ISyncOnlineFileProvider
    {
        void CleanUpTransfer(System.Guid guidDeviceObject, System.Guid guidApplication);

        System.Collections.Generic.IList<PELTELOR.ElreVia.Core.Online.ISyncOnlineFile> UpdateFileInformation(System.Guid deviceObjectGuid);

        bool IsUpToDate(System.Guid deviceObjectGuid);

        bool PrepareTransfer(System.Guid guidDeviceObject, System.Guid guidApplication, PELTELOR.ElreVia.Core.Online.SyncOnlineFileTiming timing);
        System.IO.FileStream GetFileStream(System.Guid guidDeviceObject, System.Guid guidApplication, string stFileName, object tag);
    }
}
