// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IFileDownload2 : PELTELOR.ElreVia.Core.IFileDownload
    {
        void EndDownload(System.IAsyncResult ar);

        void GetProgress(System.IAsyncResult ar, out PELTELOR.ElreVia.Utilities.DownloadProgress progress, out long iDownloadedSize, out long iSize);

        System.IAsyncResult BeginDownload(bool bForceOverwrite, System.AsyncCallback callback, object state);

        void CancelDownload(System.IAsyncResult result);
    }
}
