// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.Utilities
{
    public interface IFileDownload2 : IFileDownload
    {
        void EndDownload(IAsyncResult ar);

        void GetProgress(IAsyncResult ar, out DownloadProgress progress, out long iDownloadedSize, out long iSize);

        IAsyncResult BeginDownload(bool bForceOverwrite, AsyncCallback callback, object state);

        void CancelDownload(IAsyncResult result);
    }
}
