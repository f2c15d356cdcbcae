// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IDirectoryFunctionService
    {
        PELTELOR.ElreVia.Core.Online.IDirInfo[] EndGetDirectoryInfo(System.IAsyncResult arDirInfos);

        System.IAsyncResult BeginGetDirectoryInfos(System.AsyncCallback callback, object state, string path, bool bWasAlreadyConnected);

        void CreateDirectory(string stCurrentPath);

        void EndDeleteFile(System.IAsyncResult result);

        System.IAsyncResult BeginDeleteFile(System.AsyncCallback arg0, object dirSatet, string stPath);

        System.IAsyncResult BeginDeleteDir(System.AsyncCallback arg0, object dirSatet, string stPath);

        void CancelGetDirectoryInfo(System.IAsyncResult result);
    }
}
