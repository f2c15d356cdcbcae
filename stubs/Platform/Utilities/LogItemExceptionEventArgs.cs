// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Utilities
{
    public class LogItemExceptionEventArgs : EventArgs
    {
        public LogItemExceptionEventArgs(object item, Exception ex)
        {
        }
        public bool Cancel { get; set; }

        public Exception Exception { get; set; }

        public IItem Item { get; set; }
    }
}
