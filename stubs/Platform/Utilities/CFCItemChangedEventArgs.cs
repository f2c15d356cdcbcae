// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.Utilities
{
    public class CFCItemChangedEventArgs : EventArgs
    {
        public ICFCItem Item { get; set; }
    }
}
