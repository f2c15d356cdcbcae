// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.CommonIcons
{
    public interface IDirectoryFunctionService2 : IDirectoryFunctionService
    {
        void EndRenameFile(IAsyncResult asRes);

        IAsyncResult BeginRenameFile(AsyncCallback callback, object state, string fileNameNew, string fileNameOld);

        void EndRenameDir(IAsyncResult asRes);

        IAsyncResult BeginRenameDir(AsyncCallback arg0, object state, string stNameNew, string stNameOld);
    }
}
