// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class FdtEventArgs : EventArgs
    {
        public Guid ObjectGuid { get; set; }

        public object ProjectHandle { get; set; }
    }
}
