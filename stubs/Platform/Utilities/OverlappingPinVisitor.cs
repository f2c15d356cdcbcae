// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.CFCEditor;
using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.Utilities
{
    public class OverlappingPinVisitor
    {
        public OverlappingPinVisitor(ICFCViewModel arg0)
        {
        }
        public ICFCPin[] OverlappingPins { get; set; }
    }
}
