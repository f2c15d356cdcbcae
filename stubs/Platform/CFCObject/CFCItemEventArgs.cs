// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.CFCObject
{
    public class CFCItemEventArgs : System.EventArgs
    {
        public PELTELOR.ElreVia.CFCObject.ICFCItem Item { get; set; }
    }
}
