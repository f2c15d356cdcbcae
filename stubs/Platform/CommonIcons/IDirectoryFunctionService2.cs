// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.CommonIcons
{
    public interface IDirectoryFunctionService2 : PELTELOR.ElreVia.Core.Online.IDirectoryFunctionService
    {
        void EndRenameFile(System.IAsyncResult asRes);

        System.IAsyncResult BeginRenameFile(System.AsyncCallback callback, object state, string fileNameNew, string fileNameOld);

        void EndRenameDir(System.IAsyncResult asRes);

        System.IAsyncResult BeginRenameDir(System.AsyncCallback arg0, object state, string stNameNew, string stNameOld);
    }
}
