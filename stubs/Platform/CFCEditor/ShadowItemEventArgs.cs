// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.CFCEditor
{
    public class ShadowItemEventArgs : System.EventArgs
    {
        public ShadowItemEventArgs(PELTELOR.ElreVia.CFCObject.ICFCItem shadowItem, bool bLeft)
        {
        }
    }
}
