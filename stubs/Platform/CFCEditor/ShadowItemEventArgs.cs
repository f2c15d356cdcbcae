// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.CFCEditor
{
    public class ShadowItemEventArgs : EventArgs
    {
        public ShadowItemEventArgs(ICFCItem shadowItem, bool bLeft)
        {
        }
    }
}
