// Stand-in for the platform's package interfaces: an item that failed; Cancel stops the installation.
using System;

namespace PELTELOR.ElreVia.PackageManagement
{
    public class LogItemExceptionEventArgs : EventArgs
    {
        public LogItemExceptionEventArgs(IItem item, Exception ex)
        {
            Item = item;
            Exception = ex;
        }

        public bool Cancel { get; set; }

        public IItem Item { get; private set; }

        public Exception Exception { get; private set; }
    }
}
