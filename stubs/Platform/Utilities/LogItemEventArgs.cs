// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Utilities
{
    public class LogItemEventArgs : EventArgs
    {
        public LogItemEventArgs(object item, string stCurrentTargetProfile)
        {
        }
        public object CurrentTargetProfile { get; set; }

        public IItem Item { get; set; }
    }
}
