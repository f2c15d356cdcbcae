// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IDirectoryFunctionService
    {
        IDirInfo[] EndGetDirectoryInfo(IAsyncResult arDirInfos);

        IAsyncResult BeginGetDirectoryInfos(AsyncCallback callback, object state, string path, bool bWasAlreadyConnected);

        void CreateDirectory(string stCurrentPath);

        void EndDeleteFile(IAsyncResult result);

        IAsyncResult BeginDeleteFile(AsyncCallback arg0, object dirSatet, string stPath);

        IAsyncResult BeginDeleteDir(AsyncCallback arg0, object dirSatet, string stPath);

        void CancelGetDirectoryInfo(IAsyncResult result);
    }
}
