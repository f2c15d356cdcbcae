// Stand-in for the platform's IFileUpload interfaces: the members that the part implementing them has.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IFileUpload
    {
        void SetHostPath(string sHostPath);

        void GetProgress(System.IAsyncResult asRes, out PELTELOR.ElreVia.Core.UploadProgress state, out long lBytesSent, out long lBytesTotal);

        System.IAsyncResult BeginUpload(bool _bforceOverride, System.AsyncCallback callback, object state);

        void DisableCheckedFileTransfer();
        void EndUpload(System.IAsyncResult result);
    }
}
