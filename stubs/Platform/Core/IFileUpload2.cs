// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IFileUpload2 : PELTELOR.ElreVia.Core.IFileUpload
    {
        void EndUpload(System.IAsyncResult result);

        void CancelUpload(System.IAsyncResult result);

        void GetProgress(System.IAsyncResult asRes, out PELTELOR.ElreVia.Core.UploadProgress state, out long lBytesSent, out long lBytesTotal);

        System.IAsyncResult BeginUpload(bool _bforceOverride, System.AsyncCallback callback, object state);
    }
}
