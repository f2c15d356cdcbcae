// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Utilities
{
    public class LogItemInfoEventArgs : EventArgs
    {
        public LogItemInfoEventArgs(object item, string stCurrentTargetProfile, string stPattern, object[] args)
        {
        }
        public object Args { get; set; }

        public string Pattern { get; set; }

        public IItem Item { get; set; }
    }
}
