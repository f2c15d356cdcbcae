// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Utilities
{
    public class CFCRoutingEventArgs : EventArgs
    {
        public CFCRoutingEventArgs(int projectHandle, Guid objectGuid)
        {
        }
    }
}
