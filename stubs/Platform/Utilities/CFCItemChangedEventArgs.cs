// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class CFCItemChangedEventArgs : System.EventArgs
    {
        public PELTELOR.ElreVia.CFCObject.ICFCItem Item { get; set; }
    }
}
