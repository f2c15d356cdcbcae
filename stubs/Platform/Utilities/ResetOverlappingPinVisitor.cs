// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class ResetOverlappingPinVisitor
    {
        public ResetOverlappingPinVisitor(PELTELOR.ElreVia.CFCEditor.ICFCViewModel arg0)
        {
        }
        public PELTELOR.ElreVia.CFCObject.ICFCPin[] ResetPins { get; set; }
    }
}
