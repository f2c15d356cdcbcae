// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core
{
    public class LibManItemEventArgs : EventArgs
    {
        public LibManItemEventArgs(ILibManItem item)
        {
            Item = item;
        }
        public ILibManItem Item { get; set; }
    }
}
