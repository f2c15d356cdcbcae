// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Utilities
{
    public class LogHandledItemExceptionEventArgs : EventArgs
    {
        public LogHandledItemExceptionEventArgs(string stItemName, Exception ex)
        {
        }
        public IException Exception { get; set; }

        public object ItemName { get; set; }
    }
}
