// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class SingleEnEnoAction
    {
        public SingleEnEnoAction(object host, PELTELOR.ElreVia.CFCObject.ICFCElement elem, bool bEnEno)
        {
        }
        public void Redo(PELTELOR.ElreVia.CFCObject.ICFCImplementationObject impl)
        {
            throw new System.NotImplementedException();
        }

        public void Undo(PELTELOR.ElreVia.CFCObject.ICFCImplementationObject impl)
        {
            throw new System.NotImplementedException();
        }
    }
}
