// Stand-in for the platform's IFileDownload interfaces: the members that the part implementing them has.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IFileDownload
    {
        void GetProgress(System.IAsyncResult asRes, out PELTELOR.ElreVia.Utilities.DownloadProgress state, out long lBytesSent, out long lBytesTotal);

        System.IAsyncResult BeginDownload(bool bForceOverwrite, System.AsyncCallback callback, object state);

        void EndDownload(System.IAsyncResult result);

        void CancelDownload(System.IAsyncResult result);

        void SafeSignature();

        uint GetSafedSignature();

        bool AlreadyUpToDate { get; }

        void DisableCheckedFileTransfer();
    }
}
