// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.CFCEditor
{
    public class CFCConnectedEventArgs : EventArgs
    {
        public CFCConnectedEventArgs(ICFCPin item1, ICFCPin item2)
        {
        }
        public ICFCPin DestinationPin { get; set; }

        public ICFCPin SourcePin { get; set; }
    }
}
