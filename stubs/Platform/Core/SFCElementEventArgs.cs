// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.SFCObject;

namespace PELTELOR.ElreVia.Core
{
    public class SFCElementEventArgs : EventArgs
    {
        public SFCElementEventArgs(ISFCElement element)
        {
        }
    }
}
