// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.CFCObject
{
    public class CFCItemEventArgs : EventArgs
    {
        public ICFCItem Item { get; set; }
    }
}
