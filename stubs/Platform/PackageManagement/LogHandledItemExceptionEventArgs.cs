// Stand-in for the platform's package interfaces: an error of an item that the installation handled and went on after.
using System;

namespace PELTELOR.ElreVia.PackageManagement
{
    public class LogHandledItemExceptionEventArgs : EventArgs
    {
        public LogHandledItemExceptionEventArgs(string stItemName, Exception ex)
        {
            ItemName = stItemName;
            Exception = ex;
        }

        public string ItemName { get; private set; }

        public Exception Exception { get; private set; }
    }
}
