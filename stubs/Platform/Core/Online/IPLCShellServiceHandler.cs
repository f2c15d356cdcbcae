// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IPLCShellServiceHandler
    {
        string EndExecuteShellCommand(System.IAsyncResult asyncResult);

        void CancelCommand(System.IAsyncResult asyncResult);

        System.IAsyncResult BeginExecuteShellCommand(System.AsyncCallback arg0, PELTELOR.ElreVia.Core.Online.IPLCShellServiceHandler plcShellServiceHandler, string arg2);
    }
}
