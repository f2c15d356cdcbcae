// Stand-in for the platform's IDirectoryFunctionService interfaces: the members that the part implementing them has.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IDirectoryFunctionService
    {
        System.IAsyncResult BeginGetDirectoryInfos(System.AsyncCallback callback, object state, string path, bool bWasAlreadyConnected);

        void CancelGetDirectoryInfo(System.IAsyncResult result);

        PELTELOR.ElreVia.Core.Online.IDirInfo[] EndGetDirectoryInfo(System.IAsyncResult result);

        System.IAsyncResult BeginRename(System.IAsyncResult callback, object state, string fileNameNew, string fileNameOld);

        void EndRename(System.IAsyncResult result);

        System.IAsyncResult BeginDeleteFile(System.AsyncCallback callback, object state, string fileName);

        void EndDeleteFile(System.IAsyncResult result);

        System.IAsyncResult BeginDeleteDir(System.AsyncCallback callback, object state, string dirName);

        void EndDeleteDir(System.IAsyncResult result);

        System.IAsyncResult BeginRenameDir(System.AsyncCallback callback, object state, string dirNameNew, string dirNameOld);

        void CBExecuteRenameDir(System.IAsyncResult result);

        void EndRenameDir(System.IAsyncResult result);

        void CreateDirectory(string stDirName);

        System.IAsyncResult BeginRenameFile(System.AsyncCallback callback, object state, string fileNameNew, string fileNameOld);

        void CBExecuteRenameFile(System.IAsyncResult result);

        void EndRenameFile(System.IAsyncResult result);

        bool GetFreeDiskSpace(string stDirectory, out ulong uiFreeBytes);
    }
}
