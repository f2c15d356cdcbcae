// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IPLCShellServiceHandler
    {
        string EndExecuteShellCommand(IAsyncResult asyncResult);

        void CancelCommand(IAsyncResult asyncResult);

        IAsyncResult BeginExecuteShellCommand(AsyncCallback arg0, IPLCShellServiceHandler plcShellServiceHandler, string arg2);
    }
}
