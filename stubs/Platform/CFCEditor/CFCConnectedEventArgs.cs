// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.CFCEditor
{
    public class CFCConnectedEventArgs : System.EventArgs
    {
        public CFCConnectedEventArgs(PELTELOR.ElreVia.CFCObject.ICFCPin item1, PELTELOR.ElreVia.CFCObject.ICFCPin item2)
        {
        }
        public PELTELOR.ElreVia.CFCObject.ICFCPin DestinationPin { get; set; }

        public PELTELOR.ElreVia.CFCObject.ICFCPin SourcePin { get; set; }
    }
}
