// Stand-in for the platform's PLC shell service handler: executes a command of the device's shell and
// returns its answer.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IPLCShellServiceHandler
    {
        IAsyncResult BeginExecuteShellCommand(AsyncCallback callback, object state, string stCommand);

        string EndExecuteShellCommand(IAsyncResult asyncResult);

        void CancelCommand(IAsyncResult asyncResult);
    }
}
