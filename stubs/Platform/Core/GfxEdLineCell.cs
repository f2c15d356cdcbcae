// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class GfxEdLineCell
    {
        public GfxEdLineCell(PELTELOR.ElreVia.CFCObject.ICFCRoutingImplementationObject arg0, PELTELOR.ElreVia.CFCObject.ICFCRoutingPath routingPath, int arg2, int y, int x, int y5)
        {
        }
    }
}
