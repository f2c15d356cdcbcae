// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class OverlappingPinVisitor
    {
        public OverlappingPinVisitor(PELTELOR.ElreVia.CFCEditor.ICFCViewModel arg0)
        {
        }
        public PELTELOR.ElreVia.CFCObject.ICFCPin[] OverlappingPins { get; set; }
    }
}
