// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.Utilities
{
    public class SingleEnEnoAction
    {
        public SingleEnEnoAction(object host, ICFCElement elem, bool bEnEno)
        {
        }
        public void Redo(ICFCImplementationObject impl)
        {
            throw new NotImplementedException();
        }

        public void Undo(ICFCImplementationObject impl)
        {
            throw new NotImplementedException();
        }
    }
}
