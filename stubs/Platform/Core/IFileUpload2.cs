// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public interface IFileUpload2 : IFileUpload
    {

        void CancelUpload(IAsyncResult result);

        void GetProgress(IAsyncResult asRes, out UploadProgress state, out long lBytesSent, out long lBytesTotal);
    }
}
